/*
 * Declares five mouse move kinds, from none through linkCreate.
 */
namespace MelriLia.GTP
{
	public enum MouseMoveKind{none,move,resizew,resizee,linkCreate};
}
