using System;
using System.Collections;

namespace MelriLia.GTP
{

	/// <summary>
	/// A list of sibling nodes, owned by a node or by the structure when it is the root list. It
	/// keeps TopNode and the focused cell valid as nodes are added, moved or removed.
	/// </summary>
	public class GridNodes:System.Collections.CollectionBase
	{
		internal GridStructure gridStructure;
		internal GridNode  owningNode;
		NodeDataConnect nodeDataConnect;

		public GridNodes(GridStructure aGridStructure, GridNode aowningNode)
		{
			gridStructure=aGridStructure;
			owningNode=aowningNode;
			nodeDataConnect=new NodeDataConnect(aGridStructure, this);
		}

		public NodeDataConnect NodeDataConnect{get{return(nodeDataConnect);}}

		public GridNode this[int Index]
		{
			get
			{
				return((GridNode)base.List[Index]);
			}
		}

		public bool IsRootList{get{return(owningNode==null);}}

		internal void UpdateTopNode()
		{
			if (gridStructure.TopNode == null && Count > 0)
				gridStructure.TopNode = this[0];
		}

		//Bring the collection up to date after adding or inserting a node
		internal void NodeOutOfDate(GridNode	aGridNode)
		{
			if (aGridNode!=null)
			{
				aGridNode.parentNode=owningNode;
				aGridNode.UpdateSubLevel();
			}

			if (IsRootList)
				UpdateTopNode();

			if (owningNode!=null)
			{
				// Adding a child expands its owner so that the new node can be seen; a removal does not.
				if (aGridNode!=null)
					owningNode.Expanded = true;
				gridStructure.ExpandedNodesUpToDate = false;
				gridStructure.TopNodeInListUpToDate = false;
			}

			//Update topnode when change in expanded state of owner nodes
			gridStructure.CalcTopNodeInList();
			
			gridStructure.gridControl.Invalidate();
		}

		public void Move(int OldIndex, int NewIndex)
		{
			object temp = base.List[OldIndex];
			base.List.RemoveAt(OldIndex);
			// Inserting at Count would also work; after the removal, Count is the end position.
			if (NewIndex == Count)
				base.List.Add(temp);
			else
				base.List.Insert(NewIndex, temp);

			NodeOutOfDate(temp as GridNode);
		}

		protected override void OnInsert(int index, object value)
		{
			base.OnInsert( index,  value);
		}

		public void Add(GridNode	aGridNode)
		{
			base.List.Add(aGridNode); 
			UpdateTopNode();
		}
		
		public void Insert(int index, GridNode aGridNode)
		{
			//If the insert occurs in such a way that the top node should be the inserted node,
			//update the top node and ignore when in a different position
			if (index < Count && gridStructure.TopNode == this[index])
				gridStructure.TopNode = aGridNode;
			base.List.Insert (index,aGridNode);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (value is GridNode)
			{
				// Nodes made with the parameterless constructor are tied to this grid on
				// insertion.
				if ((value as GridNode).Nodes == null)
					(value as GridNode).InitForGrid(gridStructure);
				NodeOutOfDate(value as GridNode);
			}
			gridStructure.GridControl.NodeInserted(this,index, value as GridNode);
			gridStructure.VisibleNodesOutOfDate();
			base.OnInsertComplete (index, value);
		}

		protected override void OnClear()
		{
			if(Count>0)

				gridStructure.TopNode=this[0];
			// Removing one node at a time from the end runs OnRemove for each, so the top node and
			// the focus stay valid.
			while (Count>0)
                Remove(Count-1);
			base.OnClear ();
		}
		public Int32 IndexOf(object value)
		{
			return(base.List.IndexOf(value)	);
		}

		//When deleting a node, need to ensure top node reference is updated correctly
		internal void CheckRelation(int aComparedToIndex, GridNode aInQuestion, out GridNode aBestOption)
		{
			aBestOption=aInQuestion;
			if (this[aComparedToIndex].ParentOf(aInQuestion) ||
				this[aComparedToIndex] == gridStructure.TopNode)
				if (aComparedToIndex != 0)
					aBestOption = this[aComparedToIndex-1];
				else if (aComparedToIndex+1 < Count)
					aBestOption = this[aComparedToIndex+1];
				else
					aBestOption = null;				
		}
        protected override void OnRemove(int index, object value)
        {
			gridStructure.GridControl.NodeRemove(this,index, this[index]);

			//Update top node
			GridNode lUpdatedTopNode;
			CheckRelation(index, gridStructure.TopNode,out lUpdatedTopNode);
			// The node being removed cannot remain the top node.
			if (value == lUpdatedTopNode)
				lUpdatedTopNode = null;
			gridStructure.TopNode = lUpdatedTopNode;

			//Update focus
			if (gridStructure.FocusedCell != null)
			{
				CheckRelation(index, gridStructure.FocusedCell.Node, out lUpdatedTopNode);
				// Focus is cleared whenever it sits inside the removed subtree.
				if (gridStructure.FocusedCell.Node != lUpdatedTopNode)
					gridStructure.SetFocusedCell(null);
			}

			gridStructure.VisibleNodesOutOfDate();
			base.OnRemove (index, value);
        }


        public void Remove(int index)        {			if (index > Count - 1 || index < 0)				System.Windows.Forms.MessageBox.Show("Index not valid!");			else			{				base.List.RemoveAt(index);				NodeOutOfDate(null);			}        }

		public GridNode AddNode()
		{
			GridNode lNodeToAdd=new GridNode(gridStructure);
			Add(lNodeToAdd);
			return(lNodeToAdd);
		}

	}
}
