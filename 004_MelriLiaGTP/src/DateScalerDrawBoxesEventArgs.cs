using System;
using System.Drawing;

namespace MelriLia.GTP
{
	/// <summary>
	/// The eventargs used for the BoxesDraw event.
	/// </summary>
	public class DateScalerDrawBoxesEventArgs : EventArgs{	
		/// <summary>
		/// The Graphics-object where the boxes or lines are drawn at.
		/// </summary>
		public Graphics G;

		/// <summary>
		/// The DateTime etc. to draw.
		/// </summary>
		public DateScaleMark DateScaleMark;
		
		/// <summary>
		/// If DrawBoxes should continue to draw with its own DrawBox-method.
		/// </summary>
		public bool ContinueDraw;
	}
}
