using System;

namespace MelriLia.GTP
{
	/// <summary>
	/// The half of NonLinearTime that sets it up: the constructor, the bounds and the lookup tables
	/// that TrueTime and VisibleTime read.
	/// </summary>
	public partial class NonLinearTime
	{
		public NonLinearTime()
		{
			daysVisible = new bool[7];
			hoursVisible = new bool[24];
			for (int i = 0; i < 7; i++) daysVisible[i] = true;
			for (int i = 0; i < 24; i++) hoursVisible[i] = true;
			weekStart = DayOfWeek.Sunday;
			// A week's margin at both ends keeps the week arithmetic in TrueTime inside DateTime's range.
			minTime = DateTime.MinValue.AddDays(7);
			maxTime = DateTime.MaxValue.AddDays(-7);
			UpdatePropertyValues();
		}

		/// <summary>
		/// Sets LowerBound and UpperBound; TrueTime clamps its results to them.
		/// </summary>
		internal void SetBounds(DateTime lowerBound, DateTime upperBound)
		{
			minTime = lowerBound;
			maxTime = upperBound;
		}

		private void UpdatePropertyValues()
		{
			hoursDuringDay = 0;
			for (int h = 0; h < 24; h++) if (hoursVisible[h]) hoursDuringDay++;
			noOfVisibleDaysInWeek = 0;
			for (int d = 0; d < 7; d++) if (daysVisible[d]) noOfVisibleDaysInWeek++;
			hoursDuringWeek = hoursDuringDay * noOfVisibleDaysInWeek;

			trueHoursSinceMidnight = new int[24];
			trueHoursSinceMidnightReverse = new int[24];
			for (int h = 0, k = 0; h < 24; h++)
				if (hoursVisible[h]) trueHoursSinceMidnight[k++] = h;
			for (int h = 23, k = 0; h >= 0; h--)
				if (hoursVisible[h]) trueHoursSinceMidnightReverse[k++] = 24 - (h + 1);

			hoursVisibleUntilMidnight = new int[24];
			hoursVisibleSinceMidnight = new int[24];
			for (int h = 0; h < 24; h++)
			{
				for (int i = h; i < 24; i++) if (hoursVisible[i]) hoursVisibleUntilMidnight[h]++;
				for (int i = 0; i < h; i++) if (hoursVisible[i]) hoursVisibleSinceMidnight[h]++;
			}
			hoursVisibleUntilSaturdayNight = new int[7];
			hoursVisibleSinceSundayMorning = new int[7];
			for (int d = 0; d < 7; d++)
			{
				for (int i = d; i < 7; i++) if (daysVisible[i]) hoursVisibleUntilSaturdayNight[d] += hoursDuringDay;
				for (int i = 0; i < d; i++) if (daysVisible[i]) hoursVisibleSinceSundayMorning[d] += hoursDuringDay;
			}

			dayStart = trueHoursSinceMidnight[0];
			noon = trueHoursSinceMidnight[hoursDuringDay / 2];
			visibleWeekStartDay = weekStart;
			while (!daysVisible[(int)visibleWeekStartDay])
				visibleWeekStartDay = (DayOfWeek)(((int)visibleWeekStartDay + 1) % 7);
			DayOfWeek[] days = new DayOfWeek[noOfVisibleDaysInWeek];
			for (int i = 0, k = 0; i < 7; i++)
			{
				DayOfWeek d = (DayOfWeek)(((int)visibleWeekStartDay + i) % 7);
				if (daysVisible[(int)d]) days[k++] = d;
			}
			midWeek = days[days.Length / 2];
			visibleWeekEnd = days[days.Length - 1];
			weekSpan = ((int)visibleWeekEnd - (int)visibleWeekStartDay + 7) % 7 + 1;

			// Visible ticks in one unit of each resolution. Months, quarters and years use their mean
			// length. Each entry is at least the one before, since CalculateResolution scans upward.
			double hour = TicksInAnHour, day = hoursDuringDay * hour, week = hoursDuringWeek * hour;
			double month = week * 365.2425 / 12 / 7, year = week * 365.2425 / 7;
			double[] units = {TicksInASecond / 10, TicksInASecond, 10 * TicksInASecond, TicksInAMinute, 10 * TicksInAMinute,
				hour, 3 * hour, 6 * hour, day, week, month, 3 * month, year, 10 * year, 20 * year, 100 * year, 1000 * year};
			visibleTicksInResolution = new long[units.Length];
			for (int i = 0; i < units.Length; i++)
				visibleTicksInResolution[i] = Math.Max((long)units[i], i > 0 ? visibleTicksInResolution[i - 1] : 0);
		}
	}
}
