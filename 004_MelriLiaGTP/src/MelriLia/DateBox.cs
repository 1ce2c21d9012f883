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
            // hh is the 12-hour clock. The checkbox lets the user leave the date unset.
            editBox.CustomFormat = "MMMM dd, yyyy - dddd, hh:mm";
            editBox.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            editBox.ShowCheckBox = true;

            return editBox;
        }
    }
}
