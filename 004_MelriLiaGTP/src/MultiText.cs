using System;
using System.Drawing;
using System.Windows.Forms;




namespace MelriLia.GTP
{
	/// <summary>This is one of the classes that defines the Content Interface, make your own Content class inheriting MultiText 0r SingleText. 
	/// Text has additional properties to specify the content of the cell.  To change any other contents create your own version of Content.
	/// </summary>
	/// <remarks> Please create content drivers that enable all cell types if you can to aid the development of the grids (i.e. it's always handy to have 
	/// a simple check and text cell for different uses). Please note that Cell objects should be acquired through Columns.AddNew, because Cell { get; set; }may not exist yet.</remarks>
	public class MultiText : ContentEntity
	{
		/// <summary>The text that this cell contains.
		/// </summary>
		public string Text
		{
			// A Value that is not a string reads as null.
			get { return Value as string; }
			set { Value = value; }
		}
		/// <summary>Returns the textEditBox within a text cell, or NULL.  You can set this to make a toolTip for the editbox or somesuch.  Use this in a
		/// texteditBoxrequiringEvent handler.
		/// </summary>
		public TextBox EditBox
		{
			// The edit box is the grid's current editor; this returns null when the editor is
			// absent or is not a TextBox.
			get { return owner.GridControl.CurrentEditor as TextBox;}
			set { owner.GridControl.CurrentEditor = value;}
		}

		public MultiText(Cell owner) { this.owner = owner; }

		internal override int Height(Graphics g)
		{
			// The height is measured with text wrapped to the content rectangle's width.
			return (int)g.MeasureString(Text, Layout.Font, owner.CellContentRect.Width, Layout.TextFormat).Height;
		}
		internal override void Draw(Graphics g, Rectangle r)
		{
            if (owner.Selected) 
                g.DrawString(Text, Layout.Font, System.Drawing.SystemBrushes.HighlightText, r, Layout.TextFormat);
            else
                g.DrawString(Text, Layout.Font, new SolidBrush(Layout.FontColor), r, Layout.TextFormat);
		}

		internal void InitEdit()
		{
			// Assigning EditBox replaces the grid's CurrentEditor.
			this.EditBox = new TextBox();
			EditBox.Multiline = true;
			EditBox.AcceptsReturn = true;
			EditBox.AcceptsTab = true;
			EditBox.WordWrap = true;
			EditBox.Bounds = this.LimitRect;
			EditBox.AutoSize = false;
			EditBox.BorderStyle = BorderStyle.None;
			EditBox.Text = this.Text;
			EditBox.Font = Layout.Font;
			EditBox.KeyDown +=new KeyEventHandler(EndEdit);
			// we have to do these preparations before the current editor is established, so that e.g. fonts are set and thereby the size works right
			owner.GridControl.Controls.Add(EditBox);
			// Focus is set after the box is added to the grid, since it needs a parent first.
			EditBox.Focus();
		}

		internal override void Edit(MouseEventArgs me)
		{
			// Only a double click starts an edit; single clicks do nothing here.
			if (me.Clicks == 2) // we are in mouse-down
			{ 
				InitEdit();
				// If the before-edit event refuses, the new box is disposed and the editor
				// cleared.
				if (DoBeforeEditEvent())
					EditBox.SelectAll();
				else
				{
					EditBox.Dispose();
					EditBox = null;
				}
			}
		}
		internal override void Edit(char c)
		{
			InitEdit();
			if (DoBeforeEditEvent())
			{ 
				// Return opens the cell with its current text selected; any other character
				// replaces the text, with the caret after it.
				if (c == (char)13)  // (char)13 is <return>
				{
					EditBox.Text = this.Text; 
					EditBox.SelectAll();
				}
				else 
				{
					EditBox.Text = c.ToString();
					EditBox.SelectionStart = 1;
					EditBox.SelectionLength = 0;   // for cell overwrite this cursor
				}
			}
			else
			{ 
				EditBox.Dispose();
				EditBox = null;
			}
		}

		private void EndEdit(Object sender, KeyEventArgs ke)
		{
			// Tab writes the text back only if the before-end-edit event allows it; the box is
			// discarded either way. Escape discards it without writing.
			if (ke.KeyCode == System.Windows.Forms.Keys.Tab)
			{
                if (DoBeforeEndEditEvent()) 
                    Text = EditBox.Text;
                EditBox.Dispose();
                EditBox = null;
			}
			else if (ke.KeyCode == System.Windows.Forms.Keys.Escape )
			{
                EditBox.Dispose();
                EditBox = null;
			}
		} 

		/// <summary>
		/// Does nothing when no edit is open, so repeated calls are harmless.
		/// </summary>
		internal override void EndEdit() // for the down arrow and all other operations that wish to end the edit of a cell
		{
			if (this.EditBox != null)
			{
				if (DoBeforeEndEditEvent()) 
					Text = EditBox.Text;
                EditBox.Dispose();
                EditBox = null;
			}
		}
	}
}
