using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for calling a user defined GDI+ drawing funktion
  /// </summary>
  public class UserBrushCreateEventArgs : EventArgs
  {
    /// <summary>
    /// GDI+ Brush, that has to be created by user, if != null
    /// </summary>
    public Brush ReturnedBrush;

    /// <summary>
    /// true, if the created Brush has to be disposed after use
    /// </summary>
    public bool  DisposeAfterUse;

    /// <summary>
    /// use this constructor to create instances of class
    /// </summary>
    public UserBrushCreateEventArgs() : base()
    {
    }
    
    /// <summary>
    /// a reference to the TimeItem, which receives this drawing
    /// </summary>
    public TimeItem TimeItem;

    /// <summary>
    /// the associated calendar, which receives the drawing
    /// </summary>
    public TimeItemLayout TimeItemLayout;

    /// <summary>
    /// the rectangle, which is to be drawn into
    /// </summary>
    public Rectangle Rect;
  }
}
