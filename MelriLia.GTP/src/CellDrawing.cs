using System;
using System.Windows.Forms;
using System.Drawing;

namespace MelriLia.GTP{
	/// <summary>
	/// Drawing of a cell within its row (or the header), the tree icons and editing by program.
	/// </summary>
	public partial class Cell{
		/// <summary>
		/// Draws the cell in its column's slot of the row (or header) rectangle and records where it
		/// was drawn for this draw generation.
		/// </summary>
		internal void Draw(Graphics g, Rectangle rowOrHeaderRect, int height){
			cellRect = new Rectangle(rowOrHeaderRect.Left + Column.LeftEdge, rowOrHeaderRect.Top, Column.Width, height);
			drawGeneration = GridControl.DrawGeneration;
			if(!Column.Hide) InternalDraw(g, cellRect, ref cellBorderRect, ref cellContentRect);
		}

		/// <summary>
		/// The 9 by 9 box around a tree icon's centre; a click in it expands or collapses the node.
		/// </summary>
		Rectangle TreeBoxAt(Point center){
			treeBox = new Rectangle(center.X - 4, center.Y - 4, 9, 9);
			treeBoxPresent = true;
			return treeBox;
		}

		internal void DrawPlus(Graphics g, Point center){
			DrawMinus(g, center);
			g.DrawLine(SystemPens.ControlText, center.X, center.Y - 2, center.X, center.Y + 2);
		}

		internal void DrawMinus(Graphics g, Point center){
			Rectangle box = TreeBoxAt(center);
			g.FillRectangle(SystemBrushes.Window, box);
			g.DrawRectangle(SystemPens.ControlDark, box.X, box.Y, box.Width - 1, box.Height - 1);
			g.DrawLine(SystemPens.ControlText, center.X - 2, center.Y, center.X + 2, center.Y);
		}

		internal void DrawDot(Graphics g, Point center){
			TreeBoxAt(center);
			g.FillRectangle(SystemBrushes.ControlDark, center.X - 1, center.Y - 1, 3, 3);
		}

		/// <summary>
		/// True when the grid lays out its text from right to left.
		/// </summary>
		public bool RightToLeft{
			get{ return GridControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
		}

		/// <summary>
		/// Selects the cell and opens its editor as the Enter key does.
		/// </summary>
		public void StartEdit(){
			Selected = true;
			content.Edit('\r');
		}
	}

	public partial class BoolCheck{
		/// <summary>
		/// Draws a 13 by 13 check box centred on the given point; Edit hit-tests the same box.
		/// </summary>
		internal void DrawCheckBox(Graphics g, Point center){
			box = new Rectangle(center.X - 6, center.Y - 6, 13, 13);
			ControlPaint.DrawCheckBox(g, box, Check ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
		}
	}
}
