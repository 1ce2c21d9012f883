/*
 * Declares the handler signature that takes a Gantt and a CollisionDetectEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void CollisionDetectEvent(Gantt aGantt, CollisionDetectEventArgs e);
}
