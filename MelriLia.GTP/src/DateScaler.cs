/*
 * Keeps the visible time span of a Gantt's scale, maps times to x positions and back, and lays out
 * and draws the scale's marks. Every span change (setters, bounds, pan buttons, resizing,
 * animation) goes through SetSpan, which clamps the span and calls ScaleChanged to rebuild both
 * mark lists, repaint and raise OnScaleChangeEvent. Positions pass through two stages:
 * NonLinearTime turns times into visible ticks that leave out hidden hours and days, then the
 * fish-eye mapping bends that fraction into a fraction of the width. RecalculateMarkers picks a
 * resolution for each area from pixels per tick, and OffscreenDrawing draws the stored marks,
 * asking handlers before each line and label.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	/// <summary>
	/// The time scale above the time item area. It shows the visible span from StartTime to StopTime
	/// in three rows: the span text, a row of coarse marks (ScaleMarkersHigh) and a row of fine marks
	/// (ScaleMarkersLow). Hidden hours and days (HideHours, HideDays) take no pixels. The time item area
	/// shares its left edge and width, so TimeToPixel and PixelToTime serve both.
	/// </summary>
	public class DateScaler : OffscreenDraw, INonLinearTime
	{
		/// <summary>
		/// Passed to CalculateResolution as the smallest distance, in pixels, wanted between fine
		/// marks.
		/// </summary>
		const int MinMarkerDistance = 20;

		NonLinearTime nonLinearTime = new NonLinearTime();
		DateTime startTime = DateTime.Today;
		DateTime stopTime = DateTime.Today.AddMonths(1);
		DateTime lowerBound = DateTime.MinValue.AddDays(7);
		DateTime upperBound = DateTime.MaxValue.AddDays(-7);
		Color spanTextColor = Color.SlateGray, scaleMarkerColor = Color.Black, markerTextColor = Color.Black, fishEyeColor = Color.AliceBlue;
		Font markerTextFont = new Font("Arial", 8F), spanTextFont = new Font("Arial", 8F);
		bool showWeekNumbers = false, fishEyeenabled = false, useDayNumbersNotWeeks = true;
		int fiscalYearStartMonth = 1;
		ResizingType resizeType = ResizingType.StartAndStopLocked;
		FishEyeMagnification fishEyeMagnification = FishEyeMagnification.M3;
		ArrayList scaleMarkersLow = new ArrayList();
		ArrayList scaleMarkersHigh = new ArrayList();
		/// <summary>
		/// The width at the last resize, 0 until the control first has a width; DateScaler_Resize
		/// scales the span by the ratio of the new width to it.
		/// </summary>
		int lastWidth;

		public event EventHandler OnScaleChangeEvent;
		public event DateScalerDrawStringEventHandler OnDateScalerDrawString;
		public event DateScalerDrawBoxesEventHandler OnDateScalerDrawBoxes;
		public event ViewDateInformationEventHandler OnViewDateInformation;

		public DateScaler()
		{
		}

		PanButton panBackward, panForward;

		/// <summary>
		/// The buttons are created here and placed by DateScaler_Resize. The forward button is
		/// anchored to the right, so it follows that edge.
		/// </summary>
		protected override void SetUp()
		{
			base.SetUp();
			Resize += new EventHandler(DateScaler_Resize);
			panBackward = new PanButton(PanButton.PanDirection.backward);
			panForward = new PanButton(PanButton.PanDirection.forward);
			foreach (PanButton button in new PanButton[] {panBackward, panForward})
			{
				button.Size = new Size(16, 14);
				button.PanEvent += new PanButton.PanEventHandler(OnPan);
				Controls.Add(button);
			}
			panForward.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		}

		/// <summary>
		/// A held pan button moves the span earlier or later by a twentieth, a tenth or a fifth of it,
		/// by its speed. It is raised on the button's own thread.
		/// </summary>
		void OnPan(object sender, PanEventArgs pe)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new PanButton.PanEventHandler(OnPan), new object[] {sender, pe});
				return;
			}
			// For a 10 day span at medium speed the step is one day. Backward negates the step,
			// and SetSpan keeps the moved span inside the bounds.
			int divisor = pe.Panorate == PanEventArgs.PanSpeed.slow ? 20 : pe.Panorate == PanEventArgs.PanSpeed.medium ? 10 : 5;
			TimeSpan step = TimeSpan.FromTicks((stopTime - startTime).Ticks / divisor);
			if (sender == panBackward) step = -step;
			SetSpan(startTime + step, stopTime + step);
		}

		#region span and bounds
		public DateTime StartTime
		{
			get { return startTime; }
			// Each end is set through SetSpan with the other end left as it is. Setting both ends
			// therefore raises OnScaleChangeEvent twice and clamps after each.
			set { SetSpan(value, stopTime); }
		}

		public DateTime StopTime
		{
			get { return stopTime; }
			set { SetSpan(startTime, value); }
		}

		public DateTime LowerBound
		{
			get { return lowerBound; }
			// A new bound also clamps the current span at once.
			set { lowerBound = value; nonLinearTime.SetBounds(lowerBound, upperBound); SetSpan(startTime, stopTime); }
		}

		public DateTime UpperBound
		{
			get { return upperBound; }
			set { upperBound = value; nonLinearTime.SetBounds(lowerBound, upperBound); SetSpan(startTime, stopTime); }
		}

		public DayOfWeek StartOfWeek
		{
			get { return nonLinearTime.StartOfWeek; }
			set { nonLinearTime.StartOfWeek = value; ScaleChanged(); }
		}

		/// <summary>
		/// Sets the visible span and raises OnScaleChangeEvent. A span that runs past a bound is moved
		/// back inside it whole, its length kept as far as the bounds allow.
		/// </summary>
		void SetSpan(DateTime start, DateTime stop)
		{
			// Example: with the lower bound on day 10 and a span from day 5 to day 20, the span is
			// 5 days over, so it becomes day 10 to day 25. If moving the stop would pass the upper
			// bound, the stop is held there and the span is shortened. The second test does the
			// same from the other side.
			if (start < lowerBound)
			{
				TimeSpan over = lowerBound - start;
				stop = stop < upperBound - over ? stop + over : upperBound;
				start = lowerBound;
			}
			if (stop > upperBound)
			{
				TimeSpan over = stop - upperBound;
				start = start > lowerBound + over ? start - over : lowerBound;
				stop = upperBound;
			}
			startTime = start;
			stopTime = stop;
			ScaleChanged();
		}

		/// <summary>
		/// Marks are rebuilt before the repaint and the event, so handlers see the marks for the
		/// new span.
		/// </summary>
		void ScaleChanged()
		{
			RecalculateMarkers();
			Invalidate();
			if (OnScaleChangeEvent != null)
				OnScaleChangeEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Moves the visible span to newStart..newStop in the given number of redraws. It may be called
		/// from another thread (the auto-scroll timer): the work is then handed to the control's thread.
		/// </summary>
		public void AnimateScaleTransition(DateTime newStart, DateTime newStop, int steps)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(delegate { AnimateScaleTransition(newStart, newStop, steps); }));
				return;
			}
			// BeginInvoke returns at once, and the span changes later on the control's thread.
			DateTime fromStart = startTime, fromStop = stopTime;
			steps = Math.Max(steps, 1);
			// Intermediate spans are linear in ticks: moving the start 8 hours in 4 steps shows
			// +2, +4 and +6 hours, each painted with Refresh, and then the exact target is set.
			// With steps of 1 or less, no intermediate span is shown.
			for (int i = 1; i < steps; i++)
			{
				SetSpan(fromStart.AddTicks((newStart - fromStart).Ticks / steps * i),
					fromStop.AddTicks((newStop - fromStop).Ticks / steps * i));
				Refresh();
			}
			SetSpan(newStart, newStop);
		}

		/// <summary>
		/// Rounds t to the nearest whole multiple of step (counted from DateTime.MinValue, so a day step
		/// gives midnight and an hour step the full hour).
		/// </summary>
		public DateTime SnapTime(DateTime t, TimeSpan step)
		{
			if (step.Ticks <= 0) return t;
			// Adding half a step before truncating rounds to the nearest step: with a one hour
			// step, 10:20 becomes 10:00 and 10:40 becomes 11:00. A non-positive step returns t,
			// and the result is capped at DateTime.MaxValue.
			long ticks = (t.Ticks + step.Ticks / 2) / step.Ticks * step.Ticks;
			return new DateTime(Math.Min(ticks, DateTime.MaxValue.Ticks));
		}

		public ResizingType ResizeType
		{
			get { return resizeType; }
			set { resizeType = value; }
		}

		/// <summary>
		/// Keeps the time per pixel when the width changes; ResizeType says which point of the span
		/// keeps its pixel. StartAndStopLocked keeps the span and stretches the scale.
		/// </summary>
		void DateScaler_Resize(object sender, EventArgs e)
		{
			panBackward.Location = new Point(0, 0);
			panForward.Location = new Point(Math.Max(Width - panForward.Width, 0), 0);
			// The first resize only records the width. After that, the visible ticks grow with the
			// width: 10 days shown at 500 px become 20 days at 1000 px.
			if (lastWidth > 0 && Width > 0 && Width != lastWidth && resizeType != ResizingType.StartAndStopLocked)
			{
				// The anchor is the fraction of the span whose time keeps its place. With
				// StopLocked the stop stays and, in the example, the start moves back 10 days;
				// CenterLocked keeps the middle. Types without a case keep the start.
				double anchor = 0;
				switch (resizeType)
				{
					case ResizingType.StopLocked: anchor = 1; break;
					case ResizingType.CenterLocked: anchor = 0.5; break;
					case ResizingType.TwoThirdsSpan: anchor = 2.0 / 3; break;
				}
				// The calculation works in visible ticks, so hidden hours and days do not count
				// toward the span; TrueTime turns tick offsets back into times.
				long visible = nonLinearTime.VisibleTime(startTime, stopTime);
				long newVisible = (long)((double)visible * Width / lastWidth);
				DateTime anchorTime = nonLinearTime.TrueTime(startTime, (long)(visible * anchor));
				DateTime newStart = nonLinearTime.TrueTime(anchorTime, -(long)(newVisible * anchor));
				lastWidth = Width;
				SetSpan(newStart, nonLinearTime.TrueTime(newStart, newVisible));
			}
			else
			{
				// Without a span change the marks are still rebuilt, since their pixel positions
				// depend on the width.
				if (Width > 0) lastWidth = Width;
				RecalculateMarkers();
			}
		}
		#endregion

		#region INonLinearTime
		public void HideHours(int[] hoursToHide) { nonLinearTime.HideHours(hoursToHide); ScaleChanged(); }
		public void ShowHours(int[] hoursToShow) { nonLinearTime.ShowHours(hoursToShow); ScaleChanged(); }
		public void HideDays(DayOfWeek[] daysToHide) { nonLinearTime.HideDays(daysToHide); ScaleChanged(); }
		public void ShowDays(DayOfWeek[] daysToShow) { nonLinearTime.ShowDays(daysToShow); ScaleChanged(); }
		public int[] VisibleHours { get { return nonLinearTime.VisibleHours; } }
		public DayOfWeek[] VisibleDays { get { return nonLinearTime.VisibleDays; } }
		public bool Exists(DateTime time) { return nonLinearTime.Exists(time); }
		#endregion

		#region look
		public Color SpanTextColor { get { return spanTextColor; } set { spanTextColor = value; Invalidate(); } }
		public Color ScaleMarkerColor { get { return scaleMarkerColor; } set { scaleMarkerColor = value; Invalidate(); } }
		public Color MarkerTextColor { get { return markerTextColor; } set { markerTextColor = value; Invalidate(); } }
		public Color FishEyeColor { get { return fishEyeColor; } set { fishEyeColor = value; Invalidate(); } }
		public Font MarkerTextFont { get { return markerTextFont; } set { markerTextFont = value; Invalidate(); } }
		public Font SpanTextFont { get { return spanTextFont; } set { spanTextFont = value; Invalidate(); } }
		public bool ShowWeekNumbers { get { return showWeekNumbers; } set { showWeekNumbers = value; ScaleChanged(); } }
		public bool UseDayNumbersNotWeeks { get { return useDayNumbersNotWeeks; } set { useDayNumbersNotWeeks = value; ScaleChanged(); } }

		/// <summary>
		/// The month (1-12) in which quarters and years start.
		/// </summary>
		public int FiscalYearStartMonth
		{
			get { return fiscalYearStartMonth; }
			set { fiscalYearStartMonth = Math.Min(Math.Max(value, 1), 12); ScaleChanged(); }
		}

		/// <summary>
		/// A magnified band in the middle third of the scale, drawn on FishEyeColor.
		/// </summary>
		public bool FishEyeenabled { get { return fishEyeenabled; } set { fishEyeenabled = value; ScaleChanged(); } }
		public FishEyeMagnification FishEyeMagnification { get { return fishEyeMagnification; } set { fishEyeMagnification = value; ScaleChanged(); } }
		#endregion

		#region mapping
		const double FishEyeWidth = 1.0 / 3;

		double Magnification
		{
			// 1 when the fish-eye is off, otherwise 1 plus the numeric value of
			// FishEyeMagnification.
			get { return fishEyeenabled ? 1 + (int)fishEyeMagnification : 1; }
		}

		/// <summary>
		/// The time fraction where the fish-eye band starts and the fraction of time it shows.
		/// </summary>
		void FishEyeBand(out double start, out double length)
		{
			// The band always takes a third of the width but only a third of the time divided by
			// the magnification, centred. At magnification 3 it shows 1/9 of the time, starting at
			// 4/9.
			length = FishEyeWidth / Magnification;
			start = (1 - length) / 2;
		}

		/// <summary>
		/// Maps a fraction of the visible time to a fraction of the width (piecewise linear when the
		/// fish-eye is on).
		/// </summary>
		double TimeFractionToPixelFraction(double f)
		{
			double m = Magnification;
			if (m == 1) return f;
			double a, wt;
			FishEyeBand(out a, out wt);
			// Time outside the band is spread over the remaining two thirds of the width; at
			// magnification 3 the factor is (2/3)/(8/9) = 0.75. So fraction 0.2 maps to 0.15, 0.5
			// maps to 0.5 (the band's centre) and 1 maps to 1, and the pieces meet at 1/3 and 2/3.
			double outside = (1 - FishEyeWidth) / (1 - wt);
			if (f < a) return f * outside;
			if (f < a + wt) return (1 - FishEyeWidth) / 2 + (f - a) * m;
			return (1 + FishEyeWidth) / 2 + (f - a - wt) * outside;
		}

		double PixelFractionToTimeFraction(double p)
		{
			double m = Magnification;
			if (m == 1) return p;
			double a, wt;
			FishEyeBand(out a, out wt);
			double outside = (1 - FishEyeWidth) / (1 - wt);
			// Reverses TimeFractionToPixelFraction piece by piece: pixel fraction 0.5 gives 4/9 +
			// (1/6)/3 = 0.5.
			if (p < (1 - FishEyeWidth) / 2) return p / outside;
			if (p < (1 + FishEyeWidth) / 2) return a + (p - (1 - FishEyeWidth) / 2) / m;
			return a + wt + (p - (1 + FishEyeWidth) / 2) / outside;
		}

		/// <summary>
		/// The x position of a time, in the coordinates of this control and of the time item area.
		/// </summary>
		public int TimeToPixel(DateTime t)
		{
			long span = nonLinearTime.VisibleTime(startTime, stopTime);
			if (span <= 0) return CalcLeft;
			double p = TimeFractionToPixelFraction((double)nonLinearTime.VisibleTime(startTime, t) / span) * CalcWidth;
			// The clamp keeps the int conversion in range for times far outside the span. A span
			// with no visible time puts every time at CalcLeft.
			return CalcLeft + (int)Math.Round(Math.Max(Math.Min(p, 1e9), -1e9));
		}

		/// <summary>
		/// The time at an x position; the inverse of TimeToPixel.
		/// </summary>
		public DateTime PixelToTime(int x)
		{
			long span = nonLinearTime.VisibleTime(startTime, stopTime);
			// No visible time or no width gives startTime.
			if (span <= 0 || CalcWidth <= 0) return startTime;
			double f = PixelFractionToTimeFraction((double)(x - CalcLeft) / CalcWidth);
			return nonLinearTime.TrueTime(startTime, (long)Math.Round(f * span));
		}
		#endregion

		#region markers
		/// <summary>
		/// The fine marks (lower row), each a DateScaleMark.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrayList ScaleMarkersLow { get { return scaleMarkersLow; } }

		/// <summary>
		/// The coarse marks (upper row), each a DateScaleMark.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ArrayList ScaleMarkersHigh { get { return scaleMarkersHigh; } }

		void RecalculateMarkers()
		{
			// Fresh lists are built and swapped in at the end, so a list read earlier from
			// ScaleMarkersLow or ScaleMarkersHigh keeps the old marks.
			ArrayList low = new ArrayList(), high = new ArrayList();
			long span = nonLinearTime.VisibleTime(startTime, stopTime);
			if (span > 0 && CalcWidth > 0)
			{
				// With the fish-eye on, the span is cut where the band starts and ends, and each
				// part gets its own resolution. The band has more pixels per tick, so it gets
				// finer marks.
				if (fishEyeenabled)
				{
					double a, wt;
					FishEyeBand(out a, out wt);
					DateTime t1 = nonLinearTime.TrueTime(startTime, (long)(span * a));
					DateTime t2 = nonLinearTime.TrueTime(startTime, (long)(span * (a + wt)));
					AddArea(low, high, startTime, t1, DateScaleMark.AreaEnum.NormalFirst);
					AddArea(low, high, t1, t2, DateScaleMark.AreaEnum.FishEye);
					AddArea(low, high, t2, stopTime, DateScaleMark.AreaEnum.NormalSecond);
				}
				else
					AddArea(low, high, startTime, stopTime, DateScaleMark.AreaEnum.NormalFirst);
			}
			scaleMarkersLow = low;
			scaleMarkersHigh = high;
		}

		void AddArea(ArrayList low, ArrayList high, DateTime from, DateTime to, DateScaleMark.AreaEnum area)
		{
			long ticks = nonLinearTime.VisibleTime(from, to);
			int pixels = TimeToPixel(to) - TimeToPixel(from);
			// Areas with no visible time or no pixels get no marks.
			if (ticks <= 0 || pixels <= 0) return;
			// The lower row's resolution comes from pixels per tick and the minimum distance; the
			// upper row is one step coarser.
			NonLinearTime.TimeResolution lowRes = nonLinearTime.CalculateResolution((double)pixels / ticks, MinMarkerDistance);
			AddMarks(low, lowRes, from, to, area, true);
			AddMarks(high, Coarser(lowRes), from, to, area, false);
		}

		/// <summary>
		/// The resolution of the upper row for a given lower row.
		/// </summary>
		static NonLinearTime.TimeResolution Coarser(NonLinearTime.TimeResolution r)
		{
			// Examples: hours6 maps to days and weeks maps to months. Years100, and any value
			// without a case, fall to years1000.
			switch (r)
			{
				case NonLinearTime.TimeResolution.secondsBy10: return NonLinearTime.TimeResolution.seconds;
				case NonLinearTime.TimeResolution.seconds:
				case NonLinearTime.TimeResolution.seconds10: return NonLinearTime.TimeResolution.minutes;
				case NonLinearTime.TimeResolution.minutes:
				case NonLinearTime.TimeResolution.minutes10: return NonLinearTime.TimeResolution.hours;
				case NonLinearTime.TimeResolution.hours:
				case NonLinearTime.TimeResolution.hours3:
				case NonLinearTime.TimeResolution.hours6: return NonLinearTime.TimeResolution.days;
				case NonLinearTime.TimeResolution.days:
				case NonLinearTime.TimeResolution.weeks: return NonLinearTime.TimeResolution.months;
				case NonLinearTime.TimeResolution.months:
				case NonLinearTime.TimeResolution.quarters: return NonLinearTime.TimeResolution.years;
				case NonLinearTime.TimeResolution.years: return NonLinearTime.TimeResolution.years10;
				case NonLinearTime.TimeResolution.years10:
				case NonLinearTime.TimeResolution.years20: return NonLinearTime.TimeResolution.years100;
				default: return NonLinearTime.TimeResolution.years1000;
			}
		}

		/// <summary>
		/// Adds one mark for each interval of the resolution that shows between from and to. A mark's
		/// PixelMidMark is where its interval starts and PixelFarBox where it ends.
		/// </summary>
		void AddMarks(ArrayList list, NonLinearTime.TimeResolution res, DateTime from, DateTime to, DateScaleMark.AreaEnum area, bool longIntervall)
		{
			// Floor aligns the first interval to the resolution, so the first mark may start
			// before from; its box is clipped to from.
			DateTime d = Floor(from, res);
			// At most 2000 marks are made per row and area.
			for (int n = 0; d < to && n < 2000; n++)
			{
				DateTime next;
				// Next can run past the end of DateTime's range; that interval then ends at
				// MaxValue, and the loop stops after it.
				try { next = Next(d, res); }
				catch (ArgumentOutOfRangeException) { next = DateTime.MaxValue; }
				DateTime boxStart = d < from ? from : d, boxStop = next > to ? to : next;
				// Intervals lying wholly in hidden time, such as a hidden day, get no mark.
				if (nonLinearTime.VisibleTime(boxStart, boxStop) > 0)
					list.Add(new DateScaleMark(Format(res), Label(d, res, longIntervall), TimeToPixel(boxStart), TimeToPixel(boxStop),
						d, res, area, longIntervall));
				if (next == DateTime.MaxValue) break;
				d = next;
			}
		}

		DateTime Floor(DateTime t, NonLinearTime.TimeResolution res)
		{
			switch (res)
			{
				case NonLinearTime.TimeResolution.secondsBy10: return new DateTime(t.Ticks - t.Ticks % (TimeSpan.TicksPerSecond / 10));
				case NonLinearTime.TimeResolution.seconds: return new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerSecond);
				case NonLinearTime.TimeResolution.seconds10: return new DateTime(t.Ticks - t.Ticks % (10 * TimeSpan.TicksPerSecond));
				case NonLinearTime.TimeResolution.minutes: return new DateTime(t.Ticks - t.Ticks % TimeSpan.TicksPerMinute);
				case NonLinearTime.TimeResolution.minutes10: return new DateTime(t.Ticks - t.Ticks % (10 * TimeSpan.TicksPerMinute));
				case NonLinearTime.TimeResolution.hours: return t.Date.AddHours(t.Hour);
				case NonLinearTime.TimeResolution.hours3: return t.Date.AddHours(t.Hour / 3 * 3);
				case NonLinearTime.TimeResolution.hours6: return t.Date.AddHours(t.Hour / 6 * 6);
				case NonLinearTime.TimeResolution.days: return t.Date;
				// Goes back to the last StartOfWeek: a Thursday, with weeks starting on Monday,
				// goes back (4 - 1 + 7) % 7 = 3 days.
				case NonLinearTime.TimeResolution.weeks: return t.Date.AddDays(-(((int)t.DayOfWeek - (int)StartOfWeek + 7) % 7));
				case NonLinearTime.TimeResolution.months: return new DateTime(t.Year, t.Month, 1);
				case NonLinearTime.TimeResolution.quarters:
					// Quarters start in FiscalYearStartMonth and every third month after it, and
					// the double modulo keeps the offset non-negative. Month 2 with a fiscal start
					// of 4 gives ((-2 % 3) + 3) % 3 = 1, so the quarter starts in month 1.
					return new DateTime(t.Year, t.Month, 1).AddMonths(-(((t.Month - fiscalYearStartMonth) % 3 + 3) % 3));
				default:
					// Year steps start at the fiscal-year start on or before t, then move back to
					// a year number divisible by the step.
					int years = YearsOf(res);
					DateTime y = new DateTime(t.Year, fiscalYearStartMonth, 1);
					if (y > t) y = y.AddYears(-1);
					return y.AddYears(-(((y.Year % years) + years) % years));
			}
		}

		static int YearsOf(NonLinearTime.TimeResolution res)
		{
			switch (res)
			{
				case NonLinearTime.TimeResolution.years10: return 10;
				case NonLinearTime.TimeResolution.years20: return 20;
				case NonLinearTime.TimeResolution.years100: return 100;
				case NonLinearTime.TimeResolution.years1000: return 1000;
				default: return 1;
			}
		}

		static DateTime Next(DateTime d, NonLinearTime.TimeResolution res)
		{
			switch (res)
			{
				case NonLinearTime.TimeResolution.secondsBy10: return d.AddTicks(TimeSpan.TicksPerSecond / 10);
				case NonLinearTime.TimeResolution.seconds: return d.AddSeconds(1);
				case NonLinearTime.TimeResolution.seconds10: return d.AddSeconds(10);
				case NonLinearTime.TimeResolution.minutes: return d.AddMinutes(1);
				case NonLinearTime.TimeResolution.minutes10: return d.AddMinutes(10);
				case NonLinearTime.TimeResolution.hours: return d.AddHours(1);
				case NonLinearTime.TimeResolution.hours3: return d.AddHours(3);
				case NonLinearTime.TimeResolution.hours6: return d.AddHours(6);
				case NonLinearTime.TimeResolution.days: return d.AddDays(1);
				case NonLinearTime.TimeResolution.weeks: return d.AddDays(7);
				case NonLinearTime.TimeResolution.months: return d.AddMonths(1);
				case NonLinearTime.TimeResolution.quarters: return d.AddMonths(3);
				default: return d.AddYears(YearsOf(res));
			}
		}

		static TimeStrEnum Format(NonLinearTime.TimeResolution res)
		{
			// The comparisons treat TimeResolution as ordered from fine to coarse.
			if (res >= NonLinearTime.TimeResolution.years) return TimeStrEnum.Year;
			if (res == NonLinearTime.TimeResolution.quarters) return TimeStrEnum.Quarter;
			if (res == NonLinearTime.TimeResolution.months) return TimeStrEnum.Month;
			if (res == NonLinearTime.TimeResolution.weeks) return TimeStrEnum.Week;
			if (res == NonLinearTime.TimeResolution.days) return TimeStrEnum.Day;
			if (res >= NonLinearTime.TimeResolution.hours) return TimeStrEnum.Hour;
			if (res >= NonLinearTime.TimeResolution.minutes) return TimeStrEnum.Minute;
			return TimeStrEnum.Second;
		}

		/// <summary>
		/// The label of a mark. The lower row is short; the upper row names the whole interval.
		/// </summary>
		string Label(DateTime d, NonLinearTime.TimeResolution res, bool lowerRow)
		{
			switch (Format(res))
			{
				case TimeStrEnum.Year: return d.ToString("yyyy");
				// Months are counted from the fiscal start: month 5 with a start of 4 is Q1, and
				// month 3 with a start of 4 is 11 months on, so Q4.
				case TimeStrEnum.Quarter: return "Q" + ((((d.Month - fiscalYearStartMonth) % 12 + 12) % 12) / 3 + 1);
				case TimeStrEnum.Month: return d.ToString(lowerRow ? "MMM" : "MMMM yyyy");
				case TimeStrEnum.Week:
					// Week numbers are shown only when enabled and when NonLinearTime returns a
					// positive number; otherwise the label is the week's first day.
					if (showWeekNumbers && nonLinearTime.WeekNumber(d) > 0) return "W" + nonLinearTime.WeekNumber(d);
					return d.ToString("d MMM");
				case TimeStrEnum.Day:
					if (!lowerRow) return d.ToString("ddd d MMM yyyy");
					return useDayNumbersNotWeeks ? d.Day.ToString() : d.ToString("ddd");
				case TimeStrEnum.Hour: return lowerRow ? d.ToString("HH") : d.ToString("HH:00 ddd d MMM");
				case TimeStrEnum.Minute: return d.ToString("HH:mm");
				default: return res == NonLinearTime.TimeResolution.secondsBy10 ? d.ToString("ss.f") : d.ToString("HH:mm:ss");
			}
		}
		#endregion

		#region drawing
		protected override void OffscreenDrawing(Graphics G)
		{
			// The height is split in three: span text on top, coarse marks in the middle, and fine
			// marks below, which also take any remainder.
			int rowHeight = CalcHeight / 3;
			Rectangle all = new Rectangle(CalcLeft, CalcTop, CalcWidth, CalcHeight);
			// The fish-eye background covers both mark rows over the middle third of the width,
			// where the band is drawn.
			if (fishEyeenabled)
			{
				int x1 = CalcLeft + (int)(CalcWidth * (1 - FishEyeWidth) / 2), x2 = CalcLeft + (int)(CalcWidth * (1 + FishEyeWidth) / 2);
				using (SolidBrush b = new SolidBrush(fishEyeColor))
					G.FillRectangle(b, x1, CalcTop + rowHeight, x2 - x1, CalcHeight - rowHeight);
			}
			using (Pen pen = new Pen(scaleMarkerColor))
			using (SolidBrush textBrush = new SolidBrush(markerTextColor))
			{
				G.DrawLine(pen, all.Left, all.Top + rowHeight, all.Right, all.Top + rowHeight);
				G.DrawLine(pen, all.Left, all.Top + 2 * rowHeight, all.Right, all.Top + 2 * rowHeight);
				G.DrawLine(pen, all.Left, all.Bottom - 1, all.Right, all.Bottom - 1);
				DrawRow(G, scaleMarkersHigh, all, all.Top + rowHeight, rowHeight, pen, textBrush);
				DrawRow(G, scaleMarkersLow, all, all.Top + 2 * rowHeight, CalcHeight - 2 * rowHeight, pen, textBrush);
			}

			using (SolidBrush spanBrush = new SolidBrush(spanTextColor))
			{
				ViewDateInformationArgs info = new ViewDateInformationArgs();
				// The span text starts 18 px in, right of the 16 px wide backward pan button; a
				// handler may move, change or suppress it.
				info.Pos = new Point(CalcLeft + 18, CalcTop + 1);
				info.Text = startTime.ToString("g") + " - " + stopTime.ToString("g");
				info.Font = spanTextFont;
				info.Brush = spanBrush;
				info.ContinueDraw = true;
				if (OnViewDateInformation != null)
					OnViewDateInformation(this, info);
				if (info.ContinueDraw)
					G.DrawString(info.Text, info.Font, info.Brush, info.Pos);
			}
		}

		void DrawRow(Graphics G, ArrayList marks, Rectangle all, int top, int height, Pen pen, Brush textBrush)
		{
			StringFormat centered = new StringFormat(StringFormatFlags.NoWrap);
			centered.Alignment = StringAlignment.Center;
			foreach (DateScaleMark mark in marks)
			{
				DateScalerDrawBoxesEventArgs boxArgs = new DateScalerDrawBoxesEventArgs();
				boxArgs.G = G;
				boxArgs.DateScaleMark = mark;
				boxArgs.ContinueDraw = true;
				if (OnDateScalerDrawBoxes != null)
					OnDateScalerDrawBoxes(this, boxArgs);
				// ContinueDraw set to false by OnDateScalerDrawBoxes drops only the mark's line,
				// not its label. No line is drawn at or left of the left edge.
				if (boxArgs.ContinueDraw && mark.PixelMidMark > all.Left)
					G.DrawLine(pen, mark.PixelMidMark, top, mark.PixelMidMark, top + height);

				// Labels are centred over the visible part of their box and are skipped when none
				// of it shows.
				int left = Math.Max(mark.PixelMidMark, all.Left), right = Math.Min(mark.PixelFarBox, all.Right);
				DateScalerDrawStringEventArgs textArgs = new DateScalerDrawStringEventArgs();
				textArgs.G = G;
				textArgs.LongIntervall = mark.LongIntervall;
				textArgs.Font = markerTextFont;
				textArgs.Brush = textBrush;
				textArgs.pos = new Point((left + right) / 2, top + 1);
				textArgs.DateTime = mark.Date;
				textArgs.Resolution = mark.Resolution;
				textArgs.OutputText = mark.Text;
				textArgs.ContinueDraw = true;
				if (OnDateScalerDrawString != null)
					OnDateScalerDrawString(this, textArgs);
				if (textArgs.ContinueDraw && right > left)
					G.DrawString(textArgs.OutputText, textArgs.Font, textArgs.Brush, textArgs.pos, centered);
			}
		}

		/// <summary>
		/// Nothing is drawn over the offscreen image.
		/// </summary>
		protected override void UpdateForeground(Graphics G)
		{
		}

		/// <summary>
		/// Prints the scale into the page rectangle; the marks are laid out for it and laid out again
		/// for the screen in PrintEnd.
		/// </summary>
		public override void PrintPage(Graphics G, Rectangle Margins)
		{
			base.PrintPage(G, Margins);
			// Marks are placed through TimeToPixel from CalcLeft and CalcWidth, so they are
			// rebuilt after the base call and before drawing.
			RecalculateMarkers();
			OffscreenDrawing(G);
		}

		public override void PrintEnd()
		{
			base.PrintEnd();
			RecalculateMarkers();
		}
		#endregion
	}
}
