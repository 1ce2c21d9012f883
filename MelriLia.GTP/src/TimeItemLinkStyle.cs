/*
 * Declares four link styles, StartToStart through StopToStop.
 */
namespace MelriLia.GTP
{
	public enum TimeItemLinkStyle{StartToStart,StartToStop,StopToStart,StopToStop};

}
