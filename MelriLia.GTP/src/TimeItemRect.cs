/*
 * Holds a TimeItem together with a Rectangle in two internal fields.
 */
using System.Drawing ;

namespace MelriLia.GTP
{
	internal class TimeItemRect
	{
		public TimeItemRect()
		{
		}
		internal TimeItem ti ;
		internal Rectangle rect ;

	}
}
