using System;
using System.Drawing;

namespace MelriLia.GTP
{
	/// <summary>
	/// The eventargs used for the StringDraw event.
	/// </summary>
	public class DateScalerDrawStringEventArgs : EventArgs{
		/// <summary>
		/// The graphics-object in which the string is to be drawn.
		/// </summary>
		public Graphics G;

		/// <summary>
		/// If the box has many events or not.
		/// </summary>
		public bool LongIntervall;

		/// <summary>
		/// The font in which the string has to be drawn.
		/// </summary>
		public Font Font;
		
		/// <summary>
		/// The brush in which the string has to be drawn.
		/// </summary>
		public Brush Brush;

		/// <summary>
		/// The Position in which the string should be drawn.
		/// </summary>
		public Point pos;

		/// <summary>
		/// The date-time for this box.
		/// </summary>
		public DateTime DateTime;
		/// <summary>
		/// The time-resolution of this date-box.
		/// </summary>
		public NonLinearTime.TimeResolution Resolution;
		/// <summary>
		/// If the user wants to output CUSTOM text, the user can set OutputText to it.
		/// </summary>
		public string OutputText;
		/// <summary>
		/// If this string should continue to draw with its own DrawString-method.
		/// </summary>
		public bool ContinueDraw;
	}
}
