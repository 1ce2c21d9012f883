using System;
using System.Windows.Forms;
using System.Drawing;

namespace MelriLia.GTP 

{
	/// <summary>
	/// The event arguments for a GridNode collection change.
	/// </summary>
	public class NodeEventArgs : EventArgs
	{
		/// <summary>
		/// Says which kind of collection change occurred; Index and GridNode describe the node
		/// involved.
		/// </summary>
		public CollectionEventKind EventKind;
		public int Index;
		public GridNode GridNode;
	}

	/// <summary>
	/// The event arguments for a pre-edit event (from keyboard or mouse).
	/// Setting editAllowed to false blocks the edit.
	/// </summary>
	public class BeforeEditEventArgs : EventArgs
	{
		/// <summary>
		/// Defaults to true. A handler must set it to false to stop the edit.
		/// </summary>
		public bool editAllowed = true;
		public Cell Cell;

	}
	/// <summary>
	/// The event arguments for a pre-end edit event (from keyboard or mouse).
	/// </summary>
	public class BeforeEndEditEventArgs : EventArgs
	{
		/// <summary>
		/// inputAllowed, if false blocks input.
		/// </summary>
		public bool inputAllowed = true;
		
		public Cell Cell;
	}

	/// <summary>
	/// The event arguments for custom cell drawing and editing.
	/// Use DrawRect as the reference rectangle, and report the required height in ReturnHeight.
	/// </summary>
	public class CustomCellEventArgs : EventArgs
	{
		public Cell Cell;
		public Graphics G;
		public Rectangle DrawRect;
		/// <summary>
		/// Says how the edit began, either a key press or a mouse event.
		/// </summary>
		public char CharThatStartedEdit;
		public MouseEventArgs MouseEventThatStartedEdit;
		/// <summary>
		/// Stays 0 unless the handler reports a height.
		/// </summary>
		public int ReturnHeight = 0;
		
	}

	/// <summary>
	/// Passed to Grid.OnCellTypeChooseEventHandler; set TypeToGiveNewCell to the cell type to use.
	/// Node may be null if the event is being raised in reference to a header cell.
	/// </summary>
	public class CellTypeChooseEventArgs : EventArgs
	{
		/// <summary>
		/// Null when the cell belongs to a header.
		/// </summary>
		public GridNode Node;
		public GridColumn Column;
		public CellType TypeToGiveNewCell;
	}
	/// <summary>
	/// Passed to Gantt.OnTopLeftChangedEventHandler.
	/// </summary>
	public class TopLeftChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Passed to the cell's selection changed event handler.
	/// </summary>
	public class CellSelectChangedEventArgs  : EventArgs
	{
		/// <summary>
		/// True when the cell has just become selected, false when it has been deselected.
		/// </summary>
		public bool nowSelected;
	}
}
