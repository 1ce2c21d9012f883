using System;
using System.Drawing;

namespace MelriLia.GTP
{
	/// <summary>
	/// Shared by several time item events; only the fields a given event fills are meaningful, and
	/// Allow lets a handler answer back to the raiser.
	/// </summary>
	public class TimeItemEventArgs : EventArgs
	{
		public TimeItem TimeItem;
		public int x;
		public int y;
		public GanttRow NewGanttRow;
		public TimeSpan Diff;
		public TimeItem LinkTargetTimeItem;
		public bool Allow;
		
		//DrawItem stuff
		public Graphics G;
		public Rectangle Rect;
	}
}
