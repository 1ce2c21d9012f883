using System;

namespace MelriLia.GTP
{
	/// <summary>
	/// Carries the row and item a collision was detected for; both fields are public and may be
	/// null if the raiser leaves them unset.
	/// </summary>
	public class CollisionDetectEventArgs : EventArgs
	{
		public GanttRow GanttRow;
		public TimeDistinctItem TimeDistinctItem;
	}
}
