/*
 * Declares the handler signature that takes a NodeDataConnect and a CellAndDSArgs.
 */
namespace MelriLia.GTP
{
	public delegate void CellToDSEventHandler(NodeDataConnect aNodeDataConnect,CellAndDSArgs args);
}
