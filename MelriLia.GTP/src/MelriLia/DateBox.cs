using System;
using System.Windows.Forms;

namespace MelriLia
{
    public class DateBox
    {
        DateTime date;
        DateTimePicker editBox;

        public string ToString(string formatString) {   return date.ToString(formatString); }

        public DateTimePicker Edit()
        {            
            editBox = new DateTimePicker();
            // HH is the 24-hour clock. The checkbox lets the user leave the date unset.
            editBox.CustomFormat = "MMMM dd, yyyy - dddd, HH:mm";
            editBox.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            editBox.ShowCheckBox = true;

            return editBox;
        }
    }
}
