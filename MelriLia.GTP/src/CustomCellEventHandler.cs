/*
 * Declares the handler signature that takes a Grid and a CustomCellEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void CustomCellEventHandler(Grid aGrid,CustomCellEventArgs e);
}
