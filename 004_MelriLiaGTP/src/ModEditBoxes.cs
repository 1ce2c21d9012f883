using System.ComponentModel;
using System.Windows.Forms;


namespace MelriLia.GTP
{
	/// <summary>Textbox for normal text-entry but additionally allowing same keys as are allowed within a grid-cell.
	/// 'Same Keys' meaning Tab and ShifTab
	/// </summary>
	[ToolboxItem(false)]
	public class ModTextBox : System.Windows.Forms.TextBox
	{
		internal ModTextBox() {}

		#region Standard Overrides
		/// <summary>
		/// Claiming Tab as an input key stops it from moving focus, so it reaches KeyDown handlers
		/// as it does in a grid cell. Only plain Tab matches; with a modifier the key data differs
		/// and goes to the base.
		/// </summary>
		protected override bool IsInputKey(Keys key) 
		{
			switch (key) 
			{ 
				case System.Windows.Forms.Keys.Tab:         
					return true; 
			}

			return base.IsInputKey(key); 
		}
		#endregion
	}
	[ToolboxItem(false)]
	public class ModDateTimePicker : System.Windows.Forms.DateTimePicker
	{
		internal ModDateTimePicker() {}

		#region Standard Overrides
		/// <summary>
		/// Same Tab handling as ModTextBox, for the date picker.
		/// </summary>
		protected override bool IsInputKey(Keys key) 
		{
			switch (key) 
			{ 
				case System.Windows.Forms.Keys.Tab:         
					return true; 
			}

			return base.IsInputKey(key); 
		}
		#endregion
	}

}
