namespace MelriLia.GTP
{
	/// <summary>
	/// Cell content that can copy its value to, and paste it from, the clipboard.
	/// </summary>
	public interface IClipboardInteraction
	{
		void PasteValueFromClipboard();
		void CopyToClipboard();
	}
}
