namespace MelriLia.GTP
{
	/// <summary>
	/// The part of a bar that stays fixed while it is resized. The DateScaler uses it for the point of
	/// its visible span that keeps its pixel when its width changes; TwoThirdsSpan keeps the time two
	/// thirds into the span.
	/// </summary>
	public enum ResizingType{StartAndStopLocked,StartLocked,StopLocked,CenterLocked,TwoThirdsSpan}
}
