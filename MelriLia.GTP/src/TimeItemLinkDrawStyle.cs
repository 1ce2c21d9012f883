/*
 * Declares three link draw styles: ZStyle, Straight and Nurb.
 */
namespace MelriLia.GTP
{
	public enum TimeItemLinkDrawStyle{ZStyle,Straight,Nurb};

}
