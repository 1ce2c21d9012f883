/*
 * A combo box that marks Tab as an input key, so the control receives Tab itself instead of focus
 * moving.
 */
using System.Windows.Forms;

namespace MelriLia.GTP
{
	internal class ComboBox_Ex : ComboBox
	{
		public ComboBox_Ex()
		{
			PreviewKeyDown += new PreviewKeyDownEventHandler(ComboBox_Ex_PreviewKeyDown);
		}

		private void ComboBox_Ex_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode!=Keys.Tab)
				return;

			e.IsInputKey=true;				
		}
	}
}
