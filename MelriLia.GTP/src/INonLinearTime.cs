/*
 * Declares an internal contract for hiding and showing hours and weekdays between lower and upper
 * bounds, with a start-of-week setting and an Exists test for one time.
 */
using System;

namespace MelriLia.GTP
{
	internal interface INonLinearTime
	{
		void HideHours(int[] hoursToHide);
		void HideDays(System.DayOfWeek[] daysToHide);
		int[] VisibleHours{get;}
		void ShowHours(int[] hoursToShow);
		void ShowDays(System.DayOfWeek[] daysToShow);
		System.DayOfWeek[] VisibleDays{get;}
		System.DateTime LowerBound{set;get;}
		System.DateTime UpperBound{set;get;}
		System.DayOfWeek StartOfWeek{set;get;}
		bool Exists(System.DateTime time);
	}

}
