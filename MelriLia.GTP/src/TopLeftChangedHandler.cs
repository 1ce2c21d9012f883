/*
 * Declares the handler signature that takes only a Cell.
 */
namespace MelriLia.GTP
{
	public delegate void TopLeftChangedHandler(Cell cell);
}
