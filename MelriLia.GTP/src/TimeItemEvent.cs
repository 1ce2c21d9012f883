/*
 * Declares the handler signature that takes a Gantt and a TimeItemEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void TimeItemEvent(Gantt aGantt, TimeItemEventArgs e);
}
