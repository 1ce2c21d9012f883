namespace MelriLia.GTP
{
	/// <summary>
	/// The part of a bar that stays fixed while it is resized.
	/// </summary>
	public enum ResizingType{StartAndStopLocked,StartLocked,StopLocked,CenterLocked}
}
