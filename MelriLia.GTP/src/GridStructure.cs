using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	[Serializable()]
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class GridStructure
    {
		/// <summary>
		/// returns the root node in the grid
		/// </summary>
		public GridNodes RootNodes { get { return rootList; } }

		/// <summary>
		/// Should the grid have a header?
		/// </summary>
		public bool HasHeader
		{
			set
			{
				hasHeader = value;
				GridChanged();
			}
			get { return hasHeader; }
		}

		internal void GridChanged()
		{
			gridControl.Invalidate();
		}

		private GridNode topNode = null;
		private Cell topLeftCell = null;
		private bool expandedNodesUpToDate = false;
		private bool topNodeInListUpToDate = false;
		private bool noNodesBelow = false;

		/// <summary>
		/// If there is a focused cell in this grid, this cell will be returned
		/// Use this to check if a cell in the grid has foces, or set a cell to focus
		/// </summary>
		public Cell FocusedCell
		{
			set { focusedCell = value; gridControl.Invalidate(); }
			get { return focusedCell; }
		}

		/// <summary>
		/// true when ExpandedNodes has up to date information
		/// </summary>
		internal bool ExpandedNodesUpToDate { set { expandedNodesUpToDate = value; } }

		/// <summary>
		/// returns the number of currently displayed nodes in the grid
		/// </summary>
		internal int ExpandedNodes
		{
			get
			{
				if (!expandedNodesUpToDate) CountExpandedNodes();
				return expandedNodes;
			}
		}

		/// <summary>
		/// is the node above the top node up to date?
		/// </summary>
		internal bool TopNodeInListUpToDate { set { topNodeInListUpToDate = value; } }

		/// <summary>
		/// returns the top node with index seen from the top of the grid
		/// </summary>
		internal int TopNodeInList
		{
			get
			{
				if (!topNodeInListUpToDate) CalcTopNodeInList();
				return topNodeInList;
			}
		}

		/// <summary>
		/// returns or sets the top visible node
		/// Use this property to scroll up and down the node structure
		/// </summary>
		public GridNode TopNode
		{
			set { topNode = value; topNodeInListUpToDate = false; }
			get { return topNode; }
		}

		/// <summary>
		/// informs this structure about what cell has been marked as selected
		/// AND what cell is about to loose click selection to another cell
		/// </summary>
		internal void CellAboutToBeSelected(Cell cell)
		{
			selectedCells.Add(cell);
		}
		internal void CellAboutToBeDeselected(Cell cell)
		{
			selectedCells.Remove(cell);
		}

		/// <summary>
		/// Sets a cell to be focused
		/// NOT FOR USERS
		/// </summary>
		/// <param name="cell"></param>
		internal void SetFocusedCell(Cell cell)
		{
			focusedCell = cell;
		}

		/// <summary>
		/// returns true if it was possible to slide down one step, false otherwise
		/// NOT FOR USERS
		/// </summary>
		/// <returns></returns>
		internal bool SlideDown()
		{
			GridNode gridNode = topNode;
			if (!noNodesBelow)
			{
				gridNode = ForwardTree(gridNode);
				if (gridNode != null)
				{
					topNode = gridNode;
					topNodeInList++;
					GridChanged();
					return true;
				}
				else return false;
			}
			else return false;
		}

		/// <summary>
		/// returns true if it was possible to slide up one step, false otherwise
		/// NOT FOR USERS
		/// </summary>
		/// <returns></returns>
		internal bool SlideUp()
		{
			GridNode gridNode = topNode;
			gridNode = ReverseTree(gridNode);
			if (gridNode != null)
			{
				topNode = gridNode;
				topNodeInList--;
				GridChanged();
				return true;
			}
			else return false;
		}

		/// <summary>
		/// Returns the next node in the mehtod invocation order as seen from the provided node, include the child nodes
		/// </summary>
		public GridNode ForwardTree(GridNode node)
		{
			GridNode gridNode = node;
			if (node.Expanded && node.SubNodes.Count != 0)
			{
				gridNode = node.SubNodes[0];
				return gridNode;
			}
			else
			{
				GridNode parent;
				GridNode daughter = node;
				for (parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				{
					if (parent.SubNodes.IndexOf(daughter) + 1 < parent.SubNodes.Count)
					{
						gridNode = parent.SubNodes[parent.SubNodes.IndexOf(daughter) + 1];
						return gridNode;
					}
					daughter = parent;
				}
				int index = rootList.IndexOf(daughter);
				if (index + 1 < rootList.Count) gridNode = rootList[index + 1];
				else gridNode = null;
				return gridNode;
			}
		}

		/// <summary>
		/// Returns the next node in the mehtod invocation order as seen from the provided node
		/// </summary>
		public GridNode NextNode(GridNode node)
		{
			GridNode gridNode = node;
			if (node.SubNodes.Count != 0)
			{
				gridNode = node.SubNodes[0];
				return gridNode;
			}
			else
			{
				GridNode parent;
				GridNode daughter = node;
				for (parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				{
					if (parent.SubNodes.IndexOf(daughter) + 1 < parent.SubNodes.Count)
					{
						gridNode = parent.SubNodes[parent.SubNodes.IndexOf(daughter) + 1];
						return gridNode;
					}
					daughter = parent;
				}
				int index = rootList.IndexOf(daughter);
				if (index + 1 < rootList.Count) gridNode = rootList[index + 1];
				else gridNode = null;
				return gridNode;
			}
		}

		/// <summary>
		/// Reverses the method invocation order as seen from the provided node, including the child nodes
		/// </summary>
		public GridNode ReverseTree(GridNode node)
		{
			int index;
			GridNode nodeToConsider;
			GridNode returnNode = node;

			if (node.ParentNode != null)
			{
				index = node.ParentNode.SubNodes.IndexOf(node);
				if (index != 0)
				{
					nodeToConsider = node.ParentNode.SubNodes[index - 1];
					while (nodeToConsider.Expanded && nodeToConsider.SubNodes.Count != 0)
					{
						nodeToConsider = nodeToConsider.SubNodes[nodeToConsider.SubNodes.Count - 1];
					}
					returnNode = nodeToConsider;
				}
				else returnNode = node.ParentNode;
				return returnNode;
			}
			else
			{
				index = rootList.IndexOf(node);
				if (index > 0)
				{
					nodeToConsider = rootList[index - 1];
					while (nodeToConsider.Expanded && nodeToConsider.SubNodes.Count != 0)
					{
						nodeToConsider = nodeToConsider.SubNodes[nodeToConsider.SubNodes.Count - 1];
					}
					returnNode = nodeToConsider;
				}
				else returnNode = null;
				return returnNode;
			}
		}

		/// <summary>
		/// Reverses the method invocation order as seen from the provided node, including the child nodes
		/// </summary>
		public GridNode PreviousNode(GridNode node)
		{
			int index;
			GridNode nodeToConsider;
			GridNode returnNode = node;

			if (node.ParentNode != null)
			{
				index = node.ParentNode.SubNodes.IndexOf(node);
				if (index != 0)
				{
					nodeToConsider = node.ParentNode.SubNodes[index - 1];
					while (nodeToConsider.SubNodes.Count != 0)
					{
						nodeToConsider = nodeToConsider.SubNodes[nodeToConsider.SubNodes.Count - 1];
					}
					returnNode = nodeToConsider;
				}
				else returnNode = node.ParentNode;
				return returnNode;
			}
			else
			{
				index = rootList.IndexOf(node);
				if (index > 0)
				{
					nodeToConsider = rootList[index - 1];
					while (nodeToConsider.SubNodes.Count != 0)
					{
						nodeToConsider = nodeToConsider.SubNodes[nodeToConsider.SubNodes.Count - 1];
					}
					returnNode = nodeToConsider;
				}
				else returnNode = null;
				return returnNode;
			}
		}

		/// <summary>
		/// selects the cell, and also all cell flipping through all nodes down to the focused node.
		/// NOT FOR USERS
		/// </summary>
		internal void SelectCellArea(Cell cell)
		{
			GridNode lastNode, workNode;
			int originIndex = columns.IndexOf(originCell.Column);
			int endingIndex = columns.IndexOf(cell.Column);

			if (originCell.Node == cell.Node)
			{
				workNode = cell.Node;
				if (endingIndex > originIndex)
				{
					for (int i = originIndex; i <= endingIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
				}
				else
				{
					for (int i = originIndex; i >= endingIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
				}
			}
			else
			{
				lastNode = cell.Node;
				workNode = originCell.Node;
				while ((workNode != lastNode) && (workNode != null)) workNode = ForwardTree(workNode);
				if (workNode != null)
				{
					workNode = originCell.Node;
					while (true)
					{
						if (endingIndex > originIndex)
						{
							for (int i = originIndex; i <= endingIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
						}
						else
						{
							for (int i = originIndex; i >= endingIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
						}
						if (workNode == lastNode) break;
						else workNode = ForwardTree(workNode);
					}
				}
				else
				{
					workNode = originCell.Node;
					while (true)
					{
						if (endingIndex > originIndex)
						{
							for (int i = originIndex; i <= endingIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
						}
						else
						{
							for (int i = originIndex; i >= endingIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = true;
						}
						if (workNode == lastNode) break;
						else workNode = ReverseTree(workNode);
					}
				}
			}
		}

		/// <summary>
		/// SelectCellArea is slow - this is the fast way to diselect a cell area.
		/// NOT FOR USERS
		/// </summary>
		/// <param name="cell"></param>
		internal void DeselectCellArea(Cell cell)
		{
			GridNode lastNode, workNode;
			int originIndex = columns.IndexOf(originCell.Column);
			int endingIndex = columns.IndexOf(cell.Column);

			if (originCell.Node == cell.Node)
			{
				workNode = originCell.Node;
				if (endingIndex > originIndex)
				{
					for (int i = endingIndex; i > originIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
				}
				else
				{
					for (int i = endingIndex; i < originIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
				}
			}
			else
			{
				workNode = cell.Node;
				lastNode = originCell.Node;
				while ((workNode != lastNode) && (workNode != null)) workNode = ReverseTree(workNode);
				if (workNode != null)
				{
					workNode = cell.Node;
					while (true)
					{
						if (endingIndex > originIndex)
						{
							for (int i = endingIndex; i > originIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
						}
						else
						{
							for (int i = endingIndex; i < originIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
						}
						if (workNode == lastNode) break;
						else workNode = ReverseTree(workNode);
					}
				}
				else
				{
					workNode = cell.Node;
					while (true)
					{
						if (endingIndex > originIndex)
						{
							for (int i = endingIndex; i > originIndex; i--) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
						}
						else
						{
							for (int i = endingIndex; i < originIndex; i++) if (!columns[i].Hide) workNode.GetCell(i).Selected = false;
						}
						if (workNode == lastNode) break;
						else workNode = ForwardTree(workNode);
					}
				}
			}
		}
		
		/// <summary>
		/// brings the focused cell in view
		/// NOT FOR USERS
		/// </summary>
		internal void ShowFocused()
		{
			if (focusedCell.OptimumVisibility()) return;
			int index = columns.IndexOf(focusedCell.Column);
			GridNode focusedCellNode = focusedCell.Node;

			if (index <= columns.LeftMost) columns.SetLeftCol(focusedCell.Column);
			else if (index > columns.LastVisible)
				Columns.XOffset = Columns.XOffset + (focusedCell.Column.RightEdge - gridControl.Width);
			gridControl.Refresh();
			if (!focusedCell.OptimumVisibility())	// we have to move vertically as well
			{
				GridNode workNode = focusedCellNode;
				while ((workNode != topNode) && (workNode != null)) workNode = ForwardTree(workNode);
				if (workNode == topNode)
				{
					topNode = focusedCellNode;
					topNodeInListUpToDate = false;
				}
				else
				{
					Graphics g = gridControl.CreateGraphics();
					int heightAbove = focusedCellNode.GetTotalHeight(g);
					workNode = focusedCellNode;
					while (workNode != topNode)
					{
						workNode = ReverseTree(workNode);
						heightAbove = heightAbove + workNode.GetTotalHeight(g);
					}
					int heightLeft = heightAbove - gridControl.GridArea.Height;
					while ((heightLeft > 0) && (focusedCellNode != topNode))
					{
						heightLeft -= topNode.GetTotalHeight(g);
						SlideDown();
					}
					g.Dispose();
				}
				gridControl.Refresh();
			}
		}

		/// <summary>
		/// moves the focused cell - also handles the scrolling if the focused node
		/// would be moved outside the visible area by the move.
		/// NOT FOR USERS
		/// </summary>
		/// <param name="arrow"></param>
		internal void MoveFocused(Keys arrow)
		{
			if (topNode == null) return;
			if (focusedCell == null) focusedCell = topNode.GetCell(columns.LeftMost);
			int columnID = columns.IndexOf(focusedCell.Column);
			GridNode gridNode = focusedCell.Node;
			bool retValue;
			GridNode correctNode;
			Graphics g;
			int diff;
			int diff2;
			bool didMove;
			int tempInt;

			if (!focusedCell.FullyVisible())	// cell not painted at all, force into view
			{
				if (!focusedCell.DrawnAtAll())	//
				{
					if (columnID < columns.LeftMost)
					{
						while (columnID < columns.LeftMost) columns.SlideRight();
					}
					else
					{
						retValue = true;
						while ((columns.GetColumn(columnID).RightEdge > gridControl.GridArea.Right) && (retValue != false) && (columnID != columns.LeftMost))
						{
							retValue = columns.SlideLeft();
						}
					}
					gridControl.Refresh();
					// is it visible now?
					if (!focusedCell.DrawnAtAll())
					{
						// node has to be frolled into view.
						correctNode = gridNode;
						while ((correctNode != topNode) && (correctNode != null)) correctNode = ForwardTree(correctNode);
						if (correctNode == topNode)
						{
							topNode = gridNode;
							topNodeInListUpToDate = false;
						}
						else
						{
							g = gridControl.CreateGraphics();
							int heightAbove = gridNode.GetTotalHeight(g);
							correctNode = gridNode;
							while (correctNode != topNode)
							{
								correctNode = ReverseTree(correctNode);
								heightAbove = heightAbove + correctNode.GetTotalHeight(g);
							}
							int heightLeft = heightAbove - gridControl.GridArea.Height;
							while ((heightLeft > 0) && (gridNode != topNode))
							{
								heightLeft -= topNode.GetTotalHeight(g);
								SlideDown();
							}
							g.Dispose();
						}
						gridControl.Refresh();
					}
					else
					{
						// bottom is cut off from view
						diff = focusedCell.Bottom - gridControl.GridArea.Bottom;
						while ((diff > 0) && (gridNode != topNode))
						{
							diff -= topNode.GetCell(columnID).TotalHeight;
							SlideDown();
						}
						gridControl.Refresh();
					}
				}
				else //  halft visible or in need of scrolling to get fully in view
				{
					didMove = true;
					tempInt = 0;
					while ((didMove) && ((columns.GetColumn(columnID).RightEdge > gridControl.GridArea.Right) && (columns.GetColumn(columnID).LeftEdge != 0)))
					{	// column focused may need scrolling to be brought in view
						didMove = columns.SlideLeft();
						if (didMove) tempInt++;
					}
					diff2 = focusedCell.Bottom - gridControl.GridArea.Bottom;
					didMove = true;
					while ((diff2 > 0) && (didMove != false))
					{
						diff2 -= topNode.GetCell(columnID).TotalHeight;
						didMove = SlideDown();
						if (didMove) tempInt++;
					}
					if (tempInt > 0) gridControl.Refresh();
				}
			}
			if (arrow == Keys.Right)
				if ((columnID = columns.NextVisible(columnID)) != -1)
				{
					focusedCell = gridNode.GetCell(columnID);
					focusedCell.Selected = true;
					if (!focusedCell.FullyVisible())
					{
						Columns.XOffset = Columns.XOffset + (focusedCell.Column.RightEdge - gridControl.Width);
						if (focusedCell.Column.LeftEdge < 0)
							Columns.XOffset = Columns.XOffset + focusedCell.Column.LeftEdge;
					}
					GridChanged();
				}
				else focusedCell.Selected = true;
			else if (arrow == Keys.Left)
				if ((columnID = columns.PreviousVisible(columnID)) != -1)
			{
				focusedCell = gridNode.GetCell(columnID);
				focusedCell.Selected = true;
				if (!focusedCell.FullyVisible())
					if (focusedCell.Column.LeftEdge < 0)
						Columns.XOffset = Columns.XOffset + focusedCell.Column.LeftEdge;
				GridChanged();
			}
				else focusedCell.Selected = true;
			else if (arrow == Keys.Down)
			{
				if ((gridNode = ForwardTree(gridNode)) != null)
				{
					Cell aFocusedCell = focusedCell;
					focusedCell = gridNode.GetCell(columnID);
					focusedCell.Selected = true;
					if (!focusedCell.FullyVisible())
					{
						Graphics g2 = gridControl.CreateGraphics();
						int heightLeft = aFocusedCell.Bottom + 1 + gridNode.GetTotalHeight(g2) - gridControl.GridArea.Bottom;
						g2.Dispose();
						if (heightLeft > 0)
						{
							int singlenodeheight = topNode.GetCell(columnID).TotalHeight;
							SlideDown();
							while ((singlenodeheight < heightLeft) && (topNode != gridNode))
							{
								singlenodeheight += topNode.GetCell(columnID).TotalHeight;
								SlideDown();
							}
						}
					}
					GridChanged();
				}
				else focusedCell.Selected = true;
			}
			else if (arrow == Keys.Up)
				if ((gridNode = ReverseTree(gridNode)) != null)
			{
				focusedCell = gridNode.GetCell(columnID);
				focusedCell.Selected = true;
				if ((!focusedCell.FullyVisible()) &&
					(columns.GetColumn(columnID).RightEdge < gridControl.GridArea.Right) ||
					(!focusedCell.DrawnAtAll()))
					SlideUp();
				GridChanged();
			}
				else focusedCell.Selected = true;
		}

		/// <summary>
		/// inserts a column
		/// NOT FOR USERS
		/// </summary>
		/// <param name="newColumn"></param>
		internal void AddColumn(GridColumn newColumn)
		{
			int rootCount = rootList.Count;
			for (int i = 0; i < rootCount; i++) 
				rootList[i].AddColumn(newColumn);
		}

		/// <summary>
		/// inserts a column
		/// NOT FOR USERS
		/// </summary>
		/// <param name="newColumn"></param>
		internal void AddColumn(int index, GridColumn newColumn)
		{
			int rootCount = rootList.Count;
			for (int i = 0; i < rootCount; i++) 
				rootList[i].AddColumn(index, newColumn);
		}

		/// <summary>
		/// Deselects cells according to cells stored in cellselected
		/// NOT FOR USERS
		/// </summary>
		internal void DeselectAccordingToList()
		{
			int cellSelectedCount = selectedCells.Count;
			for (int i = cellSelectedCount - 1; (i >= 0) && (i < selectedCells.Count); i--)
				((Cell)selectedCells[i]).Selected = false;
		}

		/// <summary>
		/// The node structure deselects all cells
		/// NOT FOR USERS
		/// </summary>
		internal void Deselect()
		{
			int rootCount = rootList.Count;
			for (int i = 0; i < rootCount; i++) rootList[i].Deselect();
			selectedCells.Clear();
		}

		/// <summary>
		/// Told that a row starts in this place last paitned, the node structrue tells how
		/// far down down in the grid the GridNode gridBottom reaches
		/// NOT FOR USERS
		/// </summary>
		/// <param name="gridBottom"></param>
		/// <returns></returns>
		internal float NodesAboveBottom(int gridBottom)	// gridBottom is typicaly grid.Bottom
		{
			int i = nodeYTops.Count - 1;
			while ((i >= 0) && ((int)nodeYTops[i] > gridBottom)) i--;
			if (i < 0) return 0;
			else if (i == nodeYTops.Count - 1)
			{
				noNodesBelow = true;
				return i;
			}
			else
			{
				noNodesBelow = false;
				float retVal = ((float)(gridBottom - (int)nodeYTops[i]) / ((int)nodeYTops[i + 1] - (int)nodeYTops[i]));
				retVal += i;
				return retVal;
			}
		}
	
		/// <summary>
		/// calulates how far down the node structure the top node is
		/// Where the root node is number zero
		/// NOT FOR USERS
		/// </summary>
		internal void CalcTopNodeInList()
		{
			if (rootList.Count > 0)
			{
				GridNode workNode = rootList[0];
				topNodeInList = 0;
				if (topNode == null)
				{
					topNodeInListUpToDate = true;
					return;
				}
				while ((workNode != topNode) && (workNode != null))
				{
					workNode = ForwardTree(workNode);
					topNodeInList++;
				}
			}
			else
			{
				topNode = null;
				topNodeInList = 0;
			}
			topNodeInListUpToDate = true;
		}

		/// <summary>
		/// count the number of shown nodes (expanded etc)
		/// NOT FOR USERS
		/// </summary>
		internal void CountExpandedNodes() 
		{
			expandedNodes = 0;
			int rootCount = rootList.Count;
			expandedNodes = rootCount;
			for (int i = 0; i < rootCount; i++) expandedNodes += rootList[i].NoOfExpandedNodes();
			expandedNodesUpToDate = true;
		}

		private bool hasHeader = true;
		private Color pyjamasColor = SystemColors.ControlLight;
		private Color pyjamasGradientColor = SystemColors.ControlLightLight;
		private bool drawPyjamas = true;
		/// <summary>
		/// draws the pyjamas color
		/// </summary>
		public Color PyjamasColor
		{
			get {return pyjamasColor;}
			set
			{
				pyjamasColor = value;
				gridControl.Invalidate();
			}
		}
		// The gradient to use the pyjamas
		public Color PyjamasGradientColor
		{
			get {return pyjamasGradientColor;}
			set
			{
				pyjamasGradientColor = value;
				gridControl.Invalidate();
			}
		}
		// Should the grid display its cells with pyjamas coloring?
		public bool DrawPyjamas
		{
			get {return drawPyjamas;}
			set
			{
				drawPyjamas = value;
				gridControl.Invalidate();
			}
		}

		/// <summary>
		/// Draw the grid to a specified graphics surface
		/// </summary>
		/// <param name="g">the graphics surface to be drawn to</param>
		/// <param name="topNode">Node that the grid should start drawing with</param>
		/// <param name="startColumn">A first column index. The first paint of NoOfProcesses gantt rows							should have startColum zero, the second paint NoOfProcesses, the third					2*NoOfProcesses</param>
		/// <param name="drawRect">where the grid should be drawn on the surface</param>
		/// <param name="FirstNodeOnNextPage">Returns the a node that is a such node where							the grids drawing would start when paint is called again (after a page							turn of course)</param>
		/// <returns>The integer where the grid bottom is in the graphics unit coordinate system</returns>
		public int Draw(Graphics g, 
			GridNode topNode, 
			int startColumn, 
			Rectangle drawRect,
			out GridNode FirstNodeOnNextPage)
		{
			GridNode node = topNode;
			FirstNodeOnNextPage = null;
			nodeYTops = new ArrayList();
			drawnNodes = new ArrayList();
			if (startColumn >= columns.Count) return 0;

			int nodeHeight;
			if ((topNode != null) && (topLeftCell != topNode.GetCell(startColumn)))
			{
				topLeftCell = topNode.GetCell(startColumn);
				gridControl.GenerateTopLeftChangedEvent();
			}

			Rectangle worker = Rectangle.FromLTRB(drawRect.Left, drawRect.Top, drawRect.Right, drawRect.Bottom);
			int nodeCounter = 0;

			while (worker.Top < worker.Bottom && node != null)
			{
				nodeHeight = node.GetHeight(g);
				// A printed page holds whole rows: one that does not fit starts the next page.
				if (gridControl.IsPrinting && nodeCounter > 0 && worker.Top + nodeHeight > worker.Bottom)
					break;
				nodeYTops.Add(worker.Top);
				drawnNodes.Add(node);
				if (DrawPyjamas)
				{
					LinearGradientBrush brush = new LinearGradientBrush(worker, PyjamasColor, PyjamasGradientColor, LinearGradientMode.Horizontal);
					if (nodeCounter % 2 == 0) 
						g.FillRectangle(brush, Rectangle.FromLTRB(worker.Left, worker.Top, worker.Right, worker.Top + nodeHeight));
					brush.Dispose();
				}
				node.Draw(g, worker, nodeHeight);
				worker = Rectangle.FromLTRB(worker.Left, worker.Top + nodeHeight + 1, worker.Right, worker.Bottom); // +1 for the grid lines
				node = ForwardTree(node);
				nodeCounter++;
			}
			FirstNodeOnNextPage = node;
			nodeYTops.Add(worker.Y);
			return worker.Y;
		}

		/// <summary>
		/// Returns the cell for the x and y given with x and y in the graphics unit system
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public Cell CellFromXY(int x, int y)
		{
			return RetrieveByXY(x, y);
		}

		/// <summary>
		/// NOT FOR USERS
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		internal Cell RetrieveByXY(int x, int y)
		{
			GridNode nodeToConsider = topNode;
			int lastVisibleColumn;
			int i;
			while (nodeToConsider != null && nodeToConsider.Visible)
			{
				if (y >= nodeToConsider.LowerBound && y <= nodeToConsider.UpperBound)
				{
					lastVisibleColumn = columns.LastVisible;
					for (i = columns.LeftMost; i <= lastVisibleColumn; i++)
						if (!columns.GetColumn(i).Hide)
						if (x >= nodeToConsider.GetCell(i).CellRect.Left)
							if (x <= nodeToConsider.GetCell(i).CellRect.Right)
							return nodeToConsider.GetCell(i);
					return null;
				}
				nodeToConsider = ForwardTree(nodeToConsider);
			}
			return null;
		}

		/// <summary>
		/// Performs a cell click from the coordinates of the mouse event given
		/// NOT FOR USERS
		/// </summary>
		/// <param name="me"></param>
		internal void Click(MouseEventArgs me)
		{
			Cell workCell;

			if ((workCell = RetrieveByXY(me.X, me.Y)) != null)
			{
				// toggle on ctrl - a down in ctrl on the way
				if (Control.ModifierKeys == Keys.Control)
				{
					if (focusedCell != null) focusedCell.Content.EndEdit();
					workCell.Click(me);
					originCell = focusedCell;
				}
				// deselect on others
				if (Control.ModifierKeys == Keys.None)
				{
					Deselect();
					workCell.Click(me);
					originCell = focusedCell;
				}
				// deselect on others then select
				if (Control.ModifierKeys == Keys.Shift) 
				{
					if (originCell != null)
					{
						Deselect();
						workCell.Click(me);
						SelectCellArea(workCell);
					}
					else
					{
						workCell.Click(me);
						originCell = focusedCell;
					}
				}
				GridChanged();
			}
		}

		/// <summary>
		/// Performs an operation the grid wants to perform on a home, up, down or enc
		/// Home goes to the first cell on the first node
		/// End goes to the last cell of the last node
		/// Pg down stores the amount of visible nodes and asks GridNode for what happens if		we get two pages down, three, four etc
		/// Pg up is same as pg down but always upwards
		/// if the group key is pressed all nodes count for one, if not, all nodes count as		seperate destinations.
		/// This function also handles the ctrl and shift keys for assosiation or		deletion of nodes
		/// NOT FOR USERS
		/// </summary>
		/// <param name="ke"></param>
		internal void HomeUpDownEndKey(KeyEventArgs ke) 
		{
			GridNode destinationNode = null;
			Keys keyCode = ke.KeyData & Keys.KeyCode;
			int originIndex, step;
			int pageCount;
			GridNode workNode;
			GridNode nextNode;
			if (keyCode == Keys.Home)
			{
				DeselectAccordingToList();
				if (ke.Control) destinationNode = rootList[0];
				else destinationNode = focusedCell.Node;
				focusedCell = destinationNode.GetCell(0);
				focusedCell.Selected = true;
				ShowFocused();
			}
			else if (keyCode == Keys.End)
			{
				DeselectAccordingToList();
				if (ke.Control)
				{
					destinationNode = rootList[rootList.Count - 1];
					while ((nextNode = ForwardTree(destinationNode)) != null) destinationNode = nextNode;
				}
				else destinationNode = focusedCell.Node;
				focusedCell = destinationNode.GetCell(columns.Count - 1);
				focusedCell.Selected = true;
				ShowFocused();
			}
			else if (keyCode == Keys.PageDown)
			{
				DeselectAccordingToList();
				workNode = TopNode;
				originIndex = columns.IndexOf(focusedCell.Column);
				nextNode = ForwardTree(workNode);
				if (nextNode != null) workNode = nextNode;
				while (workNode.UpperBound <= gridControl.GridArea.Bottom)
				{
					nextNode = ForwardTree(workNode);
					if (nextNode != null) workNode = nextNode;
					else break;
				}
				focusedCell = workNode.GetCell(originIndex);
				focusedCell.Selected = true;
				TopNode = workNode;
				GridChanged();
			}
			else if (keyCode == Keys.PageUp)
			{
				pageCount = Math.Max((DrawnNodes.Count - 1), 1);
				DeselectAccordingToList();
				workNode = TopNode;
				originIndex = columns.IndexOf(focusedCell.Column);
				for (step = 0; step < pageCount; step++)
				{
					nextNode = ReverseTree(workNode);
					if (nextNode != null) workNode = nextNode;
					else break;
				}
				focusedCell = workNode.GetCell(originIndex);
				focusedCell.Selected = true;
				TopNode = workNode;
				GridChanged();
			}
		}

	
		/// <summary>
		/// Performs an operation the grid wants to perform on a home, up, down or enc
		/// Home goes to the first cell on the first node
		/// End goes to the last cell of the last node
		/// Pg down stores the amount of visible nodes and asks GridNode for what happens 					if we get two pages down, three, four etc
		/// Pg up is same as pg down but always upwards
		/// if the group key is pressed all nodes count for one, if not, all		nodes count as seperate destinations.
		/// This function also handles the ctrl and shift keys for assosiation or deletion of nodes
		/// NOT FOR USERS
		/// </summary>
		/// <param name="ke"></param>
		internal void ArrowKey(KeyEventArgs ke) 
		{
			Keys keyCode = ke.KeyData & Keys.KeyCode;
			if (Control.ModifierKeys == Keys.None) 
			{
				DeselectAccordingToList();
				MoveFocused(keyCode);
				originCell = focusedCell;
			}
			else
			{
				if (Control.ModifierKeys == Keys.Shift) 
				{
					DeselectAccordingToList();
					MoveFocused(keyCode);
					if (originCell == null) originCell = focusedCell;	// no origin yet: as a first Shift click, it starts here
					SelectCellArea(focusedCell);	// shift starts at current focused cell
				}
				if (Control.ModifierKeys == Keys.Control) 
				{
					MoveFocused(keyCode);
					originCell = focusedCell;
				}
			}
		}

		/// <summary>
		/// Get the grid columns collection
		/// </summary>
		[Browsable(false)]
		public GridColumns Columns{ get { return columns; } }

		/// <summary>
		/// Get the grid the structure is representing
		/// </summary>
		[Browsable(false)]
		public Grid GridControl{ get { return gridControl; } }
		
		internal Grid gridControl;
		private int expandedNodes;
		private int topNodeInList;
		private ArrayList nodeYTops;
		private readonly ArrayList selectedCells;
		private readonly GridColumns columns;
		private bool visibleNodesOutOfDate = true;
		private readonly GridNodes rootList;
		private ArrayList visibleNodes;
		private ArrayList drawnNodes;
		private bool rowSelect;
		private Cell focusedCell = null;
		private Cell originCell = null;

		/// <summary>
		/// Create a grid structure before attaching the grid structure to a grid.
		/// Grid structure is where all properties of a grid resides.
		/// </summary>
		public GridStructure(Grid gridControl) 
		{
			rootList = new GridNodes(this, null);
			columns = new GridColumns(this);
			selectedCells = new ArrayList();
			this.gridControl = gridControl;
		}


		/// <summary>
		/// NOT FOR USERS
		/// </summary>
		internal void VisibleNodesOutOfDate()
		{
			visibleNodesOutOfDate = true;
		}

		/// <summary>
		/// returns the visble nodes
		/// NOT FOR USERS
		/// </summary>
		private ArrayList EnsuredVisibleNodes()
		{
			if (visibleNodesOutOfDate) UpdateVisibleNodes();
			return visibleNodes;
		}

		private void UpdateVisibleNodes()
		{
			if (visibleNodes == null) visibleNodes = new ArrayList();
			visibleNodes.Clear();

			if (RootNodes.Count > 0)
			{
				for (GridNode n = RootNodes[0]; n != null; n = ForwardTree(n))
					visibleNodes.Add(n);
			}

			visibleNodesOutOfDate = false;
		}

		/// <summary>
		/// Returns the nodes that are displayed as an ArrayList
		/// </summary>
		public ArrayList VisibleNodes
		{ get { return EnsuredVisibleNodes(); } }

		/// <summary>
		/// NOT FOR USERS
		/// </summary>
		public ArrayList DrawnNodes
		{ get { return drawnNodes; } }

		/// <summary>
		/// Should the grid be in row select state. Communicates this option to the grid
		/// </summary>
		public bool RowSelect	
		{
			get {return rowSelect;}
			set {rowSelect = value;}
		}

		/// <summary>
		/// Expands all nodes in the grid.
		/// </summary>
		/// <param name="recurse">if recursive all subnodes in the grid get the same treatment of expanding all including						all subsubnodes and so forth</param>
		public void ExpandAll(bool recurse)
		{
			for (int i = 0; i < RootNodes.Count; i++)
				RootNodes[i].Expand(true, recurse);
		}

		/// <summary>
		/// Collapses all nodes in the grid.
		/// </summary>
		/// <param name="recurse">if recursive all subnodes in the grid get the same treatment 					of collapsing all including all subsubnodes and so forth</param>
		public void CollapseAll(bool recurse)
		{
			for (int i = 0; i < RootNodes.Count; i++)
				RootNodes[i].Expand(false, recurse);
		}
    }
}
