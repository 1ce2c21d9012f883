/*
 * Keeps the header columns of a tree grid and their horizontal layout in step. Each GridColumn
 * stores its width, visibility, title, cell type and layout name, and owns a header Cell that is
 * rebuilt whenever its type changes. It reaches the grid through the GridStructure set as its
 * Nodes. GridColumns holds the ordered columns and a shared horizontal scroll offset, XOffset.
 * After any width, visibility, order or offset change it recomputes every column's left edge and
 * the total width, then repaints. Its Height pass records LastVisible, which Draw and the node
 * drawing loops use as the right end of the columns they visit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MelriLia.GTP
{
	/// <summary>
	/// A single column; the Type, Width, Hide and Title setters push changes into the header cell
	/// or the owning GridColumns, while flags such as AllowMove, ReadOnly and Tree are only stored
	/// here.
	/// </summary>
	[Serializable,TypeConverter(typeof(GridColumn.Converter))]
	public class GridColumn
	{
		/// <summary>
		/// Tells the shared collection converter that its items are GridColumn objects.
		/// </summary>
		internal class Converter:CollectionContentConverter	{public Converter ()	{}

			public override Type ContentType()
			{
				return (typeof (GridColumn));
			}
		}

		/// <summary>
		/// Supplies LayoutName with a drop-down of the parent grid's layout names; because both
		/// overrides return true, only listed names can be chosen.
		/// </summary>
		internal class CellLayoutConverter:StringConverter
		{
			// Return a list of the layouts in the parent grid control
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return true;
			}

			/// <summary>
			/// A column not yet attached to a grid, or a grid with no layouts, yields an empty
			/// list, so the editor offers no choices.
			/// </summary>
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				Grid lParentGrid = (context.Instance as GridColumn).GridControl;
				if (lParentGrid != null && lParentGrid.CellLayouts != null)
				{
					String[] lLayoutNames = new String[lParentGrid.CellLayouts.Count];
					for (int cti = 0; cti < lParentGrid.CellLayouts.Count; cti++)
						lLayoutNames[cti] = lParentGrid.CellLayouts[cti].Name; 
					return new StandardValuesCollection(lLayoutNames);
				}
				else
				{
					String[] lNoNames = new String[0];
					return new StandardValuesCollection(lNoNames);
				}
			}
		}

		/// <summary>
		/// Lower bound enforced by the Width setter: a request of 4 stores 10.
		/// </summary>
		const int MinWidth = 10;

		CellType type;
		private int width = 150;
		private int leftEdge=0;
		private string title="New Column";
		private bool hidden=false;
		private bool tree = false;
		private bool readOnly = false;
		private bool allowMove=true;
		private bool allowResize = true;
		private bool columnDerivedFromDS = false;
		//Data Sources
		[BrowsableAttribute(false)]		int dataSourceColumnIndex;
		Type dataSourceColumnType;
		string dataSourceColumn;

		/// <summary>
		/// Set by the constructor or when GridColumns inserts the column; while null, GridControl
		/// and Columns return null and SetHide and UpdateColumns skip their refresh.
		/// </summary>
		private GridStructure gridNodes=null;
		private Cell columnCell=null;		//This = the cell at the head of the column
		/// <summary>
		/// layout is a cache that EnsureLayout resolves from layoutname; the name is what the
		/// property editor changes.
		/// </summary>
		CellLayout layout=null;
		private string layoutname;


		[BrowsableAttribute(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Grid GridControl {
			get {
				if (gridNodes!=null)
					return gridNodes.GridControl;
				else
					return null;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),BrowsableAttribute(false)]		public GridStructure Nodes
		{
			get {return(gridNodes);}
			set {gridNodes=value;}
		}

		public CellType Type
        {
				get
            { 
					return (type);
            }
				set
            {
					// A new header cell is built after the type changes, so a ColumnCell fetched
					// earlier is no longer the one drawn.
					type=value;	
					UpdateColumnEntity();
            }
        }

		public bool AllowMove
		{
			get
			{
				return(allowMove);
			}

			set
			{
				allowMove=value;
			}
		}
		public bool AllowResize
		{
			get
			{
				return(allowResize);
			}

			set
			{
				allowResize=value;
			}
		}

		[BrowsableAttribute(false)]		
		public int Index
        { 
			// Position in the owning list, or -1 if the column is not in it; needs Nodes to be
			// set.
			get { return(gridNodes.Columns.IndexOf(this)); }
        }

		internal int DataSourceColumnIndex
		{
			get
            { 
					return(dataSourceColumnIndex);
            }
			set
            { 
					dataSourceColumnIndex=value;	
            }
		}
		public bool ColumnDerivedFromDS
		{
			set
			{
				columnDerivedFromDS=value;
			}
			get
			{
				return(columnDerivedFromDS);
			}
		}

		public Type DataSourceColumnType
		{
			get
            { 
					return(dataSourceColumnType);
            }
			set
            { 
					dataSourceColumnType=value;	
            }
		}

		public string DataSourceColumn
		{
			get
            { 
					return(dataSourceColumn);
            }
			set
            { 
					dataSourceColumn=value;	
            }
		}
		public int Width
        {
            get 
            { 
                 return(width);
            }
            set         
            { 
                 // Values below MinWidth are raised to it, then the whole column set recomputes
                 // its edges and total width.
                 if(value<MinWidth)
                     width=MinWidth;
				 else
					 width=value;
				 UpdateColumns();
            }
        }
		internal int LeftEdge
		{
			get
			{
				return(leftEdge);
			}
			set
			{
				leftEdge=value;
				// Besides storing the edge, a visible column records itself as LeftMost when it
				// starts exactly at 0 or straddles 0; e.g. edge -40 with width 150 spans -40..110,
				// so it becomes LeftMost.
				if ( !Hide)
					if (leftEdge == 0 || (leftEdge < 0 && leftEdge + Width > 0))
						Nodes.Columns.LeftMostUpdate(Index); 
			}
		}

		internal int RightEdge
		{ get { return (leftEdge + width); } }


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),BrowsableAttribute(false)]
		public Cell ColumnCell{get{return(columnCell);}}

		public string Title
		{
			get
			{
				return(title);
			}
			set
			{
				title=value;
				// Copies the title into the header cell's content so the drawn header changes as
				// well.
				if (columnCell != null)
					columnCell.Content.Value=title;
			}
		}

		public bool Hide
		{
			get{return(hidden);}
			set{SetHide(value);}
		}

		public bool Tree
		{
			get
            { 
				 return(tree);
            }
			set
            {
				 tree=value;
            }
		}

		private bool sortEnable = false;
		/// <summary>
		/// Whether the rows may be sorted by this column (the web control then offers a sort link on
		/// its header).
		/// </summary>
		public bool SortEnable
		{
			get{return sortEnable;}
			set{sortEnable=value;}
		}

		public bool ReadOnly
		{
			get
            { 
				 return(readOnly);
            }
			set
            {
				 readOnly=value;
            }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),BrowsableAttribute(false)]		public CellLayout Layout
		{
			get
			{
				// Re-resolves from LayoutName first, so once the column has a grid, a layout given
				// through the setter is replaced on the next read if its Name differs from
				// LayoutName.
				EnsureLayout();
				return(layout);
			}
			set
			{
				layout=value;
			}
		}

		internal void EnsureLayout()
		{
			//Make sure the right layout is in place based on the input string name
			if (GridControl != null)
				if (layout==null || layoutname!=layout.Name)
					layout=GridControl.CellLayouts.GetFromName(layoutname);
		}

		[TypeConverter(typeof(CellLayoutConverter))]
		public string LayoutName
		{
			get
			{
				return(layoutname);
			}
			set
			{
				// Only stores the name; the Layout object is looked up later by EnsureLayout.
				layoutname=value;
			}
		}

		public GridColumns Columns{get{if(gridNodes != null)return(gridNodes.Columns);else return(null);}}

	internal void SetHide(bool value)
	{
		// A column not yet attached to a structure only records the flag.
		hidden=value;
		if(gridNodes != null)
			UpdateColumns();
	}

	internal void UpdateColumns()
	{
		if (Columns != null)
			Columns.UpdateColumns();
	}

		/// <summary>
		/// Header height is the measured title height plus 10%, but never below the layout's
		/// MinHeight; e.g. a 20-pixel title with MinHeight 18 gives 22. It returns 0 when the
		/// column is hidden, has no grid, or has no part inside 0..drawArea.Width, meaning neither
		/// edge is inside and it does not span the whole area.
		/// </summary>
		internal int GetHeight(Graphics g, Rectangle drawArea)
	{
		EnsureLayout();
		if( !hidden && GridControl!=null)
		{
			Int32 lDrawLeft=drawArea.Width;
			SizeF lStringSize=new SizeF();
			lStringSize=g.MeasureString(title,layout.Font);
			Int32 lHeight=Math.Max((Int32)(lStringSize.Height*1.1),layout.MinHeight);

			if ((leftEdge>=0 && leftEdge<lDrawLeft )  ||
				((leftEdge+width)>=0 && (leftEdge+width)<lDrawLeft )
				|| (leftEdge<0 && (leftEdge+width) >lDrawLeft ))
				return lHeight;
			else 
				return 0;

		}
		else
			return 0;
	}

		/// <summary>
		/// Resize hot zone: true when xPos is less than 3 pixels from the right edge; hidden
		/// columns never match.
		/// </summary>
		internal bool CloseToRightEdge(int xPos)		{			if(!hidden)			{				if(Math.Abs(xPos -(leftEdge+width))<3)					return(true);				else					return(false);			}			else				return(false);		}
	internal void Draw(Graphics g, Rectangle gridArea, int height)
	{
		EnsureLayout();
		// The MISSING text is drawn only when the column has no header cell.
		if (columnCell != null)
			columnCell.Draw(g, gridArea, height);
		else
			g.DrawString("MISSING", Layout.Font, SystemBrushes.WindowText, gridArea.Left, gridArea.Top);
	}

		internal void	UpdateColumnEntity()
		{
			// The header cell is created with no GridNode, unlike node cells, which GridNode
			// creates with itself as owner.
			columnCell=new Cell(this,null);
		}							

		/// <summary>
		/// Used by AddNew and InsertNew; unlike the parameterless constructor, it leaves LayoutName
		/// unset.
		/// </summary>
		public GridColumn(CellType type, GridStructure aGridNodes)
		{
			gridNodes=aGridNodes;
			this.type=type;
			UpdateColumnEntity();
		}
		/// <summary>
		/// Starts as a SingleText column on the "Default" layout, with no structure until
		/// GridColumns inserts it.
		/// </summary>
		public GridColumn()
		{
			type=CellType.SingleText;
			LayoutName="Default";
			UpdateColumnEntity();
		}
	}


	/// <summary>
	/// Ordered column list for one GridStructure; it owns the horizontal scroll offset, the total
	/// width, the LeftMost and LastVisible indexes, and the header rectangle from the last Draw.
	/// </summary>
	public class GridColumns:System.Collections.CollectionBase
	{

		/// <summary>
		/// Header origin and height captured by Draw; ColumnIndexFromXY and ResizePosition hit-test
		/// against them, so they describe the last paint.
		/// </summary>
		Int32 topOffset;
		Int32 leftOffset;
		Int32 width;
		Int32 height;

		/// <summary>
		/// leftMost is set by GridColumn.LeftEdge and is the start index of the height and drawing
		/// loops; lastVisible is set by Height and is -1 when no header is visible.
		/// </summary>
		Int32 leftMost;
		Int32 lastVisible;
		GridStructure gridNodes;
		int columnsOnScreen;

		public Int32 ColumnsOnScreen{get{return(columnsOnScreen);}}
		int xOffset;

		[BrowsableAttribute(false)]		public Grid GridControl
		{
			get{return(Nodes.GridControl);}
		}
		[BrowsableAttribute(false)]
		public GridStructure Nodes{get{return(gridNodes);}}
		internal int Width{get {return(width);}}
		internal void LeftMostUpdate(int ColIndex) { leftMost=ColIndex; }
		internal int LeftMost
		{
			get{return(leftMost);}
			// Assigning scrolls rather than stores: SetLeftColIndex shifts XOffset so the chosen
			// column starts at 0.
			set{SetLeftColIndex(value);}
		}


		public void Move(int oldIndex, int newIndex)
		{
			// Removing and reinserting through List triggers OnInsertComplete, which finds the
			// column still among the top node's cells at its old position and moves the matching
			// cell in every node, so cell order follows column order.
			object target=base.List[oldIndex];
			base.List.RemoveAt(oldIndex);
			base.List.Insert(newIndex,target);
			GridChanged();
		}

		/// <summary>
		/// How far the first column is scrolled past the left of the area, as a positive number;
		/// needs at least one column.
		/// </summary>
		internal int LeftWidth{get{return(Math.Abs(((GridColumn)base.List[0]).LeftEdge));}}
		internal int LastVisible{get{return(lastVisible);}}
		internal GridColumn GetColumn(int index){return((GridColumn)base.List[index]);}
		internal int IndexOf(GridColumn column){return(base.List.IndexOf (column));}
#region - Add columns -

		public GridColumn AddNew(CellType type)
		{
			// The column is created already pointing at this structure; the Add call runs
			// OnInsertComplete, which inserts its cells into the nodes.
			GridColumn lNew=new GridColumn(type, Nodes);
			Add(lNew);
			SumWidth();
			return(lNew);
		}


		public GridColumn InsertNew(Int32 index,CellType type)
		{
			GridColumn lColumn=new GridColumn(type,Nodes);
			// Inserting through List also runs OnInsertComplete, which places the new column's
			// cells at the same index.
			base.List.Insert(index,lColumn);
			SumWidth();
			return(lColumn);
		}
#endregion

#region -    Column widths, editing -

		public void Hide(Int32 index)
		{
			((GridColumn)base.List[index]).Hide=true;
			UpdateColumns();
		}
		public void Unhide(Int32 index)
		{
			((GridColumn)base.List[index]).Hide=false;
			UpdateColumns();
		}


		public void ChangeWidthBy(Int32 index, Int32 deltaWidth)
		{
			((GridColumn)base.List[index]).Width+=deltaWidth;
			UpdateColumns();
		}

		public void SetWidth(Int32 index, Int32 width)
		{
			((GridColumn)base.List[index]).Width=width;
			UpdateColumns();
		}

		/// <summary>
		/// The first visible column starts at -XOffset, and each later column starts where the
		/// previous one ends plus a 1-pixel gap; a hidden predecessor adds nothing. Hidden leading
		/// columns get edge 0. E.g. XOffset 30 with widths 100 and 50 gives edges -30 and 71. With
		/// zero or one column, nothing is recomputed.
		/// </summary>
		internal void LeftEdgeUpdate()
		{
			if (base.List.Count > 1)
			{
				int FirstVisableColIndex = 0;
				for (; FirstVisableColIndex < base.Count && this[FirstVisableColIndex].Hide; FirstVisableColIndex++) ;

				if(FirstVisableColIndex<base.Count)
				{
					this[FirstVisableColIndex].LeftEdge=-XOffset;
					for(int cti=FirstVisableColIndex+1;cti<base.Count;cti++)
						this[cti].LeftEdge=this[cti-1].LeftEdge+(this[cti-1].Hide?0:(this[cti-1].Width+1));
				}

				for (int cti = FirstVisableColIndex - 1; cti >= 0; cti--)
					this[cti].LeftEdge = 0;

				GridChanged();
			}
		}

		public void SetLeftCol(GridColumn aCol)
		{
			SetLeftColIndex(base.List.IndexOf(aCol));
		}

		/// <summary>
		/// Adds the column's current left edge to the offset, which brings that column to x=0; e.g.
		/// edge 120 with XOffset 30 gives 150. Out-of-range indexes do nothing.
		/// </summary>
		void SetLeftColIndex(Int32 value)
		{
			if (value >= 0 && value < base.List.Count)
			{
				XOffset += this[value].LeftEdge;
				SumWidth();
				GridChanged();
			}
		}

		/// <summary>
		/// Scrolls one pixel per call and returns false once the offset has reached the total
		/// width.
		/// </summary>
		internal bool SlideLeft()
		{
			if(XOffset < Width)
			{
				XOffset += 1;
				return(true);
			}
			else
				return(false);
		}
		internal bool SlideRight()
		{
			if(XOffset >0)
			{
				XOffset -= 1;
				return(true);
			}
			else
				return(false);
		}
#endregion

#region		- Heights, Drawing -

		/// <summary>
		/// Walks from LeftMost to the end, keeps the tallest header and records the last column
		/// with non-zero height. Without a header row, LastVisible is still updated but 0 is
		/// returned.
		/// </summary>
		internal Int32 Height(Graphics g, Rectangle drawArea)
		{
			Int32 lHighest=0;
			lastVisible=-1;
			Int32 lColumnHeight;
			for(Int32 cti=leftMost;cti<base.List.Count;cti++)
			{
				lColumnHeight=this[cti].GetHeight(g, drawArea);
				lHighest=Math.Max(lHighest,lColumnHeight);
				if(lColumnHeight!=0)
					lastVisible=cti;
			}
			if (!Nodes.HasHeader)
				lHighest = 0;
			return(lHighest);
		}

		internal Int32 Draw(Graphics g, Rectangle drawArea, int StartColumn)
		{
			topOffset=drawArea.Top;
			leftOffset=drawArea.Left;
			Int32 lHeight=Height(g, drawArea);
			columnsOnScreen = 0;
			// The loop stops at LastVisible, and a column is counted as on screen only if its
			// right edge falls before drawArea.Right; the count is at least 1.
			for (Int32 cti = StartColumn; cti >= 0 && cti <= lastVisible && cti <= base.List.Count - 1; cti++)
			{
				GridColumn lCurCol = this[cti];
				if (drawArea.Left + lCurCol.LeftEdge + lCurCol.Width < drawArea.Right)
					columnsOnScreen++;
				if (Nodes.HasHeader)
					lCurCol.Draw(g, drawArea, lHeight);
			}
			columnsOnScreen = Math.Max(1, columnsOnScreen);
			// Kept for hit testing until the next Draw.
			height=lHeight;
			return(height);
		}
#endregion

#region - XYCoordinate mappings -

		public Int32 ColumnIndexFromXY(int xPos, int yPos)
		{
			Int32 lIndex=-1;

			// Only points inside the header band from the last Draw are tested; the first column
			// whose header cell rectangle contains the point wins, otherwise the result is -1.
			if(yPos-topOffset>=0 && yPos-topOffset<=height)
			{
				Int32 lNoCols=base.List.Count;
				for(Int32 cti=0;cti<lNoCols;cti++)
					if(this[cti].ColumnCell.CellRect.Contains(new Point(xPos,yPos)))
					{
						lIndex=cti;
						break;
					}
			}

			return(lIndex);
		}

		public Int32 ColumnsHeight{get{return(height);}}

		//Used to discover if a mouse pointer is hovering at a position that would 
		//resize a particular column
		internal Int32 ResizePosition(int xPos, int yPos)
		{
			Int32 lIndex=-1;

			// x is made relative to the draw area before it is compared with column edges, which
			// are stored relative to it; the first match wins.
			if(yPos-topOffset>=0 && yPos-topOffset<=height)
			{
				Int32 lNoCols=base.List.Count;
				for(Int32 cti=0;cti<lNoCols;cti++)
					if(this[cti].CloseToRightEdge(xPos-leftOffset))
					{
						lIndex=cti;
						break;
					}
			}

			return(lIndex);
		}
#endregion

		/// <summary>
		/// Returns -1 when no visible column follows columnIndex; PreviousVisible mirrors this
		/// going left.
		/// </summary>
		public Int32 NextVisible(Int32 columnIndex)
		{
			Int32 lNext;
			Int32 lNoCols=base.List.Count;
			for(lNext=columnIndex+1;lNext<lNoCols;lNext++)
				if(	!((GridColumn)base.List[lNext]).Hide  )
					return(lNext);

			return(-1);
		}

		public Int32 PreviousVisible(Int32 columnIndex)
		{
			Int32 lPrev;
			for(lPrev=columnIndex-1;lPrev>=0;lPrev--)
				if(!((GridColumn)base.List[lPrev]).Hide)
					return(lPrev);
			return(-1);	
		}

		public void  SumWidth()
		{
			// Each visible column adds its width plus a 1-pixel gap and hidden ones add nothing;
			// e.g. widths 100, 50 (hidden) and 80 give 182.
			width = 0;
			//Recalc total length - inc invisible columns as this is used in drawing
			Int32 lNoCols = base.List.Count;
			for (Int32 cti = 0; cti < lNoCols; cti++)
				width += ((GridColumn)base.List[cti]).Hide ? 0 : (((GridColumn)base.List[cti]).Width + 1);
		}

		internal int XOffset
		{
			get{return(xOffset);}
			set
			{
				// Setting the same value does nothing; any change re-lays the columns and asks the
				// grid to sync its scrollbar.
				if (xOffset!=value)
				{
					xOffset=value;
					LeftEdgeUpdate();
					Nodes.GridControl.UpdateScrollToReflectXOffset();
				}
			}
		}

		internal bool ScrollBarNeeded()
		{
			if (width>GridControl.GridArea.Width)
				return true;
			else
				return false;
		}


		public GridColumns(GridStructure aGridNodes)
		{
			gridNodes=aGridNodes;
		}

		public GridColumn this[int Index]			{				get				{					return((GridColumn)base.List[Index]);				}			}
		#region indexers
		/// <summary>
		/// Runs for every insertion through List, including Move. The top node's cells show whether
		/// the column was already present. If so, each node's cell is moved, walking from the first
		/// root node by NextNode; otherwise the column is attached and Nodes.AddColumn creates its
		/// cells. With no top node, every insert counts as new.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			//Has the cell being inserted to the collection come from the collection already??
			bool lAlreadyInList=false;
			int lOldIndex=0;
			if (gridNodes.TopNode!=null)
				if (gridNodes.TopNode.ColumnExists(value as GridColumn, out lOldIndex))
					lAlreadyInList=true;
				else
					lAlreadyInList=false;

			//Move cell
			if ( lAlreadyInList && lOldIndex!=index)
				for (GridNode lNodeToMove=gridNodes.RootNodes[0];
					lNodeToMove!=null;lNodeToMove=gridNodes.NextNode(lNodeToMove))
					lNodeToMove.MoveCell(lOldIndex,index);

			LeftEdgeUpdate();
			//Add cell
			if (! lAlreadyInList)
			{
				GridColumn lTestGridColumn=value as GridColumn;
				lTestGridColumn.Nodes=Nodes;
				Nodes.AddColumn(index, lTestGridColumn);
			}
			SumWidth();
			GridChanged();
			base.OnInsertComplete (index, value);
		}

        /// <summary>
        /// Goes through List, so OnInsertComplete runs, and the total width is summed there.
        /// </summary>
        public void Add(GridColumn aGridColumn)        {			base.List.Add(aGridColumn);        }
		public Int32 IndexOf(object value)
		{
			return(base.List.IndexOf(value));
		}

		internal void GridChanged()
		{
			// Needs Nodes and its grid control to be set.
			GridControl.Invalidate();
		}

        /// <summary>
        /// An out-of-range index shows a message box and removes nothing; otherwise the column
        /// leaves the list and the layout is refreshed.
        /// </summary>
        public void Remove(int index)        {			if(index > Count - 1 || index < 0)				System.Windows.Forms.MessageBox.Show("Index not valid!");			else			{				base.List.RemoveAt(index);				UpdateColumns();			}        }
		#endregion
		#region other public elements
		/// <summary>
		/// Full refresh after a width, visibility or order change: edges, then total width, then
		/// repaint.
		/// </summary>
		internal void UpdateColumns()
		{
			LeftEdgeUpdate();
			SumWidth();
			GridChanged();
		}
		#endregion
	}


}
