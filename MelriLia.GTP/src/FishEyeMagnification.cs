namespace MelriLia.GTP
{
	/// <summary>
	/// Ten fish-eye zoom steps, M1 being the lowest; None draws the fish-eye band 1:1.
	/// </summary>
	public enum FishEyeMagnification{None,M1,M2,M3,M4,M5,M6,M7,M8,M9,M10};
}
