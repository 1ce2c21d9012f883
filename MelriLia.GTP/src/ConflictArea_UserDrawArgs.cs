using System;
using System.Windows;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for calling a user defined GDI+ drawing funktion
  /// </summary>
  public class ConflictArea_UserDrawArgs : System.EventArgs
  {     
    

    /// <summary>
    /// use this constructor to create a instance of this class
    /// </summary>
    public ConflictArea_UserDrawArgs(): base()
    {    
    }
    

    /// <summary>
    /// reference reference Conflict area to draw
    /// </summary>
    public ConflictArea ConflictArea;

    /// <summary>
    /// The rectangle (in client coordinates of the grid control) to be drawn
    /// Use this rectangle to check, if you want to draw something
    /// </summary>
    public Rectangle Rectangle;

    /// <summary>
    /// the graphic object to be drawn into
    /// </summary>
    public Graphics G;
  }
}
