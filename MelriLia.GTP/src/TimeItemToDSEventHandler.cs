/*
 * Declares the handler signature that takes a TimeItemDataConnect and a TimeItemAndDSArgs.
 */
namespace MelriLia.GTP
{
	public delegate void TimeItemToDSEventHandler(TimeItemDataConnect aTimeItemDataConnect,TimeItemAndDSArgs args);
}
