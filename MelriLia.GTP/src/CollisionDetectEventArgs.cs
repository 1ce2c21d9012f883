using System;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for call back when collision detect occurs
  /// </summary>
  public class CollisionDetectEventArgs : System.EventArgs
  {  
    /// <summary>
    /// reference to GanttRow where collision occured on
    /// </summary>
    public GanttRow     GanttRow;

    /// <summary>
    /// reference to TimeDistinctItem, that belongs to collision detect
    /// </summary>
    public TimeDistinctItem TimeDistinctItem;
  }
}
