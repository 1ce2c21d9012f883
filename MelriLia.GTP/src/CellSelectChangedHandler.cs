/*
 * Declares the handler signature that takes a Cell and a CellSelectChangedEventArgs.
 */
namespace MelriLia.GTP
{
	public delegate void CellSelectChangedHandler(Cell cell,CellSelectChangedEventArgs cellSelectChanged);
}
