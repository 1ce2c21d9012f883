namespace MelriLia.GTP
{
	/// <summary>
	/// What changes the visible time span of the DateScaler.
	/// </summary>
	public enum DateScalerChangeKind{StartTime,StopTime,Span}
}
