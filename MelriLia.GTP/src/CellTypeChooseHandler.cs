/*
 * Declares the handler signature that takes a Grid and a CellTypeChooseEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void CellTypeChooseHandler(Grid grid,CellTypeChooseEventArgs cellTypeChoose);
}
