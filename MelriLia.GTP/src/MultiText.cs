/*
 * Cell content that draws its value as wrapped, multi-line text and edits it in a multi-line text
 * box placed over the cell. Editing starts from a double-click or a typed character through
 * InitEdit, which builds the box, registers it as the grid's current editor and hooks its key
 * events. The KeyDown handler commits, discards or forwards keys, and fSupressKey tells the next
 * KeyPress to drop the character of a key already handled there. The value lives in the inherited
 * Value, read and written through Text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

namespace MelriLia.GTP
{
    /// <summary>
    /// Represents content of sort MultiText. Values from it are drawed with more 
    /// than one text stings. And such TextBox is shown in EditMode and allows to edit
    /// multiple strings
    /// </summary>
    public class MultiText : ContentEntity, IClipboardInteraction
    {
        public string Text
        {
            get { return Value as string; }
            set { Value = value; }
        }

        /// <summary>
        /// Backed by the grid's current editor rather than a field; the getter yields null whenever
        /// that editor is absent or is not a TextBox.
        /// </summary>
        public TextBox EditBox
        {
            get { return owner.GridControl.CurrentEditor as TextBox; }
            set { owner.GridControl.SetCurrentEditor(value, owner); }
        }

        /// <summary>
        /// Height is measured with wrapping at the cell content width, so long text yields a taller
        /// result rather than a wider one.
        /// </summary>
        internal override int Height(Graphics g)
        {
            return (int)g.MeasureString(Text, Layout.Font, owner.CellContentRect.Width,
                Layout.TextFormatRightLeftSupport(owner.RightToLeft)).Height;
        }

        internal override void Draw(Graphics g, Rectangle r)
        {
            // Selected cells use the selected font color on screen, but printing always uses the
            // normal color.
            if (owner.Selected && !owner.GridControl.IsPrinting)
                using (SolidBrush brush = new SolidBrush(Layout.FontColorSelected))
                    g.DrawString(Text, Layout.Font, brush, r,
                        Layout.TextFormatRightLeftSupport(owner.RightToLeft));
            else
                using (SolidBrush brush = new SolidBrush(Layout.FontColor))
                    g.DrawString(Text, Layout.Font, brush, r,
                        Layout.TextFormatRightLeftSupport(owner.RightToLeft));
        }

        internal void InitEdit()
        {
            EditBox = new TextBox();

            EditBox.Multiline = true;
            EditBox.AcceptsReturn = true;
            EditBox.AcceptsTab = true;
            EditBox.WordWrap = true;
            EditBox.Bounds = LimitRect;
            EditBox.AutoSize = false;
            EditBox.BorderStyle = BorderStyle.None;
            EditBox.Text = Text;
            EditBox.Font = Layout.Font;

            switch (owner.Layout.HorzAlign)
            {
                case StringAlignment.Far:
                    EditBox.TextAlign = HorizontalAlignment.Right;
                    break;
                case StringAlignment.Near:
                    EditBox.TextAlign = HorizontalAlignment.Left;
                    break;
                case StringAlignment.Center:
                    EditBox.TextAlign = HorizontalAlignment.Center;
                    break;
            }

            // KeyPress relies on fSupressKey to swallow the character of a key already acted on in
            // KeyDown.
            EditBox.KeyPress += new KeyPressEventHandler(EditBox_KeyPress);
            EditBox.KeyDown += new KeyEventHandler(EndEdit);
            owner.GridControl.Controls.Add(EditBox);

            // Focus is called only if the UI permission demand passes; a failed demand is
            // swallowed and Focus is skipped.
            try
            {
                UIPermission ui = new UIPermission(PermissionState.Unrestricted);
                ui.Demand();
                EditBox.Focus();
            }
            catch { }
        }

        internal override void Edit(MouseEventArgs me)
        {
            // Only a double-click opens the editor, and only if the before-edit event allows it;
            // the existing text starts fully selected.
            if (me.Clicks == 2)
            {
                if (DoBeforeEditEvent())
                {
                    InitEdit();
                    EditBox.SelectAll();
                }
            }
        }

        internal override void Edit(Char c)
        {
            // Escape never opens the editor. Enter opens with the existing text selected; any other
            // character replaces the text and leaves the caret after it.
            if (c != (char)Keys.Escape && DoBeforeEditEvent())
            {
                InitEdit();
                if (c == '\r')
                {
                    EditBox.Text = Text;
                    EditBox.SelectAll();
                }
                else
                {
                    EditBox.Text = c.ToString();
                    EditBox.SelectionStart = 1;
                    EditBox.SelectionLength = 0;
                }
            }
        }

        /// <summary>
        /// The flag is cleared after one use, so only the character of the key handled in KeyDown
        /// is dropped.
        /// </summary>
        private void EditBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (fSupressKey)
            {
                fSupressKey = false;
                e.Handled = true;
            }
        }

        private bool fSupressKey = false;

        /// <summary>
        /// Static, so the setting applies to every MultiText; when true, Enter inserts a newline
        /// through AcceptsReturn, and when false, Enter commits and closes the editor.
        /// </summary>
        private static bool enterIsInputKey = true;
        public static bool EnterIsInputKey
        {
            get { return enterIsInputKey; }
            set { enterIsInputKey = value; }
        }

        /// <summary>
        /// Keys are checked in order: arrows step the pick-value window when it is visible, Enter
        /// there takes its current value, and otherwise Enter, Tab and Escape end the edit.
        /// </summary>
        private void EndEdit(object sender, KeyEventArgs ke)
        {
            if (this.Cell.GridControl.EditPickValueWindowVisible() &&
                (ke.KeyCode == Keys.Up || ke.KeyCode == Keys.Down))
            {
                this.Cell.GridControl.EditPickValueWindow.Step(ke.KeyCode);
                ke.Handled = true;
                fSupressKey = true;
            }
            else if (this.Cell.GridControl.EditPickValueWindowVisible() &&
                ke.KeyCode == Keys.Return)
            {
                String value = this.Cell.GridControl.EditPickValueWindow.CurrentValue();
                // An empty pick value falls through to the normal Enter rule, committing only when
                // Enter is not an input key.
                if (value != null && value != "")
                {
                    EditBox.Text = value;
                    EditBox.Select(EditBox.Text.Length, 0);
                    fSupressKey = true;
                    ke.Handled = true;
                }
                else
                {
                    if (!EnterIsInputKey)
                    {
                        // A refused before-end-edit event skips storing the text, but the editor
                        // is still removed.
                        if (DoBeforeEndEditEvent())
                        {
                            Text = EditBox.Text;
                        }
                        DeInit(EditBox);
                        EditBox = null;
                    }
                }
            }
            else if (!EnterIsInputKey && ke.KeyCode == Keys.Return)
            {
                if (DoBeforeEndEditEvent())
                {
                    Text = EditBox.Text;
                }
                DeInit(EditBox);
                EditBox = null;
            }
            else if (ke.KeyCode == Keys.Tab)
            {
                if (DoBeforeEndEditEvent())
                {
                    Text = EditBox.Text;
                }
                DeInit(EditBox);
                EditBox = null;
                // The Tab key is then passed to the grid's own key handling.
                this.Cell.GridControl.OnKeyDown(this, ke);
            }
            else if (ke.KeyCode == Keys.Escape)
            {
                // Escape removes the editor without writing its text back, discarding the edit.
                DeInit(EditBox);
                EditBox = null;
            }
        }

        internal override void EndEdit()
        {
            // InEndEdit guards against nested calls while an end-edit is in progress; the finally
            // block resets the guard even if DeInit or the event throws.
            if (!InEndEdit())
            {
                EnterEndEdit();

                try
                {
                    if (EditBox != null)
                    {
                        if (DoBeforeEndEditEvent())
                            Text = EditBox.Text;
                        DeInit(EditBox);
                        EditBox = null;
                    }
                }
                finally
                {
                    LeaveEndEdit();
                }
            }
        }

        public MultiText(Cell owner) { this.owner = owner; }
        internal override int GetDesiredSize(Graphics g, Rectangle cellContentRect)
        {
            // Measures the text on one unwrapped line with unlimited width; the appended X adds
            // one character of slack and gives empty text a nonzero width.
            return (int)Math.Round(
                g.MeasureString(Text + "X", Layout.Font, new SizeF(Int32.MaxValue, cellContentRect.Height),
                Layout.TextFormatRightLeftSupportNoWrap(owner.RightToLeft)).Width);
        }

        public void PasteValueFromClipboard()
        {
            // StartEdit may decline to open this box, so the clipboard text is written only when
            // the grid's current editor is this cell's editor.
            this.Cell.StartEdit();
            if (this.Cell.GridControl.CurrentEditor != null &&
                this.Cell.GridControl.CurrentEditor == EditBox)
            {
                EditBox.Text = Clipboard.GetText();
            }
        }

        public void CopyToClipboard()
        {
            // Null or empty text leaves the clipboard unchanged.
            if (Text != null && Text != "")
                Clipboard.SetText(Text);
        }
    }
}
