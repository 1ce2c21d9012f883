namespace MelriLia.GTP
{
	/// <summary>
	/// Design-time nag, shown through the licence provider.
	/// </summary>
	internal static class NaggerLogic
	{
		internal static void ActuallyNag()
		{
			LicenseProvider.ShowNag();
		}
	}
}
