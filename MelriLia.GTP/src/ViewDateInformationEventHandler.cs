/*
 * Declares the handler signature that takes a DateScaler and a ViewDateInformationArgs.
 */
namespace MelriLia.GTP
{
	public delegate void ViewDateInformationEventHandler(DateScaler dateScaler,ViewDateInformationArgs e);
}
