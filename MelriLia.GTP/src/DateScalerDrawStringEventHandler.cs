/*
 * Declares the handler signature that takes a DateScaler and a DateScalerDrawStringEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void DateScalerDrawStringEventHandler(DateScaler dateScaler,DateScalerDrawStringEventArgs e);
}
