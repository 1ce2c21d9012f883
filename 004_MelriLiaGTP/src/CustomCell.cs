using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP{	
	/// <summary>
	/// Height, drawing and editing are all handed to the grid's custom-cell hooks.
	/// </summary>
	public class CustomCell : ContentEntity{
		internal CustomCell(Cell owner){
			this.owner = owner;
		}
		internal override int Height(Graphics g){
			return owner.GridControl._CustomCellHeight(this, g);
		}

		internal override void Draw(Graphics g, Rectangle r){ 
			owner.GridControl._CustomCellDraw(this, g, r);
		}	
		
		/// <summary>
		/// Unlike key edits, a mouse start does not call DoBeforeEditEvent here.
		/// </summary>
		internal override void Edit(MouseEventArgs me){
			owner.GridControl._CustomCellEditStartByMouse(this, me);
		}
		internal override void Edit(char c){
			if(DoBeforeEditEvent()) owner.GridControl._CustomCellEditStartByKey(this, c);
		}				

		internal override void EndEdit(){
			if(DoBeforeEndEditEvent()) owner.GridControl._CustomCellEndEdit(this);			
		}
	}
}
