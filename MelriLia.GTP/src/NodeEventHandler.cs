/*
 * Declares two handler signatures: one takes a Grid and a NodeEventArgs, the other takes only a
 * GridNode.
 */
namespace MelriLia.GTP
{
	public delegate void NodeEventHandler(Grid aGrid,NodeEventArgs e);

	public delegate void NodeExpandStatusHandler(GridNode node);

}
