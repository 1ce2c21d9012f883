/*
 * Abstract base for what a cell shows and edits, plus BoolCheck, a checkbox content. Each subclass
 * reports a height, draws into a rectangle and reacts to clicks and typed characters. Setting
 * Value stores it, pushes it to the node's data connection and repaints. DoBeforeEditEvent and
 * DoBeforeEndEditEvent let grid handlers refuse editing or committing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MelriLia.GTP{
	public abstract class ContentEntity{		
		protected Cell owner = null;
		object userReference = null;
		public object UserReference{
			get{ return userReference; }
			set{ userReference = value; }
		}
		protected object ownedValue;		
		internal CellLayout Layout{
			get{return owner.Layout;}}
		
		internal abstract int Height(Graphics g);		
		internal abstract void Draw(Graphics g, Rectangle r);
		internal abstract void Edit(MouseEventArgs me);
		internal abstract void Edit(char c);
		internal abstract void EndEdit();
	
		/// <summary>
		/// The row index comes from the node and the column index from the column; header cells
		/// have no node, so they only repaint.
		/// </summary>
		internal void ApplyToCurrencyManager(object value){
			if(owner != null){
				if(owner.Node != null && owner.Column != null){
					int r = owner.Node.Index;
					int c = owner.Column.Index;					
					owner.Node.OwningCollection.NodeDataConnect.UpdateValue(owner, c,r, value);
				}
				if(owner.GridControl != null) owner.GridControl.Invalidate();				
				}			
		}

		public ContentEntity(){}

		/// <summary>
		/// The content rect is moved down one pixel and made one shorter, then clipped to the grid
		/// area; a cell outside that area yields an empty rectangle.
		/// </summary>
		public Rectangle LimitRect{
			get {
				Rectangle cellContentRect = owner.CellContentRect;				
				cellContentRect.Y ++;
				cellContentRect.Height--;								
				cellContentRect.Intersect(owner.GridControl.GridArea);				
				return cellContentRect;
			}
		}					

		public bool DoBeforeEditEvent(){
			BeforeEditEventArgs be = new BeforeEditEventArgs();
			be.Cell = owner;
			// Editing defaults to allowed unless the column is read-only, and handlers may change
			// it either way; the pick-window wish is copied to the grid even when editing is
			// refused.
			be.editAllowed = !owner.Column.ReadOnly;			
			owner.GridControl.GenerateBeforeEditEvent(be);
			owner.GridControl.pickValueWindowWanted = be.ShowEditPickValueWindow;
			return be.editAllowed;
		}	
	
		public bool DoBeforeEndEditEvent(){			
			BeforeEndEditEventArgs be = new BeforeEndEditEventArgs();			
			be.Cell = owner;
			be.inputAllowed = true;
			owner.GridControl.GenerateBeforeEndEditEvent(be);	
			return be.inputAllowed;
		}
	
		public virtual object Value{
			get{return ownedValue;}
			set{
				ownedValue = value;
				ApplyToCurrencyManager(ownedValue);
			}
		}

		public Cell Cell{ get{return owner;} }

		/// <summary>
		/// The width the content would like to have in a cell of the given content rectangle.
		/// </summary>
		internal virtual int GetDesiredSize(Graphics g, Rectangle cellContentRect){
			return cellContentRect.Width;
		}

		bool inEndEdit = false;
		internal bool InEndEdit(){ return inEndEdit; }
		internal void EnterEndEdit(){ inEndEdit = true; }
		internal void LeaveEndEdit(){ inEndEdit = false; }

		/// <summary>
		/// Removes an edit box from the grid and disposes of it; the caller clears its own reference.
		/// </summary>
		internal void DeInit(TextBox editBox){
			if(editBox == null) return;
			if(editBox.Parent != null) editBox.Parent.Controls.Remove(editBox);
			editBox.Dispose();
			if(owner.GridControl != null) owner.GridControl.Focus();
		}
	}

	public partial class BoolCheck : ContentEntity{
	
		public bool Check{
			get{
				if(Value is bool) return (bool) Value; else return false;
			}
			set{ Value = value; }
		}

		public override object Value{
			get{ return base.Value; } 
			set{
				// Strings match "TRUE" case-insensitively, so "true" gives true and "yes" gives
				// false; values that are neither string nor bool leave the old value in place.
				if(value is string) base.Value = string.Compare("TRUE", value as string, true) == 0; 
				else if(value is bool)  base.Value = (bool) value;				
			}
		}

		Rectangle box;

		internal override int Height(Graphics g){ return 0; }
	
		internal override void Draw(Graphics g, Rectangle r){
			// The box point defaults to 7 right and 8 down from the corner; centring uses half the
			// size, and far alignment sits 8 from the right edge, so a 40-wide rect gives x+32.
			int voff = 8;
			int hoff = 7;
			if(Layout.VertAlign == StringAlignment.Center) voff = r.Height/2;
			if(Layout.HorzAlign == StringAlignment.Center) hoff = r.Width/2;
			if(Layout.HorzAlign == StringAlignment.Far) hoff = r.Width - 8;
			
			Point loc = new Point(r.X + hoff, r.Y + voff);
			DrawCheckBox(g, loc);
		}	
	
		internal override void Edit(MouseEventArgs me){
			if(box.Contains(me.X, me.Y)) EditAndApplyValue();
		}
		
		internal override void Edit(char c){
			if(c == ' ') EditAndApplyValue();
		}	
	
		internal void EditAndApplyValue(){
			// A refused commit leaves the value and the display unchanged.
			if(DoBeforeEndEditEvent()){
				Check = !Check;
				owner.GridControl.Invalidate();
			}
		}
	
		internal override void EndEdit(){}
	
		internal BoolCheck(Cell owner){
			this.owner = owner;
		}
	}
}
