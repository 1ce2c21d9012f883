/*
 * Cell content that draws its Value as a single line of text and edits it in a borderless text box
 * laid over the cell. The text box is kept as the grid's CurrentEditor, not in this object.
 * Editing starts on a double click or a key, can be vetoed by the before-edit event, and commits
 * through EndEdit when the before-end-edit event allows it.
 */
using System;
using System.Windows.Forms;
using System.Drawing ;

namespace MelriLia.GTP
{
	public class SingleText : ContentEntity
	{
		public String Text
		{
			get
			{
				// A null Value reads as an empty string; any other object gives its ToString.
				if (Value != null)
					return Value.ToString();
				return "";
			}
			set
			{
				Value = value;
			}
		}

		public TextBox EditBox
		{
			get
			{
				// The as cast yields null when the grid's current editor is not a TextBox.
				return owner.GridControl.CurrentEditor as TextBox;
			}
			set
			{
				owner.GridControl.CurrentEditor = value;
			}
		}

		internal override int Height(Graphics g)
		{
			return 0;
		}

		internal override void Draw(Graphics g, Rectangle r)
		{
			// Selected cells use the system highlight text colour; otherwise a brush in
			// Layout.FontColor is made and disposed after the draw.
			if (owner.Selected == true)
				g.DrawString(Text, Layout.Font, SystemBrushes.HighlightText, r, Layout.TextFormatNoWrap);
			else
				using (SolidBrush brush = new SolidBrush(Layout.FontColor))
					g.DrawString(Text, Layout.Font, brush, r, Layout.TextFormatNoWrap);
		}

		internal void InitEdit()
		{
			// Assigning first makes the box the grid's current editor, which every later EditBox
			// read goes through.
			EditBox = new ModTextBox();
			EditBox.Bounds = LimitRect;
			EditBox.AutoSize = false;
			EditBox.BorderStyle = BorderStyle.None;
			EditBox.Text = Text;
			EditBox.Font = Layout.Font;
			EditBox.KeyDown += new KeyEventHandler(CheckEndEdit);
			owner.GridControl.Controls.Add(EditBox);
			EditBox.Focus();
		}

		internal override void Edit(MouseEventArgs me)
		{
			if (me.Clicks == 2)
			{
				InitEdit();
				// The editor is already shown when the event runs, so a refusal disposes it and
				// clears the grid's editor.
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
				// Enter opens the existing text, all selected; any other key replaces the text
				// with that character and puts the caret after it.
				if (c == '\r')
				{
					EditBox.Text = Text;
					EditBox.SelectAll();
				}
				else
				{
					EditBox.Text = c.ToString();
					EditBox.SelectionStart = 1;
					EditBox.SelectionLength = 0;
				}
			}
			else
			{
				EditBox.Dispose();
				EditBox = null;
			}
		}

		private void CheckEndEdit(object sender, KeyEventArgs ke)
		{
			// Enter, Up, Down and Tab commit; Escape drops the editor without saving; the grid takes the focus back either way.
			if (ke.KeyCode == Keys.Enter || ke.KeyCode == Keys.Up || ke.KeyCode == Keys.Down || ke.KeyCode == Keys.Tab)
			{
				EndEdit();
				owner.GridControl.Focus();
			}
			else
				if (ke.KeyCode == Keys.Escape)
			{
				EditBox.Dispose();
				EditBox = null;
				owner.GridControl.Focus();
			}
		}

		internal override void EndEdit()
		{
			if (EditBox != null)
			{
				// The text is saved only if the event allows it; the editor is disposed either
				// way.
				if (DoBeforeEndEditEvent())
					Text = EditBox.Text;
				EditBox.Dispose();
				EditBox = null;
			}
		}

		public SingleText(Cell owner)
		{
			this.owner = owner;
		}
	}
}
