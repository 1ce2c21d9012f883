namespace MelriLia.GTP
{
	/// <summary>
	/// The label format of a date scale mark.
	/// </summary>
	public enum TimeStrEnum{Year,Quarter,Month,Week,Day,Hour,Minute,Second}
}
