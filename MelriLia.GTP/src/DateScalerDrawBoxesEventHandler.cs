/*
 * Declares the handler signature that takes a DateScaler and a DateScalerDrawBoxesEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void DateScalerDrawBoxesEventHandler(DateScaler dateScaler,DateScalerDrawBoxesEventArgs e);
}
