/*
 * Plain holders for text output that is deferred until later, and for scale line segments with
 * their pen. Each one is tagged with its scale area.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MelriLia.GTP
{
	internal class DeferedTextOut
	{
		public DeferedTextOut()
		{
		}
		internal TimeStrEnum  format;
		internal int center;
		internal int y;
		internal string text;
		internal bool longIntervall;

		internal DateTime drawMarker;
		internal DateScaleMark.AreaEnum area;
	}

	internal class ScaleLine
	{
		public ScaleLine()
		{
		}

		internal Pen pen;
		internal int y1;
		internal int x1;
		internal int y2;
		internal int x2;

		internal DateScaleMark.AreaEnum area;
	}
}
