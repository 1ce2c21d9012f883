/*
 * Represents one row of the tree grid. A GridNode holds one Cell per column in column order, a
 * GridNodes list of children, and links to its parent and its structure. InitForGrid creates cells
 * for the current columns, AddColumn inserts cells for new columns, and MoveCell reorders them
 * when GridColumns moves a column. Drawing records the row's vertical bounds and the grid's draw
 * generation, which Visible compares against. Height and drawing loops visit only the columns from
 * LeftMost to LastVisible.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace MelriLia.GTP
{
	[Serializable,TypeConverter(typeof(GridNode.Converter))]
	public class GridNode
	{
		#region -  fields  -
		private bool expanded=false;
		/// <summary>
		/// One Cell per column, indexed like the column list.
		/// </summary>
		ArrayList cellList;
		GridNodes subNodes;
		internal GridNode parentNode=null;
		GridStructure gridNodes;
		/// <summary>
		/// Depth in the tree; 0 for root nodes.
		/// </summary>
		int subLevel;

		/// <summary>
		/// Vertical span from the last Draw: the top, and the top plus the row height.
		/// </summary>
		int upperBound;
		int lowerBound;
		/// <summary>
		/// Copy of the grid's DrawGeneration taken at the last Draw.
		/// </summary>
		int drawGeneration;

		object userReference;
		//Used for storage of a the node for the current drag-n-drop
		object integrationPayload;

		public object UserReference
		{
			get{return(userReference);}
			set{userReference=value;}
		}

		internal Object IntegrationPayload
		{
			get{return(integrationPayload);}
			set{integrationPayload=value;}
		}
		#endregion

		#region -  properties  -

		[BrowsableAttribute(false)]
		public Grid GridControl
		{
			get{if(gridNodes!=null)return(gridNodes.gridControl);else return(null);}
		}
		[BrowsableAttribute(false)]
		public GridStructure GridStructure{get{return(gridNodes);}}
		[BrowsableAttribute(false)]
		public GridStructure Nodes{get{return(gridNodes);}}

		public bool HasSubNodes
		{
			get
            { 
				if (SubNodes!=null) 
					return(!(SubNodes.Count==0));
				else
					return(false);
            }				 
		}
		[BrowsableAttribute(false)]		public Int32 Index
		{
			//Get the actual index in the owning collection
			get { return(OwningCollection.IndexOf(this)); }
		}

		public bool Expanded
		{
			get {return expanded;}
			set 
			{
				if (expanded!=value)
				{
					// Marks the structure's visible-node list stale and repaints; needs a grid
					// control.
					this.GridStructure.VisibleNodesOutOfDate();
					expanded = value;
					GridControl.Invalidate();
				} 
			}
		}
		/// <summary>
		/// Expands this node and all it's children
		/// </summary>
		/// <param name="newExpanded">true to expand subnodes, false to contract them</param>
		/// <param name="recurse">true to expand subnodes recursively, false to expand just the immediate node</param>
		public void Expand(bool newExpanded,bool recurse)
		{
			// Applies to this node first, then to every descendant when recurse is true.
			Expanded=newExpanded;
			if (recurse)
				for (int cti=0;cti<SubNodes.Count;cti++)
					SubNodes[cti].Expand(newExpanded,recurse);
		}

		public System.ComponentModel.IListSource SubNodes_DataSource
		{
			get{if(SubNodes==null)return(null);else	return SubNodes.NodeDataConnect.DataSource;}
			// Re-binds the children with the current member; setting the member likewise re-binds
			// with the current source.
			set{if(SubNodes!=null)SubNodes.NodeDataConnect.UpdateDataSource(value,SubNodes_DataMember,SubNodes);}
		}
		public string SubNodes_DataMember
		{
			get{if(SubNodes==null)return("");else	return SubNodes.NodeDataConnect.DataMember;}
			set{if(SubNodes!=null)SubNodes.NodeDataConnect.UpdateDataSource(SubNodes_DataSource,value,SubNodes);}
		}

		[BrowsableAttribute(false)]		public int SubLevel{get{return subLevel;}}
		[BrowsableAttribute(false)]
		public GridNode ParentNode
		{
			get
			{
				return parentNode;
			}
			set
			{
				parentNode=value;
			}
		}
		internal Boolean Visible
		{
			get
			{
				// True only if this node was drawn in the grid's current draw generation.
				if(drawGeneration==GridControl.DrawGeneration)
					return(true);
				else
					return(false);
			}
		}
		internal Int32 LowerBound{get{return lowerBound;}}
		internal Int32 UpperBound{get{return upperBound;}}
		public bool RowSelected
		{
			get
			{
				// Reads only column 0's cell; the setter writes every cell and does nothing
				// without a structure.
				return(GetCell(0).InternalSelected);
			}
			set
			{
				if(Nodes!=null)
					for(Int32 cti=0;cti<Nodes.Columns.Count;cti++)
						GetCell(cti).InternalSelected=value;
			}
		}
		#endregion

#region - Selections -
		/// <summary>
		/// Clears every cell, then recurses into all children whether expanded or not.
		/// </summary>
		internal void Deselect()
		{
			//Deselect the cells in this node
			int lNoCols=Nodes.Columns.Count;
			int lCti;
			for(lCti=0;lCti<lNoCols;lCti++)
				((Cell)cellList[lCti]).Selected=false;
			//Deselect all the children of this node
			int lNoChildren=subNodes.Count;
			for(int cti=0;cti<lNoChildren;cti++)
				subNodes[cti].Deselect();
		}
		#endregion
		//- SubLevel determination -
		internal int FindSubLevel()
		{
			// Counts ancestors by following parent links; a grandchild of a root node gives 2.
			if (ParentNode==null)
				return(0);
			else
				return(ParentNode.FindSubLevel()+1);
		}

		internal void UpdateSubLevel()
		{
			// Updates this node only; UpdateSubLevelsRecurse refreshes a whole subtree.
			subLevel=FindSubLevel();
		}
		#region - Generating -



		#region - Cell(s) -

		public Cell GetCell(int columnIndex)
		{
			return((Cell)cellList[columnIndex]);
		}
		#endregion

		#region - SubNodes -
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),EditorAttribute("CollectionEditor","UITypeEditor")]
		public GridNodes SubNodes{get	{return(subNodes);}		}
		#endregion
		/// <summary>
		/// The parent's children, or the structure's root list for a top-level node; Index and
		/// MoveNode rely on it.
		/// </summary>
		[BrowsableAttribute(false)]		public GridNodes OwningCollection{get{if(ParentNode!=null)return(ParentNode.SubNodes);else return(gridNodes.RootNodes);}}
		#endregion
		internal void AddColumn(GridColumn column)
		{
			// Appends a cell for the column here and, recursively, in every descendant.
			Cell lCell=new Cell(column,this);
			cellList.Add(lCell);
			//Add any subnodes that are already present
			int lNoOfCols=subNodes.Count;
			for(int lCti=0;lCti<lNoOfCols;lCti++)
				subNodes[lCti].AddColumn(column);
		}

		internal void AddColumn(int index, GridColumn column)
		{
			Cell lCell=new Cell(column, this);
			// Inserts at the column's index so that cell order matches column order in the whole
			// subtree.
			cellList.Insert(index,lCell);
			//Add any subnodes that are already present
			int lNoOfCols=subNodes.Count;
			for(int lCti=0;lCti<lNoOfCols;lCti++)
				subNodes[lCti].AddColumn(index, column);
		}

		/// <summary>
		/// True if node is any descendant, not only a direct child.
		/// </summary>
		internal bool ParentOf(GridNode node)
		{
			int lNoOfCols = subNodes.Count;
			for (int cti = 0; cti < lNoOfCols; cti++)
			{
				if (node == subNodes[cti])
					return(true);
				if(subNodes[cti].ParentOf(node))
					return(true);
			}
			return(false);
		}

		internal void UpdateSubLevelsRecurse()
		{
			// Uses the parent's stored level, so the subtree is fixed top-down.
			if (parentNode != null)
				subLevel = parentNode.SubLevel + 1;
			else
				subLevel = 0;
			int lCti, lNoOfCols=subNodes.Count;
			for(lCti=0;lCti<lNoOfCols;lCti++)
				subNodes[lCti].UpdateSubLevelsRecurse();
		}

		#region - Heights/Widths -

		//How many direct and indirect children are expanded?
		internal Int32 NoOfExpandedNodes()
		{
			// A collapsed node counts 0; an expanded one counts its children plus their counts,
			// e.g. 2 children with one expanded over 3 gives 5.
			Int32 lCount=0;
			if(expanded)
			{
				Int32 lNoSubNodes=subNodes.Count;
				lCount=lNoSubNodes;
				for(Int32 cti=0;cti<lNoSubNodes;cti++)
					lCount+=subNodes[cti].NoOfExpandedNodes();
			}
			return(lCount);
		}
		//Return the height of the node -> The height of it's tallest cell
		internal Int32 GetTotalHeight(Graphics g)
		{
			// Tallest cell between LeftMost and LastVisible; 0 when LastVisible is -1.
			Int32 lMax=0;
			//Return the height of the node, considering text width and margins
			for(Int32 cti=Nodes.Columns.LeftMost;cti<=Nodes.Columns.LastVisible;cti++)
				lMax=Math.Max(((Cell)cellList[cti]).GetTotalHeight(g),lMax);
			return(lMax);
		}
		internal Int32 GetHeight(Graphics g)
		{
			if (Nodes == null)
				return (0);
			else
			{
				//Return the height of the node, considering text width and margins
				Int32 lMax = 0;
				for (Int32 cti = Nodes.Columns.LeftMost; cti <= Nodes.Columns.LastVisible; cti++)
					lMax = Math.Max(((Cell)cellList[cti]).GetHeight(g), lMax);
				return (lMax);
			}
		}
		#endregion

		#region - Drawing -
		internal void Draw(Graphics g,Rectangle drawRect,Int32 maxHeight)
		{
			if (Nodes == null)
				return;
			// Bounds and generation are recorded before the cells draw, so Visible and the bounds
			// describe this paint.
			lowerBound = drawRect.Top;
			upperBound = lowerBound + maxHeight;
			drawGeneration = GridControl.DrawGeneration;
			for(Int32 cti=Nodes.Columns.LeftMost;cti<=Nodes.Columns.LastVisible;cti++)
				((Cell)cellList[cti]).Draw(g,drawRect,maxHeight);
		}
		#endregion

		#region - Methods -
		internal bool MoveCell(int oldIndex, int newIndex)
		{
			// Both indexes must be below the cell count; otherwise nothing moves and false is
			// returned.
			if (oldIndex < cellList.Count && newIndex < cellList.Count)
			{
				object lTempCell = cellList[oldIndex];
				cellList.RemoveAt(oldIndex);
				cellList.Insert(newIndex, lTempCell);
				return (true);
			}
			else
				return (false);
		}
		#endregion

		#region - Constructors -

		internal GridNode(GridStructure aGridNodes)
		{
			InitForGrid(aGridNodes);
		}

		internal bool ColumnExists(GridColumn columnRef, out int index)
		{
			int noCells = cellList.Count;
			for (int cti = 0; cti < noCells; cti++)
			{
				// Matches by reference; on a miss index is 0, so only the return value tells a
				// hit.
				if (columnRef == ((Cell)(cellList[cti])).Column)
				{
					index = cti;
					return (true);
				}
			}
			index = 0;
			return (false);
		}

		//This default contructor required for binary serialisation
		public GridNode(){}
		internal void InitForGrid(GridStructure aGridNodes)
		{
			// Replaces any cells and children with fresh ones; GridNodes also calls it for nodes
			// built with the parameterless constructor.
			cellList=new ArrayList();
			subNodes=new GridNodes(aGridNodes, this);
			gridNodes=aGridNodes;
			int lNoCols=Nodes.Columns.Count;
			for(int cti=0;cti<lNoCols;cti++)
			{
				Cell lNewCell=new Cell(Nodes.Columns.GetColumn(cti),this);
				cellList.Add(lNewCell);
			}
		}

		public void MoveNode(GridNode aNewParent, Int32 aNewPos)
		{
			GridNodes lOwningList=OwningCollection;
			GridNodes lTargetList=lOwningList; //only if its being moved out of the parent
			// The target is the same list when the parent is unchanged, the new parent's children,
			// or the roots when aNewParent is null.
			if (aNewParent != parentNode)
				if (aNewParent != null)
					lTargetList = aNewParent.SubNodes;
				else
					lTargetList = GridControl.GridStructure.RootNodes;

			lOwningList.Remove(lOwningList.IndexOf(this));
			// The position is clamped after removal, e.g. 9 into a list of 4 gives 4.
			lTargetList.Insert(Math.Max(0, Math.Min(aNewPos, lTargetList.Count)), this);

			lOwningList.NodeOutOfDate(null);
			// The old list refreshes with null; the new one sets this node's parent link and
			// level.
			lTargetList.NodeOutOfDate(this);
		}
		
		
		/// <summary>
		/// Tells the shared collection converter that its items are GridNode objects.
		/// </summary>
		internal class Converter:CollectionContentConverter	{		public Converter ()	{}

			public override Type ContentType()
			{
				return (typeof (GridNode));
			}
		}
		#endregion

	}
}
