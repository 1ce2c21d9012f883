/*
 * Text box that marks Tab as an input key through its PreviewKeyDown event, so Tab is delivered to
 * key handling instead of moving focus.
 */
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel;

namespace MelriLia.GTP
{
    [ToolboxItem(false)]
    public class ModTextBox : TextBox
    {
        internal ModTextBox()
        {
            // If the unmanaged-code demand throws, the exception is swallowed and the Tab handler
            // is never attached, leaving the default Tab behavior.
            try
            {
                SecurityPermission sp = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
                sp.Demand();
                SetUpPreviewKeyDown();
            }
            catch { }
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Tab:
                    e.IsInputKey = true;
                    return;
            }
        }

        protected void SetUpPreviewKeyDown()
        {
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(OnPreviewKeyDown);
        }
    }
}
