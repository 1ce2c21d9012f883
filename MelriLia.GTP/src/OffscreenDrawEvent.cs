/*
 * Declares the handler signature that takes an OffscreenDraw and an OffscreenDrawArgs.
 */
namespace MelriLia.GTP
{
	public delegate void OffscreenDrawEvent( OffscreenDraw aOffscreenDraw, OffscreenDrawArgs e);

}
