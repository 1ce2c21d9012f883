using System;
using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP
{
  /// <summary>
  /// Lets the property grid expand this as a nested group; every member reads and writes
  /// gantt.DateScaler directly and holds no state of its own.
  /// </summary>
  [ TypeConverter(typeof(ExpandableObjectConverter)) ]
	public class DateScalerProperties
	{
		Gantt gantt;
		
		public DateScalerProperties(Gantt aGantt)
		{
			gantt = aGantt;
		}

		public System.Drawing.Color SpanTextColor
		{
			get
			{
				return gantt.DateScaler.SpanTextColor;
			}
			set
			{
				gantt.DateScaler.SpanTextColor = value;
			}
		}
		
		public System.Drawing.Color ScaleMarkerColor
		{
			get
			{
				return gantt.DateScaler.ScaleMarkerColor;
			}
			set
			{
				gantt.DateScaler.ScaleMarkerColor = value;
			}
		}
		
		public ResizingType ResizeType
		{
			get
			{
				return gantt.DateScaler.ResizeType;
			}
			set
			{
				gantt.DateScaler.ResizeType = value;
			}
		}
		
		public System.Drawing.Color MarkerTextColor
		{
			get
			{
				return gantt.DateScaler.MarkerTextColor;
			}
			set
			{
				gantt.DateScaler.MarkerTextColor = value;
			}
		}
		
		public bool ShowWeekNumbers
		{
			get
			{
				return gantt.DateScaler.ShowWeekNumbers;
			}
			set
			{
				gantt.DateScaler.ShowWeekNumbers = value;
			}
		}
		
		/// <summary>
		/// LowerBound and UpperBound pass straight through, so any ordering rule against StartTime
		/// and StopTime is up to DateScaler.
		/// </summary>
		public System.DateTime LowerBound
		{
			get
			{
				return gantt.DateScaler.LowerBound;
			}
			set
			{
				gantt.DateScaler.LowerBound = value;
			}
		}
		
		public System.DateTime UpperBound
		{
			get
			{
				return gantt.DateScaler.UpperBound;
			}
			set
			{
				gantt.DateScaler.UpperBound = value;
			}
		}
		
		public System.DateTime StartTime
		{
			get
			{
				return gantt.DateScaler.StartTime;
			}
			set
			{
				gantt.DateScaler.StartTime = value;
			}
		}
		
		public System.DateTime StopTime
		{
			get
			{
				return gantt.DateScaler.StopTime;
			}
			set
			{
				gantt.DateScaler.StopTime = value;
			}
		}
		
		public System.DayOfWeek StartOfWeek
		{
			get
			{
				return gantt.DateScaler.StartOfWeek;
			}
			set
			{
				gantt.DateScaler.StartOfWeek = value;
			}
		}
		
		public System.Drawing.Color FishEyeColor
		{
			get
			{
				return gantt.DateScaler.FishEyeColor;
			}
			set
			{
				gantt.DateScaler.FishEyeColor = value;
			}
		}

		/// <summary>
		/// The name is kept as DateScaler spells it, so the two stay matched.
		/// </summary>
		public bool FishEyeenabled
		{
			get
			{
				return gantt.DateScaler.FishEyeenabled;
			}
			set
			{
				gantt.DateScaler.FishEyeenabled = value;
			}
		}
		
		public FishEyeMagnification FishEyeMagnification
		{
			get
			{
				return gantt.DateScaler.FishEyeMagnification;
			}
			set
			{
				gantt.DateScaler.FishEyeMagnification = value;
			}
		}
	}
}
