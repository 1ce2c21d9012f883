/*
 * Combo-box content that draws its string value as unwrapped text and edits it through an editor
 * control placed over the cell. A double-click or a typed character opens the editor; the
 * before-edit event may refuse, and the editor is then disposed. Enter or EndEdit closes it,
 * committing the text only if the before-end-edit handlers allow it, and always removing the box.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP{	
	public class ComboText:ContentEntity{
	
		public string Text{

			get{ return Value as string;}

			set{ Value = value; }
		}

		public ComboBox EditBox{
			// The editor is stored on the grid, so one editor serves every cell; an editor that is
			// not a ComboBox reads as null here.
			get{ return owner.GridControl.CurrentEditor as ComboBox;}
			set{ owner.GridControl.CurrentEditor = value;}
		}
		
		internal override int Height(Graphics g){ 
			return 0;
		}

		internal override void Draw(Graphics g, Rectangle r){ 
			if(owner.Selected) g.DrawString(Text, Layout.Font, SystemBrushes.HighlightText, r, Layout.TextFormatNoWrap);
			else using (SolidBrush brush = new SolidBrush(Layout.FontColor)) g.DrawString(Text, Layout.Font, brush, r, Layout.TextFormatNoWrap);
		}	
		
		internal void InitEdit(){			
			EditBox = new ComboBox_Ex();
			EditBox.Text = Text;
			EditBox.Font = Layout.Font;
			// LimitRect keeps the box inside the visible grid area.
			EditBox.Bounds = LimitRect;
			EditBox.KeyDown += new KeyEventHandler(CheckEndEdit);
			owner.GridControl.Controls.Add(EditBox);		
			EditBox.Focus();			
		}
		internal override void Edit(MouseEventArgs me){
			if(me.Clicks == 2){
				InitEdit();				
				if(DoBeforeEditEvent()) EditBox.SelectAll();
				else{
					EditBox.Dispose();
					EditBox = null;
				}					
			}
		}
		internal override void Edit(char c){
			InitEdit();
			if(DoBeforeEditEvent()){
				// Enter keeps the existing text selected; any other character replaces the text,
				// with the caret placed after it.
				if(c == '\r'){
					EditBox.Text = Text;
					EditBox.SelectAll();
				}else{
					EditBox.Text = c.ToString();
					EditBox.SelectionStart = 1; EditBox.SelectionLength = 0;
				}
			}else{
				EditBox.Dispose();
				EditBox = null;
			}
		}
		
		private void CheckEndEdit(object sender, KeyEventArgs ke){ if(ke.KeyCode == Keys.Enter) {EndEdit(); owner.GridControl.Focus();} }

		internal override void EndEdit(){
			if(EditBox != null){
				if(DoBeforeEndEditEvent())  Text = EditBox.Text;
				owner.GridControl.Controls.Remove(EditBox);
				EditBox.Dispose();
				EditBox = null;
			}
		}

		internal ComboText(Cell owner){
			this.owner = owner;
		}
	}
}
