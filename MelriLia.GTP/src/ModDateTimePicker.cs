/*
 * Date picker that treats Tab as an input key, so Tab reaches its key handlers instead of moving
 * focus; other keys keep the base behavior.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace MelriLia.GTP
{
    [ToolboxItem(false)]
    public class ModDateTimePicker:DateTimePicker
    {
        internal ModDateTimePicker() { }

        protected override bool IsInputKey(Keys key)
        {
            switch (key)
            {
                case Keys.Tab:
                    return true;
            }
            return base.IsInputKey(key);
        }
    }
}
