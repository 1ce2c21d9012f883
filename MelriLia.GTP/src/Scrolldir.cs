namespace MelriLia.GTP
{
	/// <summary>
	/// The auto-scroll directions, as the bit mask that OffscreenDraw's mouse-move handler builds.
	/// </summary>
	[System.Flags]
	public enum Scrolldir{left=1,right=2,up=4,down=8}
}
