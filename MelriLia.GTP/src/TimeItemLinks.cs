/*
 * Keeps the links between pairs of time items and draws each one as a connector with an arrowhead.
 * The link overload of Draw takes both items' drawing rectangles, stands in a zero-width rectangle
 * 25 pixels away when one of them has Top -1, picks left or right edge midpoints from the link
 * style, and passes the two points to the point-to-point Draw. That overload renders the path as
 * straight segments, a Z shape or a Bezier curve. AddLink asks the time item area to repaint,
 * DropLink does not.
 */
using System;
using System.Collections;
using System.Drawing;
namespace MelriLia.GTP
{
  public class TimeItemLinks
  {
    internal Gantt gantt;
    private ArrayList list = new ArrayList();
    internal TimeItemLinks(Gantt aGantt)
    {
      gantt = aGantt;
    } //TimeItemLinks

    /// <summary>
    /// Remove the passed link from the Gantt.
    /// </summary>
    public void DropLink(TimeItemLink aLink)
    {
      list.Remove(aLink);
    } //DropLink

    /// <summary>
    /// true gives the left edge midpoint, false the right; e.g. Y 40 and height 20 give y 50.
    /// </summary>
    private Point PointFromRect(Rectangle rect , bool startNotStop)
    {
      if (startNotStop)
        return new Point(rect.Left, rect.Y + rect.Height / 2);
      return new Point(rect.Right, rect.Y + rect.Height / 2);
    }

    /// <summary>
    /// This will draw a line from a starting and a destination rectangle
    /// </summary>
    internal void Draw(Graphics g, TimeItemLink aLink)
    {
      Rectangle startRect = aLink.Start.DrawRect();
      Rectangle targetRect = aLink.Target.DrawRect();
      // With both rectangles at Top -1 nothing is drawn.
      if (startRect.Top == -1 && targetRect.Top == -1) return;
      if (startRect.Top == -1)
      {
        switch (aLink.TimeItemLinkStyle)
        {
          case TimeItemLinkStyle.StartToStart:
          case TimeItemLinkStyle.StopToStart:
            // A zero-width rectangle 25 pixels left of the target's left edge, with the target's
            // top and bottom, so the line arrives from the left; e.g. a target left of 200 gives x
            // 175 for either edge choice.
            startRect = Rectangle.FromLTRB(targetRect.Left - 25, targetRect.Top, targetRect.Left - 25, targetRect.Bottom);
            break;
          case TimeItemLinkStyle.StartToStop:
          case TimeItemLinkStyle.StopToStop:
            startRect = Rectangle.FromLTRB(targetRect.Right + 25, targetRect.Top, targetRect.Right + 25, targetRect.Bottom);
            break;
        }//case
      } //if
      if (targetRect.Top == -1)
      {
        switch (aLink.TimeItemLinkStyle)
        {
          case TimeItemLinkStyle.StartToStart:
          case TimeItemLinkStyle.StartToStop:
            // Built from startRect, which by now is either the real start rectangle or, had both
            // been -1, never reached.
            targetRect = Rectangle.FromLTRB(startRect.Left - 25, startRect.Top, startRect.Left - 25, startRect.Bottom);
            break;
          case TimeItemLinkStyle.StopToStart:
          case TimeItemLinkStyle.StopToStop:
            targetRect = Rectangle.FromLTRB(startRect.Right + 25, startRect.Top, startRect.Right + 25, startRect.Bottom);
            break;
        }//case
      }//if
      Point start = new Point();
      Point target = new Point();
      switch (aLink.TimeItemLinkStyle)
      {
        case TimeItemLinkStyle.StartToStart:
          start = PointFromRect(startRect,true);
          target = PointFromRect(targetRect,true);
          break;
        case TimeItemLinkStyle.StartToStop:
          start = PointFromRect(startRect, true);
          target = PointFromRect(targetRect, false);
          break;
        case TimeItemLinkStyle.StopToStart:
          start = PointFromRect(startRect,false);
          target = PointFromRect(targetRect,true);
          break;
        case TimeItemLinkStyle.StopToStop:
          start = PointFromRect(startRect,false);
          target = PointFromRect(targetRect,false);
          break;
      }//case
      // For styles other than ZStyle the end point moves to the target's bottom edge when the
      // start is lower on screen and to its top edge when higher, so the line ends on the item's
      // edge; equal Y keeps the midpoint.
      if (aLink.TimeItemLinkDrawStyle != TimeItemLinkDrawStyle.ZStyle)
      {
        if (start.Y > target.Y)
          target.Y = targetRect.Bottom;
        else
          if (start.Y < target.Y)
            target.Y = targetRect.Top;
      }//if
      Draw(g, start, target,aLink);    
    }//Draw

    /// <summary>
    /// This will draw a line from a TimeItem and a given point.
    /// </summary>
    internal void Draw(Graphics g, TimeItem startingTimeItem, Point targetPoint)
    {
      Rectangle startRect = startingTimeItem.DrawRect();
      // The line leaves the left edge midpoint of the item and, without a link, uses the default
      // style and pen.
      Draw(g, new Point(startRect.Left, startRect.Y + startRect.Height / 2), targetPoint);    
    }//Draw

    /// <summary>
    /// This will draw a line from a starting and a destination point.
    /// </summary>
    internal void Draw(Graphics g, Point sp, Point tp)
    {
      Draw(g, sp, tp, null);
    }//Draw

    /// <summary>
    /// This will draw a line from a starting and a destination point.
    /// </summary>
    internal void Draw(Graphics g, Point sp, Point tp,TimeItemLink aLink)
    {
      // A null link means Straight style with a black 2 pixel pen.
      TimeItemLinkDrawStyle tis = TimeItemLinkDrawStyle.Straight;
      int XDelta = 0;
      if (aLink != null) tis = aLink.TimeItemLinkDrawStyle;
      switch (tis)
      {
        case TimeItemLinkDrawStyle.ZStyle:
          // XDelta places the vertical leg: halfway for ZStyle, e.g. sp.X 100 and tp.X 300 give
          // 100, a turn at x 200; Straight and Nurb put it at tp.X.
          XDelta = (tp.X - sp.X) / 2;
          break;
        case TimeItemLinkDrawStyle.Straight:
          XDelta = tp.X - sp.X;
          break;
        case TimeItemLinkDrawStyle.Nurb:
          XDelta = tp.X - sp.X;
          break;
      }//case
      Pen pen;
      if (aLink != null) pen = new Pen(aLink.Color, aLink.Width);
      else pen = new Pen(Color.Black, 2);

      if (tis != TimeItemLinkDrawStyle.Nurb)
      {
        // Horizontal from sp, vertical at sp.X + XDelta, horizontal to tp; for Straight the last
        // segment has zero length, so the line arrives vertically.
        g.DrawLine(pen, sp.X, sp.Y, sp.X + XDelta, sp.Y);
        g.DrawLine(pen, sp.X + XDelta, sp.Y, sp.X + XDelta, tp.Y);
        g.DrawLine(pen, sp.X + XDelta, tp.Y, tp.X, tp.Y);
        if (tis == TimeItemLinkDrawStyle.ZStyle)
        {
          // The ZStyle arrow ends horizontally, so its triangle points along x; i flips it when
          // the line runs right to left.
          int i = 1;
          if (sp.X > tp.X) i = -1;
          var pnt = new Point[]{tp,
                        new Point(tp.X - 3 * i,tp.Y - 3),
                                new Point(tp.X - 3 * i, tp.Y + 3)};
          g.DrawPolygon(pen, pnt);
          g.FillPolygon(pen.Brush, pnt);
        }
        else
          if (tis == TimeItemLinkDrawStyle.Straight)
          {
            // The Straight arrow ends vertically, so its triangle points along y; i flips it when
            // the line runs upward.
            int i = 1;
            if (sp.Y > tp.Y) i = -1;
            var pnt = new Point[]{tp,
                        new Point(tp.X - 3,tp.Y - 3 * i),
                                new Point(tp.X + 3, tp.Y - 3 * i)};
            g.DrawPolygon(pen, pnt);
            g.FillPolygon(pen.Brush, pnt);
          }//if
      }
      else
      {
        int i = 1;
        if (sp.Y > tp.Y) i = -1;
        var pnt = new Point[]{tp,
                        new Point(tp.X - 3,tp.Y - 3 * i),
                                new Point(tp.X + 3, tp.Y - 3 * i)};
        // The second control point equals tp, so the curve leaves sp horizontally and turns down
        // or up into tp, which is why the arrowhead is the vertical one.
        g.DrawBezier(pen, sp, new Point(sp.X + XDelta, sp.Y), new Point(sp.X + XDelta, tp.Y), tp);
        g.DrawPolygon(pen, pnt);
        g.FillPolygon(pen.Brush, pnt);
      }//if
      pen.Dispose();
    }//Draw

    /// <summary>
    /// The new link is stored and the time item area is invalidated so it shows on the next paint.
    /// </summary>
    public TimeItemLink AddLink(TimeItem aStart, TimeItem aTarget)
    {
      var til = new TimeItemLink(this, aStart, aTarget);
      list.Add(til);
      gantt.TimeItemArea.Invalidate();
      return til;
    } //AddLink

    public int Count
    {
      get { return list.Count; }
    }

    public TimeItemLink this[int Index]
    {
      get { return list[Index] as TimeItemLink; }
    }

  }//TimeItemLinks
}
