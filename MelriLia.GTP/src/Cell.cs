/*
 * Represents one grid cell, which is either a column header (no node) or a data cell where a
 * column meets a node. It draws itself, tracks selection and passes clicks and typed characters to
 * its ContentEntity. The constructor picks the content class by raising a type-choose event seeded
 * with the column's type. Geometry accessors such as CellRect, Height and Bottom answer from
 * stored rectangles only while drawGeneration equals the grid's DrawGeneration, and return -1
 * values otherwise. With RowSelect on, selection of a data cell goes through its node.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace MelriLia.GTP{
	[Serializable]
	public partial class Cell{		
		private readonly GridColumn column;
		private readonly GridNode node;
		private ContentEntity content;				
		private bool selected = false;
		/// <summary>
		/// Pixels of indent per tree SubLevel, shared by all cells. InternalDraw uses it to place
		/// the tree icon and CellContentRect uses it to narrow the content width.
		/// </summary>
		private static int treeLevelInset = 13;
		/// <summary>
		/// Click toggles expansion only while this is true and the click lies inside treeBox;
		/// InternalDraw clears it for non-tree columns.
		/// </summary>
		private bool treeBoxPresent;
		private Rectangle treeBox;

		CellLayout layout;

		/// <summary>
		/// Falls back to the column's layout on the first read and keeps that reference, so a later
		/// change of Column.Layout is not seen; setting null restores the fallback on the next
		/// read.
		/// </summary>
		public CellLayout Layout{
			get{
				if(layout == null) layout = Column.Layout;
				return layout;
			} 
			set{ layout = value; }			
		}
		public ContentEntity Content{ get{return content;} }
		Rectangle cellRect;
		internal int Height{ 
			get{
				// -1 means the cell was not laid out in the current draw pass, so callers can tell
				// a stale size from a real one.
				if(drawGeneration == GridControl.DrawGeneration) return cellRect.Height; 
				return -1;
			}			
		}
		public GridNode Node{ get{return node;} }
		
		Rectangle cellBorderRect;
		public GridColumn Column{ get{return column;} }
		Rectangle cellContentRect;
		int drawGeneration;
		/// <summary>
		/// A hidden column contributes 0; otherwise MinHeight acts as a floor, so content reporting
		/// 0 in a layout with MinHeight 18 gives 18.
		/// </summary>
		internal int GetHeight(Graphics g){ if(!column.Hide) return Math.Max(content.Height(g), Layout.MinHeight); return 0;}
	
		internal int TotalHeight{ 
			get{
				if(drawGeneration == GridControl.DrawGeneration) return cellRect.Height + 1;
				return -1;
			}
		}

		internal int GetTotalHeight(Graphics g){
			if(!column.Hide) return Math.Max(content.Height(g), Layout.MinHeight) + 1;
			return 0;
		}
		[ BrowsableAttribute (false) ]
		public Grid GridControl{
			get{
				if(node != null) return node.GridControl;
				return Column.GridControl;
			}
		}
		[ BrowsableAttribute (false) ]
		public GridStructure GridStructure{
			get{
				if(node != null) return node.Nodes;
				return Column.GridControl.GridStructure;
			}
		}

		/// <summary>
		/// In row-select mode a data cell's selection is the whole row's flag; header cells and
		/// cell-select mode use the cell's own flag.
		/// </summary>
		public bool Selected{
			get{
				if(GridStructure.RowSelect && node != null) return node.RowSelected;
				return InternalSelected;
			}
			set{ 
				if(GridStructure.RowSelect && node != null) node.RowSelected = value;
				else InternalSelected = value;
			}	
		}
		internal bool InternalSelected{ 
			get{return selected;}
			set {			
				// Events, ending the content's edit and invalidation run only on a real change,
				// but SetFocusedCell runs on every set to true, so re-selecting a selected cell
				// still moves focus to it.
				if(selected != value){
					selected = value;
					CellSelectChangedEventArgs csc = new CellSelectChangedEventArgs();
					csc.nowSelected = selected;
					GridControl.GenerateCellSelectChangedEvent(this, csc);
					content.EndEdit();					
					if(selected) GridControl.GridStructure.CellAboutToBeSelected(this); else GridControl.GridStructure.CellAboutToBeDeselected(this);					
					GridControl.Invalidate();
				}
				if(selected) GridControl.GridStructure.SetFocusedCell(this);
			} 
		}
		
		public Rectangle CellRect{ 
			get {
				if(drawGeneration == GridControl.DrawGeneration) return cellRect;
				return new Rectangle(-1, -1, -1, -1);
			}
		}

		public Rectangle CellBorderRect{ 
			get {
				if(drawGeneration == GridControl.DrawGeneration) return cellBorderRect;								
				return new Rectangle(-1, -1, -1, -1);
			}
		}
		
		internal int Bottom{ 
			get{
				if(drawGeneration == GridControl.DrawGeneration) return cellRect.Bottom;
				return -1;
			}
		}

		/// <summary>
		/// Only Width is recomputed; position and height stay as last stored. Example: column 100,
		/// spacing 2+2, padding 3+3, image 16 gives 100-1-2-2-3-3-16 = 73; a tree cell at SubLevel
		/// 1 loses another 16+13, leaving 44.
		/// </summary>
		internal Rectangle CellContentRect{
			get{
				int imageIndex;
				if(Selected) imageIndex = Layout.ImageIndex_Select; else imageIndex = Layout.ImageIndex_UnSelect;
				int ImageDrawWidth = 0;
				if(!(imageIndex == -1) && !(GridControl.ImageList == null))
					ImageDrawWidth = GridControl.ImageList.ImageSize.Width;
				cellContentRect.Width = column.Width-1-Layout.Spacing.Left-Layout.Spacing.Width-Layout.Padding.Left - Layout.Padding.Width - ImageDrawWidth;
				if(column.Tree && !IsColumnEntity) cellContentRect.Width -= 16+ node.SubLevel * treeLevelInset;
				return cellContentRect;
			}
		}

		internal void DrawLine(Graphics g, LineOption line, Point start, Point stop){
			if(line.Use){
					Pen pen = new Pen(line.Color);
					pen.Width = line.Width;
					g.DrawLine(pen, start, stop);				
					pen.Dispose();
			}
		}

		/// <summary>
		/// Steps run in a fixed order: inset by spacing to get the border rect, inset by padding to
		/// get the content rect, then background, edge lines, tree icon, image and content. Each of
		/// the last steps moves the content rect's left edge right, and the ref parameters receive
		/// the final rectangles.
		/// </summary>
		internal void InternalDraw(Graphics g, Rectangle cellRect, ref Rectangle cellBorderRect,
            ref Rectangle cellContentRect){						
			cellBorderRect = Rectangle.FromLTRB(cellRect.Left + Layout.Spacing.Left, cellRect.Top + Layout.Spacing.Top, cellRect.Right-Layout.Spacing.Width,  cellRect.Bottom - Layout.Spacing.Height);
									
			cellContentRect = Rectangle.FromLTRB(cellBorderRect.Left + Layout.Padding.Left, cellBorderRect.Top + Layout.Padding.Top, 
				cellBorderRect.Right-Layout.Padding.Width,  cellBorderRect.Bottom-Layout.Padding.Height);			

			int imageIndex = -1;

			// Header cells get a vertical gradient and always the unselected image.
			if(IsColumnEntity){
				Rectangle r = cellBorderRect;							
				LinearGradientBrush backBrush = new LinearGradientBrush(r, Layout.HeaderBackgroundColor, Layout.HeaderBackgroundGradiantColor, LinearGradientMode.Vertical);				
				g.FillRectangle(backBrush, r);	
				backBrush.Dispose();
				imageIndex = Layout.ImageIndex_UnSelect;
			}else{
				imageIndex = Layout.ImageIndex_UnSelect;
				// The background follows the cell's own selected field, and its colours change
				// with whether the grid holds focus.
				if(selected){
					imageIndex = Layout.ImageIndex_Select;
					if(GridControl.ContainsFocus){
						g.FillRectangle(Layout.SelectedBrush, cellBorderRect);
						g.DrawRectangle(Layout.SelectedPen, cellBorderRect);
					}else{
						g.FillRectangle(Layout.DeSelectedBrush, cellBorderRect);
						g.DrawRectangle(Layout.DeSelectedPen, cellBorderRect);
					}
				}else{
        				if(Layout.BackgroundUse){
					    g.FillRectangle(Layout.BackgroundBrush, cellBorderRect);
					    g.DrawRectangle(Layout.BackgroundPen, cellBorderRect);
				    }
				}				
			}

			DrawLine(g,Layout.LineTop, new Point(cellBorderRect.Left, cellBorderRect.Top), new Point(cellBorderRect.Right, cellBorderRect.Top));
			DrawLine(g,Layout.LineBottom, new Point(cellBorderRect.Left, cellBorderRect.Bottom), new Point(cellBorderRect.Right, cellBorderRect.Bottom));
			DrawLine(g,Layout.LineRight, new Point(cellBorderRect.Right, cellBorderRect.Top), new Point(cellBorderRect.Right, cellBorderRect.Bottom));
			DrawLine(g,Layout.LineLeft, new Point(cellBorderRect.Left, cellBorderRect.Top), new Point(cellBorderRect.Left, cellBorderRect.Bottom));


			if(!IsColumnEntity) if(column.Tree){
				// The icon sits 7 pixels in plus 13 per level, and vertically at the smaller of 11
				// below the top and the middle. For a top of 20 and a height of 16, that is
				// min(31, 28) = 28.
				int iconX = cellContentRect.Left + 7 + node.SubLevel*treeLevelInset;
				int iconY = Math.Min(cellContentRect.Top + 11, cellContentRect.Top +cellContentRect.Height/2);
				// Each else binds to the nearest if, so expanded parents get a minus, collapsed
				// parents a plus and leaf nodes a dot.
				if(node.HasSubNodes) if(node.Expanded) DrawMinus(g, new Point(iconX,iconY));
				else DrawPlus(g, new Point(iconX,iconY));
				else 	DrawDot(g, new Point(iconX,iconY));
				// Content starts 10 pixels right of the icon's centre.
				cellContentRect = Rectangle.FromLTRB(iconX + 10, cellContentRect.Top, cellContentRect.Right,  cellContentRect.Bottom);
			}else treeBoxPresent = false;

			if(!(imageIndex == -1) && !(GridControl.ImageList == null)){
				int width = GridControl.ImageList.ImageSize.Width;				
				GridControl.ImageList.Draw(g, cellContentRect.Left, cellContentRect.Top, imageIndex);
				cellContentRect = Rectangle.FromLTRB(cellContentRect.Left+width, cellContentRect.Top, cellContentRect.Right,  cellContentRect.Bottom);
			}
			
			// Content is skipped when the insets leave no positive width.
			if(cellContentRect.Width > 0) content.Draw(g, cellContentRect);
		}	
	
		

		/// <summary>
		/// Selecting first ends any running edit when the selection changes. A click in the tree
		/// box of a node with children flips expansion and marks the expanded list stale; any click
		/// outside treeBox, header cells included, reaches the content.
		/// </summary>
		internal void Click(MouseEventArgs me){
			Selected = true;			
			if(treeBoxPresent && node.HasSubNodes && treeBox.Contains(me.X, me.Y)){
				node.Expanded = !node.Expanded;
				GridControl.GridStructure.ExpandedNodesUpToDate = false;
				GridControl.GenerateNodeExpandStatusEvent(node);
				GridControl.Invalidate();
			}
			if(!treeBox.Contains(me.X, me.Y)) content.Edit(me);
		}

		internal bool FullyVisible(){
			if(drawGeneration != GridControl.DrawGeneration) return false;
			return GridControl.GridArea.Contains(cellRect);
		}

		internal bool DrawnAtAll(){
			if(drawGeneration != GridControl.DrawGeneration) return false;
			return true;
		}
		
		/// <summary>
		/// False only when the cell was drawn this pass, is not wholly inside the grid area, and
		/// would fit in it. A cell larger than the area in either dimension counts as optimal once
		/// drawn: with a 300x200 area and a 400-wide cell, it returns true.
		/// </summary>
		internal bool OptimumVisibility(){
			if(drawGeneration != GridControl.DrawGeneration) return false;			
			if(GridControl.GridArea.Contains(cellRect)) return true;
			if(cellRect.Width <= GridControl.GridArea.Width) 
				if(cellRect.Height <= GridControl.GridArea.Height) return false;
			return true;				
		}

		internal void WrittenTo(char c){
			content.Edit(c);
		}	

		public bool IsColumnEntity{ get{return node == null;} }	

		internal Cell(GridColumn column, GridNode node){
			this.column = column;
			this.node = node;
			if(!IsColumnEntity){
				CellTypeChooseEventArgs ce = new CellTypeChooseEventArgs();
				ce.Column = column;
				ce.Node = node;
				// Handlers may replace the column's type; both time cases share TimeDate and
				// differ only in IsDateNotTime.
				ce.TypeToGiveNewCell = column.Type;
				GridControl.GenerateCellTypeChooseEvent(ce);
				switch(ce.TypeToGiveNewCell){
					case CellType.SingleText: content = new SingleText(this);
					break;
					case CellType.ComboText: content = new ComboText(this);
					break;
					case CellType.BoolCheck: content = new BoolCheck(this);
					break;
					case CellType.MultiText: content = new MultiText(this);
					break;
					case CellType.TimeDate: content = new TimeDate(this); (content as TimeDate).IsDateNotTime = true;
					break;
					case CellType.TimeSpan: content = new TimeDate(this); (content as TimeDate).IsDateNotTime = false;
					break;
					case CellType.CustomCell: content = new CustomCell(this);
				break;

				}				
			}else{
				// Header cells show the column title; with no node, setting Value skips the data
				// update and only repaints.
				content = new SingleText(this);								
				content.Value = Column.Title;
			}
		}
	}		
}
