/*
 * Declares the handler signature that takes a Grid and a BeforeEditEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void EditCellHandler(Grid grid,BeforeEditEventArgs beforeEdit);
}
