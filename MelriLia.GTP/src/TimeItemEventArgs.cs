using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  ///<summary>
  /// Class for sending data with the TimeItemDrag, TimeItemReSize, TimeItemClicked and TimeItemResized events
  ///</summary> 
  public class TimeItemEventArgs: EventArgs 
  {
    /// <summary>
    /// The TimeItem, thats the action occures on
    /// </summary>
    public TimeItem TimeItem;
    
    /// <summary>
    /// X mouse Positon in Client coordinates of render area
    /// </summary>
    public int x;

    /// <summary>
    /// Y mouse Positon in Client coordinates of render area
    /// </summary>
    public int  y;

    /// <summary>
    /// The row, the timeitem has been dragged to (event gets only called if row has to be changed)
    /// </summary>
    public GanttRow  NewGanttRow;

    /// <summary>
    /// Time beyond configured drag time (targettime - drag start time)
    /// </summary>
    public System.TimeSpan  Diff;

    /// <summary>
    /// set the TimeItem you want to link from (LinkActionFrom etc..)
    /// if you want to link from multiple source timeitems to a single targettimeitem
    /// call linkaction one by one for each source timeitem, and call the last time with your current timeitem
    /// </summary>
    public TimeItem LinkTargetTimeItem;

    /// <summary>
    /// set this member to false, to prevent this action
    /// </summary>
    public bool Allow;

    /// <summary>
    /// the graphic object to be drawn into
    /// </summary>
    public Graphics G;
    
    /// <summary>
    /// the rectangle in client coordiates, that is to be drawn
    /// </summary>
    public Rectangle Rect;

    /// <summary>
    /// the region the BoundingRectangle element
    /// </summary>
    public Region BoundingRegion;
    
    /// <summary>
    /// the BoundingRectangle, that surrounds the (region of the) TimeItem.
    /// </summary>
    public Rectangle BoundingRectangle;

    /// <summary>
    /// when links are under edit: this is the TimeItemLink under edit
    /// </summary>
    public TimeItemLink LinkUnderEdit;

    /// <summary>
    /// true, if the timeitem is actually rendered as a shadow (path) form for an
    /// actual active moving timeitem
    /// </summary>
    public bool IsShadow;

    /// <summary>
    /// the property value that is going to be changed
    /// </summary>
    public DateTime TimeItemPropertyChange_NewValue;

    /// <summary>
    /// the property value that is going to be changed (y-value)
    /// </summary>
    public TimeSpan TimeItemPropertyChange_NewLengthValue;
  }
}
