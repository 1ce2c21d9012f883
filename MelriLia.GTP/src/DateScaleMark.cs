/*
 * A positioned label on the date scale, carrying its text, pixel positions, date, resolution and
 * area. The constructor derives where its line is drawn.
 */
using System;

namespace MelriLia.GTP
{
	public class DateScaleMark
	{
		public string Text;
		public int PixelMidMark, PixelFarBox;
		public int LinePos;
		public DateTime Date;
		public NonLinearTime.TimeResolution Resolution;
		public enum AreaEnum {NormalFirst, FishEye, NormalSecond};
		public AreaEnum Area;
		public bool LongIntervall;
		public TimeStrEnum Format;

		public DateScaleMark(TimeStrEnum aFormat, string aText, int aPixelMidMark, int aPixelFarBox, 
			DateTime aDate, NonLinearTime.TimeResolution aResolution, AreaEnum aArea, bool aLongIntervall)
		{
			this.Text = aText;
			this.PixelMidMark = aPixelMidMark;
			this.PixelFarBox = aPixelFarBox;
			this.Date = aDate;
			this.Resolution = aResolution;
			this.Area = aArea;
			this.LongIntervall=aLongIntervall;
			this.Format=aFormat;
			// Long intervals switch to the mid mark from the weeks resolution upward, and short
			// intervals from hours upward. Below those thresholds the line sits at the far box
			// edge.
			if (this.LongIntervall)
			{
				if (this.Resolution >=  NonLinearTime.TimeResolution.weeks)
					this.LinePos = this.PixelMidMark;
				else
					this.LinePos = this.PixelFarBox;
			}
			else
			{
				if (this.Resolution >=  NonLinearTime.TimeResolution.hours)
					this.LinePos = this.PixelMidMark;
				else
					this.LinePos = this.PixelFarBox;
			}
		}
	}
}
