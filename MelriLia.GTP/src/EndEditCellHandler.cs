/*
 * Declares the handler signature that takes a Grid and a BeforeEndEditEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void EndEditCellHandler(Grid grid,BeforeEndEditEventArgs beforeEndEdit);
}
