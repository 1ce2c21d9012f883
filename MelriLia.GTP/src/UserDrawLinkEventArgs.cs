using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for call back when draw link between row target time item and current time item detect occurs
  /// </summary>
  public class UserDrawLinkEventArgs : EventArgs
  {
    ///<summary>
    /// The raster graphic object to be drawn into
    ///</summary> 
    public Graphics G;

    ///<summary>
    /// Start Point  (left bottom) where or from changes the link
    /// (may be this start point will changed to another position if link arrow is reconfigured)
    ///(See Gantt.LinkArrowMarkSize property)
    ///</summary>
    public Point StartPoint;

    ///<summary>
    /// Target Point (right top) where or from changes the link
    /// (may be this start point will changed to another position if link arrow is reconfigured)
    /// (See Gantt.LinkArrowMarkSize property)
    ///</summary> 
    public Point TargetPoint;

    ///<summary>
    /// The Link that is to draw
    ///</summary> 
    public TimeItemLink Link;

    /// <summary>
    /// BoundingRectangle taken from DrawLink which may be assigned.
    /// </summary>
    public Region BoundingRegion;


  }
}
