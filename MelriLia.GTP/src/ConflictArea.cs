namespace MelriLia.GTP
{
	/// <summary>
	/// An area where time items conflict (see ConflictArea_UpdateArgs and ConflictArea_UserDrawArgs).
	/// </summary>
	public class ConflictArea{}

	/// <summary>
	/// How a ConflictArea changed.
	/// </summary>
	public enum ConflictAreaUpdateKind{Added,Changed,Removed}

	/// <summary>
	/// An entry drawn in a calendar (see Calendar_UserDrawArgs).
	/// </summary>
	public class CalendarEntry{}

	/// <summary>
	/// The area of a calendar that is being drawn (see Calendar_UserDrawArgs).
	/// </summary>
	public class CalendarDrawArea{}
}
