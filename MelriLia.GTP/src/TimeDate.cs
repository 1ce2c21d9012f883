/*
 * Cell content whose Value holds a DateTime or a TimeSpan, drawn as a short date or a short time.
 * It edits in a date-time picker with a check box, where unchecked means empty and is stored as
 * tick 0. As with text cells, the picker is the grid's CurrentEditor, and the before-edit and
 * before-end-edit events can stop the edit or its commit.
 */
using System;
using System.Windows.Forms;
using System.Drawing ;

namespace MelriLia.GTP
{
	public class TimeDate : ContentEntity
	{
		internal TimeDate(Cell owner)
		{
			this.owner = owner;
		}

		public DateTime Time
		{
			get
			{
				// A TimeSpan becomes the DateTime with the same tick count, e.g. 2 hours reads as
				// 02:00 on the first day of year 1; any other Value, null included, is tick 0.
				if (Value is DateTime)
					return (DateTime) Value;
				if (Value is TimeSpan)
					return new DateTime(((TimeSpan)Value).Ticks);
				return new DateTime(0);
			}
			set
			{
				Value = value;
			}
		}

		public TimeSpan TimeSpan
		{
			get
			{
				if (Value is DateTime)
					return new TimeSpan(((DateTime)Value).Ticks);
				if (Value is TimeSpan)
					return (TimeSpan) Value;
				return new TimeSpan(0);
			}
			set
			{
				Value = value;
			}
		}

		public DateTimePicker EditBox
		{
			get
			{
				return owner.GridControl.CurrentEditor as DateTimePicker;
			}
			set
			{
				owner.GridControl.CurrentEditor = value;
			}
		}

		internal override int Height(Graphics g)
		{
			return 0;
		}

		internal override void Draw(Graphics g, Rectangle r)
		{
			// A tick count of 0 draws blank, so an empty cell and midnight of year 1 look the
			// same.
			String showStr = Time.ToShortDateString();
			if (!IsDateNotTime)
				showStr = Time.ToShortTimeString();
			if (Time.Ticks == 0)
				showStr = "";
			if (owner.Selected == true)
				g.DrawString(showStr, Layout.Font, SystemBrushes.HighlightText, r, Layout.TextFormatNoWrap);
			else
				using (SolidBrush brush = new SolidBrush(Layout.FontColor))
					g.DrawString(showStr, Layout.Font, brush, r, Layout.TextFormatNoWrap);
		}

		public bool IsDateNotTime
		{
			get
			{
				return isDateNotTime;
			}
			set
			{
				isDateNotTime = value;
			}
		}

		/// <summary>
		/// Defaults to showing and editing a date.
		/// </summary>
		bool isDateNotTime = true;

		internal void InitEdit()
		{
			EditBox = new ModDateTimePicker();
			if (!IsDateNotTime)
			{
				// Time mode uses an up-down spinner instead of a calendar drop-down.
				EditBox.Format = DateTimePickerFormat.Time;
				EditBox.ShowUpDown = true;
			}
			EditBox.Bounds = LimitRect;
			EditBox.Checked = true;
			// A TimeSpan is shown as that time of today, since the picker takes no date before 1753.
			if (Time.Ticks == 0)
				EditBox.Checked = false;
			else
				EditBox.Value = Value is TimeSpan ? DateTime.Today + TimeSpan : Time;
			EditBox.Font = Layout.Font;
			EditBox.ShowCheckBox = true;
			EditBox.KeyDown += new KeyEventHandler(CheckEndEdit);
			owner.GridControl.Controls.Add(EditBox);
			EditBox.Focus();
		}

		internal override void Edit(MouseEventArgs me)
		{
			if (me.Clicks == 2)
			{
				InitEdit();
				if (!DoBeforeEditEvent())
				{
					EditBox.Dispose();
					EditBox = null;
				}
			}
		}

		internal override void Edit(char c)
		{
			// The typed character is not put into the picker.
			InitEdit();
			if (!DoBeforeEditEvent())
			{
				EditBox.Dispose();
				EditBox = null;
			}
		}

		private void CheckEndEdit(object sender, KeyEventArgs ke)
		{
			// Enter and Tab commit; Escape drops the editor without saving; the grid takes the focus back either way.
			if (ke.KeyCode == Keys.Enter || ke.KeyCode == Keys.Tab)
			{
				EndEdit();
				owner.GridControl.Focus();
			}
			else
				if (ke.KeyCode == Keys.Escape)
			{
				EditBox.Dispose();
				EditBox = null;
				owner.GridControl.Focus();
			}
		}

		internal override void EndEdit()
		{
			if (EditBox != null)
			{
				if (DoBeforeEndEditEvent())
				{
					// Unchecked stores tick 0; a TimeSpan value stays a TimeSpan holding only the
					// picker's time of day; anything else, including an empty value, is stored as
					// a DateTime.
					if (!EditBox.Checked)
						Time = new DateTime(0);
					else if (Value is TimeSpan)
						TimeSpan = EditBox.Value.TimeOfDay;
					else
						Time = EditBox.Value;
				}
				EditBox.Dispose();
				EditBox = null;
			}
		}

	}
}
