/*
 * Maps real DateTime values onto a compressed timeline in which hidden weekdays and hidden hours
 * take no space, and maps them back. The Hide and Show methods flip the daysVisible and
 * hoursVisible flags and then call UpdatePropertyValues before anything else is read. VisibleTime
 * measures the visible ticks between two instants. TrueTime turns a start plus a visible tick
 * offset into a real time, clamped to minTime and maxTime. HideHours and HideDays pass minTime
 * through TrueTime after each change.
 */
using System;

namespace MelriLia.GTP
{
	public partial class NonLinearTime
	{
		/// <summary>
		/// The enum value doubles as the index into visibleTicksInResolution.
		/// </summary>
		public enum TimeResolution {secondsBy10, seconds, seconds10, minutes, minutes10, hours, hours3, hours6, days, weeks, months, quarters, years, years10, years20, years100, years1000};

		/// <summary>
		/// One tick is 100 ns, so each constant is an exact tick count for its unit.
		/// </summary>
		private const long TicksInAMilliSecond = 10000;
		private const long TicksInASecond = 10000000;
		private const long TicksInAMinute = 600000000;
		private const long TicksInAnHour = 36000000000;

		private static DateTime minimumTime;
		private DateTime minTime;
		private static DateTime maximumTime;
		private DateTime maxTime;

		/// <summary>
		/// Indexed by (int)DayOfWeek, 0 = Sunday to 6 = Saturday, and by hour 0–23; HideDays and
		/// HideHours each leave at least one entry true.
		/// </summary>
		private bool[] daysVisible;
		private bool[] hoursVisible;

		/// <summary>
		/// VisibleTime multiplies entries of these tables by an hour's milliseconds to cut the
		/// visible time before baseTime and after time out of a whole-week count.
		/// </summary>
		private int[] hoursVisibleUntilMidnight;
		private int[] hoursVisibleUntilMidnightX;
		private int[] hoursVisibleUntilSaturdayNight;
		private int[] hoursVisibleUntilSaturdayNightX;
		private int[] hoursVisibleSinceMidnight;
		private int[] hoursVisibleSinceMidnightX;
		private int[] hoursVisibleSinceSundayMorning;
		private int[] hoursVisibleSinceSundayMorningX;

		private int[,] hoursBetweenStartAndStop;

		private int noon;
		private int dayStart;
		private DayOfWeek weekStart;
		private DayOfWeek visibleWeekStartDay;
		private DayOfWeek midWeek;
		private DayOfWeek visibleWeekEnd;

		private int weekSpan;

		private int  noOfVisibleDaysInWeek;
		private int hoursDuringWeek;
		private int hoursDuringDay;
		/// <summary>
		/// TrueTime indexes these with a count of visible hours, forward from midnight or backward
		/// from the end of the day, to get real hour offsets.
		/// </summary>
		private int[] trueHoursSinceMidnight;
		private int[] trueHoursSinceMidnightReverse;
		/// <summary>
		/// Indexed by (int)TimeResolution; holds the visible ticks that one scale marker spans at
		/// that resolution.
		/// </summary>
		private long[] visibleTicksInResolution;

		/// <summary>
		/// Returns false when the request would hide all hours, in which case hour 12 is turned
		/// back on; otherwise it returns true, even if no flag changed.
		/// </summary>
		public bool HideHours(int[] hoursToHide)
		{
			foreach(int i in hoursToHide)
				hoursVisible[i] = false;

			int j = 0;
			for(; j < 24; j++)
				if (hoursVisible[j])
					break;

			bool change;
			if (j == 24)
			{
				hoursVisible[12] = true;
				change = false;
			}
			else
				change = true;
			UpdatePropertyValues();
			// minTime is passed through TrueTime with a zero offset so it is recomputed under the
			// new visibility.
			minTime = TrueTime(minTime, 0);
			return change;
		}

		public void ShowHours(int[] hoursToShow)
		{
			foreach(int i in hoursToShow)
				hoursVisible[i] = true;
			UpdatePropertyValues();
		}

		public int[] VisibleHours
		{
			get
			{
				// The length comes from hoursDuringDay, so it has to equal the number of true
				// flags for the array to fill exactly.
				int[] hours = new int[hoursDuringDay];
				int j = 0;
				for(int i = 0; i < 24; i++)
					if (hoursVisible[i])
					{
						hours[j] = i;
						j++;
					}
				return hours;
			}
		}

		public bool HideDays(DayOfWeek[] daysToHide)
		{
			foreach(DayOfWeek d in daysToHide)
				daysVisible[(int)d] = false;

			int j = 0;
			for(; j < 7; j++)
				if (daysVisible[j])
					break;

			bool change;
			// When every day would be hidden, Sunday (index 0) is kept visible and the method
			// returns false.
			if (j == 7)
			{
				daysVisible[0] = true;
				change = false;
			}
			else
				change = true;
			
			UpdatePropertyValues();
			minTime = TrueTime(minTime, 0);
			return change;
		}

		public void ShowDays(DayOfWeek[] daysToShow)
		{
			foreach(DayOfWeek d in daysToShow)
				daysVisible[(int)d] = true;
			UpdatePropertyValues();
		}

		public DayOfWeek[] VisibleDays
		{
			get
			{
				DayOfWeek[] days = new DayOfWeek[noOfVisibleDaysInWeek];
				int j = 0;
				for(int i = 0; i < 7; i++)
					if (daysVisible[i])
					{
						days[j] = (DayOfWeek)i;
						j++;
					}
				return days;
			}
		}

		public DateTime LowerBound
		{
			get
			{
				return minTime;
			}
		}

		public DateTime UpperBound
		{
			get
			{
				return maxTime;
			}
		}

		public DayOfWeek StartOfWeek
		{
			get
			{
				return weekStart;
			}
			set
			{
				weekStart = value;
				UpdatePropertyValues();
			}
		}

		public bool Exists(DateTime time)
		{
			// Both the weekday and the hour must be visible; minutes and seconds play no part.
			if (daysVisible[(int)time.DayOfWeek] && hoursVisible[time.Hour])
				return true;
			return false;
		}

		public int Noon
		{
			get
			{
				return noon;
			}
		}

		public int DayStart
		{
			get
			{
				return dayStart;
			}
		}

		public DayOfWeek VisibleWeekStartDay
		{
			get
			{
				return visibleWeekStartDay;
			}
		}

		public DayOfWeek MidWeek
		{
			get
			{
				return midWeek;
			}
		}

		public int WeekSpan
		{
			get
			{
				return weekSpan;
			}
		}

		public int NoOfVisibleDaysInWeek
		{
            get
            {
                return noOfVisibleDaysInWeek;
            }
		}

		public long TicksPerScaleMarker(TimeResolution i)
		{
			return visibleTicksInResolution[(int)i];
		}

		/// <summary>
		/// Picks the first resolution whose marker, converted to pixels by scaleFactor, is at least
		/// minMarkerDistance wide, else the last one; e.g. markers of 6 and 36 pixels at indexes 3
		/// and 4 with a minimum of 20 give index 4.
		/// </summary>
		public TimeResolution CalculateResolution(double scaleFactor, int minMarkerDistance)
		{
			int i = 0;

			for(; i < visibleTicksInResolution.Length-1; i++)
			{
				if (scaleFactor * visibleTicksInResolution[i] >= minMarkerDistance)
					break;
			}
			return (TimeResolution)i;
		}

		public DateTime VisibleWeekStart(DateTime time)
		{
			// Steps back 0–6 days to the last VisibleWeekStartDay and keeps the time of day; e.g.
			// Wednesday (3) with a Monday (1) start goes back (3 − 1 + 7) % 7 = 2 days.
			DateTime d = time.AddDays(-(((int)time.DayOfWeek - (int)VisibleWeekStartDay + 7) % 7));
			
			// HideDays leaves at least one day visible, which is what ends this loop.
			for(; !daysVisible[(int)d.DayOfWeek]; d = d.AddDays(1))
				;
			return d;
		}

		public int WeekNumber(DateTime time)
		{
			if (weekStart != DayOfWeek.Monday && weekStart != DayOfWeek.Sunday)
				return -1;
			DateTime temp;
			// With Sunday-start weeks a Sunday is moved a day forward, so it is numbered with the
			// week that follows it.
			if (time.DayOfWeek == DayOfWeek.Sunday && weekStart == DayOfWeek.Sunday)
				temp = time.AddDays(1);
			else
				temp = new DateTime(time.Ticks);
			// Gregorian date to Julian day number: January and February count as months 10 and 11
			// of the previous year, e.g. month 1 gives a = 1, m = 10, and month 3 gives a = 0, m =
			// 0.
			int a = (14 - temp.Month) / 12;
			int y = temp.Year + 4800 - a;
			int m = temp.Month + 12 * a - 3;
			long jdn = temp.Day + (153 * m + 2) / 5 + 365 * y + y / 4 - y / 100 + y / 400 - 32045;
			// The moduli 146097, 36524 and 1461 are the day counts of 400, 100 and 4 Gregorian
			// years; L is 1 only on the last day of a four-year cycle, so d1 is a zero-based day
			// of year and d1 / 7 + 1 is the week.
			long d4 = (jdn + 31741 - (jdn % 7)) % 146097 % 36524 % 1461;
			long L = d4 / 1460;
			int d1 = (int)((d4 - L) % 365 + L);
			return d1 / 7 + 1;
		}

		public DateTime TrueTime(DateTime startTime, long visibleTicks)
		{
			// Rebases the offset to midnight of startTime's day by adding the visible time from
			// that midnight to startTime.
			DateTime d = new DateTime(startTime.Year, startTime.Month, startTime.Day);
			visibleTicks += VisibleTime(d, startTime);
			
			// Whole visible weeks count as 7 real days each; the division truncates toward zero,
			// so a negative offset keeps a remainder between minus one week and zero.
			int visibleWeeks = (int) (visibleTicks / (hoursDuringWeek * TicksInAnHour));
			try
			{
				d = d.AddDays(7 * visibleWeeks);
			}
			catch
			{
				// On DateTime overflow the method returns MaxValue (or MinValue below) at once,
				// without the minTime/maxTime clamp.
				d = new DateTime(DateTime.MaxValue.Ticks);
				return d;
			}
			visibleTicks -= hoursDuringWeek * TicksInAnHour * visibleWeeks;
			if (visibleTicks >= 0)
				while(visibleTicks >= hoursDuringDay * TicksInAnHour * (daysVisible[(int)d.DayOfWeek] ? 1 : 0))
				{
					if (daysVisible[(int)d.DayOfWeek])
						visibleTicks -= (hoursDuringDay * TicksInAnHour);
					try
					{
						d = d.AddDays(1);
					}
					catch
					{
						d = new DateTime(DateTime.MaxValue.Ticks);
						return d;
					}
				}
			else
			{
				try
				{
					// Going backward, the walk starts on the last tick of the previous day; the
					// increment pays back that tick.
					d = d.AddTicks(-1);
				}
				catch
				{
					d = new DateTime(DateTime.MinValue.Ticks);
					return d;
				}
				visibleTicks ++;
				
				while(-visibleTicks >= hoursDuringDay * TicksInAnHour * (daysVisible[(int)d.DayOfWeek] ? 1 : 0))
				{
					if (daysVisible[(int)d.DayOfWeek])
						visibleTicks += (hoursDuringDay * TicksInAnHour);
					try
					{
						d = d.AddDays(-1);
					}
					catch
					{
						d = new DateTime(DateTime.MinValue.Ticks);
						return d;
					}
				}
			}
			// The whole visible hours pick the real hour from the tables, and the ticks left
			// inside that hour are added unchanged.
			int visibleHours = (int) (visibleTicks / TicksInAnHour);

			if (visibleTicks >= 0)
				d = d.AddHours(trueHoursSinceMidnight[visibleHours]);
			else
				d = d.AddHours(-trueHoursSinceMidnightReverse[-visibleHours]);
			visibleTicks -= TicksInAnHour * visibleHours;
			d = d.AddTicks(visibleTicks);
			if (d < minTime)
				d = new DateTime(minTime.Ticks);
			if (d > maxTime)
				d = new DateTime(maxTime.Ticks);
			return d;
		}

		/// <summary>
		/// Counts the Sunday-to-Saturday week frames from baseTime's week to time's week at
		/// hoursDuringWeek each, then cuts the visible time before baseTime and after time; the
		/// sign follows the order of the arguments.
		/// </summary>
		public long VisibleTime(DateTime baseTime, DateTime time)
		{
			long ticks = 0;
			double t;
			double weeks;
			bool temp = false;
			// Each part is at most a week of hours, so the total stays near 2 × 168 × 3,600,000 ≈
			// 1.2e9 ms, inside int range.
			int milliSecondToCut;

			// 168 = 7 × 24, so with nothing hidden the visible span is the real one.
			if (hoursDuringWeek == 168)
				return time.Ticks - baseTime.Ticks;

			milliSecondToCut = 0;
			if (baseTime > time)
			{
				DateTime t1 = baseTime;
				baseTime = time;
				time = t1;
				temp = true;
			}

			// In a visible hour, the part of time's hour that has already elapsed is taken off the
			// remaining hours.
			if (daysVisible[(int)time.DayOfWeek])
			{
				milliSecondToCut -= hoursVisible[time.Hour] ? (time.Minute * 60000 + time.Second * 1000 + time.Millisecond) : 0;
				milliSecondToCut += hoursVisibleUntilMidnight[time.Hour] * 3600000;
			}
			// Saturday has no later days in its frame.
			milliSecondToCut += time.DayOfWeek != DayOfWeek.Saturday ? hoursVisibleUntilSaturdayNight[(int)time.DayOfWeek+1] * 3600000 : 0;
			
			if (daysVisible[(int)baseTime.DayOfWeek])
			{
				milliSecondToCut += hoursVisible[baseTime.Hour] ? (baseTime.Minute * 60000 + baseTime.Second * 1000 + baseTime.Millisecond) : 0;
				milliSecondToCut += hoursVisibleSinceMidnight[baseTime.Hour] * 3600000;
			}
			milliSecondToCut += hoursVisibleSinceSundayMorning[(int)baseTime.DayOfWeek]*3600000;

			t = (double) time.Ticks - (double) baseTime.Ticks;
			// 6048000000000 is the number of ticks in a real week; the added 1 counts the frame
			// that baseTime starts in.
			weeks = t / 6048000000000.0 + 1;
			int currentWeeks;
			currentWeeks = (int) weeks;
			// If time's weekday comes before baseTime's, the span crosses one more boundary:
			// Friday to Tuesday four days later gives 1.57 → 1, then 2 frames.
			if ((int)time.DayOfWeek < (int)baseTime.DayOfWeek)
				currentWeeks ++;
			// On the same weekday rounding absorbs the time of day: Monday 10:00 to Monday 09:00 a
			// week later gives about 1.994, which rounds to 2 frames where truncation would give
			// 1.
			if (time.DayOfWeek == baseTime.DayOfWeek)
				currentWeeks = (int)(weeks + 0.5);

			ticks = currentWeeks * hoursDuringWeek * TicksInAnHour;
			ticks -= (long) milliSecondToCut * TicksInAMilliSecond;
			if (temp)
				ticks = -ticks;
			return ticks;
		}
	}
}
