using System;
using System.Windows;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for calling a user defined GDI+ drawing funktion
  /// for day items in a calendar
  /// </summary>
  public class Calendar_UserDrawArgs : EventArgs
  {
    /// <summary>
    /// For creating instances of this class
    /// </summary>
    public Calendar_UserDrawArgs()
    {
    }

    /// <summary>
    /// Reference to the current calendar entry (with day, reason
    /// CalendarEntryKind, and eventually predefined GDI+ Backcolor)
    /// </summary>
    public CalendarEntry CalendarEntry;

    /// <summary>
    /// The rectangle (in client coordinates of the grid control) to be drawn
    /// Use this rectangle to check, if you want to draw something
    /// </summary>
    public Rectangle Rectangle;
    
    /// <summary>
    /// the graphic object to be drawn into
    /// </summary>
    public Graphics G;
    
    /// <summary>
    /// set this value to true, if you want the default calendar
    /// drawing implementation to draw to the rectangle (if set to false)
    /// </summary>
    public bool GoOn;

    /// <summary>
    /// reference to the calendar draw area
    /// </summary>
    public CalendarDrawArea CalendarDrawArea;

    /// <summary>
    /// reference to the TimeItem, which represent the render area
    /// </summary>
    public TimeItem TimeItem;
  }
}
