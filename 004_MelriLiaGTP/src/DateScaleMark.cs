using System;

namespace MelriLia.GTP
{
	/// <summary>
	/// Represents the dates to be drawn in the DateScaler, this class is used for the EventArgs. 
	/// </summary>
	public class DateScaleMark{
		public enum AreaEnum{NormalFirst, FishEye, NormalSecond}

		/// <summary>
		/// The string that should be drawn.
		/// </summary>
		public string Text;

		/// <summary>
		/// The middle-pixel that should be drawn on - used for many events...
		/// </summary>
		public int PixelMidMark;

		/// <summary>
		/// The pixel where the box (or date-block) ends.
		/// </summary>
		public int PixelFarBox;

		/// <summary>
		/// The pixel that should be drawn when many events ARE drawn.
		/// </summary>
		public int LinePos;

		/// <summary>
		/// The DateTime of the Date-Box.
		/// </summary>
		public System.DateTime Date;

		/// <summary>
		/// The Resolution of the Date-Box.
		/// </summary>
		public NonLinearTime.TimeResolution Resolution;
		
		/// <summary>
		/// Describes in which area the date-box is drawn.
		/// </summary>
		public AreaEnum Area;

		/// <summary>
		/// If the Mark is for a long intervall or not.
		/// </summary>
		public bool LongIntervall;
		
		/// <summary>
		/// The default constructor fills all variables with the default values.
		/// </summary>
		public DateScaleMark(string aText, int aPixelMidMark, int aPixelFarBox, DateTime aDate, NonLinearTime.TimeResolution aResolution,
			DateScaleMark.AreaEnum aArea, bool aLongIntervall){
			Text = aText;
			PixelMidMark = aPixelMidMark;
			PixelFarBox = aPixelFarBox;
			Date = aDate;
			Resolution = aResolution;
			Area = aArea;
			LongIntervall = aLongIntervall;

			// Long intervals put the line at the mark centre from year resolution up, and at the
			// box end below that. Short intervals do the same only above month resolution, so this
			// depends on the enum's order.
			if(LongIntervall) {
				if(Resolution >= NonLinearTime.TimeResolution.Year) LinePos = PixelMidMark;
				else LinePos = PixelFarBox;
			} else {
				if(Resolution > NonLinearTime.TimeResolution.Month) LinePos = PixelMidMark;
				else LinePos = PixelFarBox;
			}
		}
	}
}
