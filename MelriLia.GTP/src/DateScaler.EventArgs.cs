/*
 * Argument objects for date-scale events. The drawing arguments carry the graphics and drawing
 * inputs together with a ContinueDraw flag. BeforeScaleOrSpanChangeArgs carries the proposed start
 * and stop times, whether the change is a zoom, and its kind.
 */
using System;
using System.Drawing;

namespace MelriLia.GTP
{
	public class DateScalerDrawBoxesEventArgs : EventArgs
	{
		public Graphics G;
		public DateScaleMark DateScaleMark;
		public bool ContinueDraw;
	}

	public class DateScalerDrawStringEventArgs : EventArgs
	{
		public Graphics G;

		/// <summary>
		/// If true, mean that we are in the Longintervall draw situation.
		/// No fish-eye should be drawn!
		/// </summary>
		public bool LongIntervall;
		public Font Font;
		public Brush Brush;
		public Point pos;
		public DateTime DateTime;
		public NonLinearTime.TimeResolution Resolution;
		public string OutputText;
		public bool ContinueDraw;

	}
	public class ViewDateInformationArgs : EventArgs
	{
		public Point Pos;
		public string Text;
		public Font Font;
		public Brush Brush;
		public bool ContinueDraw;
	}
	public class BeforeScaleOrSpanChangeArgs : EventArgs
	{
		public bool IsZoom;
		public DateTime NewStartTime;
		public DateTime NewStopTime;
		public DateScalerChangeKind DateScalerChangeKind;
	}
}
