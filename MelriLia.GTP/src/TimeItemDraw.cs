/*
 * Paints one time item into a given rectangle with GDI+, using the settings of a TimeItemLayout.
 * Draw can paint a shadow first, then builds a brush for the chosen BrushKind and passes it with a
 * frame pen to DrawTime, which chooses the outline shape from the TimeItemStyle. When the item is
 * selected, Select then paints corner handles over the same rectangle. Draw disposes every brush
 * and pen it creates before it returns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	public class TimeItemDraw
	{

		/// <summary>
		/// This procedure draws a TimeItem at the passed-in coords.
		/// </summary>
    public static void Draw(Graphics G, TimeItem aTimeItem, Rectangle rect, bool selected, TimeItemLayout aTimeItemLayout)
    {
      if (aTimeItemLayout.Shadow) //First we draw the shadow
      {
        Brush shadowBrush = new SolidBrush(aTimeItemLayout.ShadowColor);
        Pen shadowPen = new Pen(Color.Black);
        // The item rectangle loses 2 pixels on the right and bottom so that the shadow, shifted 2
        // pixels down and right, ends where the item first ended; e.g. 0,0–100,20 becomes
        // 0,0–98,18 and the shadow covers 2,2–100,20.
        rect = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right - 2, rect.Bottom - 2);
        Rectangle shadowRect = Rectangle.FromLTRB(rect.Left + 2, rect.Top + 2, rect.Right + 2, rect.Bottom + 2);
        // The shadow goes through DrawTime so it has the same shape as the item; the item is
        // painted afterwards and hides all of the shadow but its offset edge.
        DrawTime(G, aTimeItem, shadowRect, aTimeItemLayout, shadowBrush, shadowPen);
        shadowBrush.Dispose();
        shadowPen.Dispose();
      }
      Brush brush = null;
      Pen pen = new Pen(aTimeItemLayout.FrameColor);
      // Zero or negative sizes are raised to 1 pixel; a LinearGradientBrush cannot be built on an
      // empty rectangle.
      if (rect.Height <= 0) rect.Height = 1;
      if (rect.Width <= 0) rect.Width = 1;
      // A BrushKind with no case here leaves brush null, and then neither the fill nor the frame
      // is drawn, though selection handles still are.
      switch (aTimeItemLayout.BrushKind)
      {
        case BrushKind.Solid:
          brush = new SolidBrush(aTimeItemLayout.Color); break;
        case BrushKind.HatchBrush:
          brush = new HatchBrush(aTimeItemLayout.HatchStyle, aTimeItemLayout.Color,aTimeItemLayout.GradientColor); break;
        case BrushKind.GradientHorizontal:
          // The gradient brushes span the item rectangle, so the colour runs from Color to
          // GradientColor across this one item.
          brush = new LinearGradientBrush(rect, aTimeItemLayout.Color, aTimeItemLayout.GradientColor,LinearGradientMode.Horizontal); break;
        case BrushKind.GradientDiagonal:
          brush = new LinearGradientBrush(rect, aTimeItemLayout.Color, aTimeItemLayout.GradientColor, LinearGradientMode.ForwardDiagonal); break;
        case BrushKind.GradientVertical:
          brush = new LinearGradientBrush(rect, aTimeItemLayout.Color, aTimeItemLayout.GradientColor, LinearGradientMode.Vertical); break;
      }
      if (brush != null && pen != null) DrawTime(G, aTimeItem, rect, aTimeItemLayout, brush, pen);
      if (brush != null) brush.Dispose();
      pen.Dispose();
      // When a shadow is on, the handles use the shrunk rectangle, so they sit on the item and not
      // on the shadow.
      if (selected) Select(G, rect, aTimeItemLayout);
    } //Draw



    protected static void DrawTime(Graphics G, TimeItem aTimeItem, Rectangle rect, TimeItemLayout aTimeItemLayout, Brush brush, Pen pen)
    {
      // A style with no case here draws nothing.
      switch (aTimeItemLayout.TimeItemStyle)
      {
        case TimeItemStyle.Span: {
            // spanHeight is half the height and snipSize is the width of a tip, capped at a
            // quarter of the width; e.g. a 100 x 20 rectangle gives spanHeight 10 and snipSize
            // min(20/3 = 6, 25) = 6.
            int spanHeight = rect.Height / 2;
            int snipSize = Math.Min(2 * spanHeight / 3, (rect.Right - rect.Left) / 4);
            // The outline is a bar over the top half with a downward point near each end; each tip
            // sits snipSize in from its edge and reaches the bottom.
            Point[] points = new [] {
                            new Point(rect.Left, rect.Top),
                            new Point(rect.Right, rect.Top),
                            new Point(rect.Right,rect.Bottom - spanHeight),
                            new Point(rect.Right - snipSize, rect.Bottom),
                            new Point(rect.Right - 2 * snipSize, rect.Bottom - spanHeight),
                            new Point(rect.Left + 2 * snipSize, rect.Bottom - spanHeight),
                            new Point(rect.Left + snipSize, rect.Bottom),
                            new Point(rect.Left, rect.Bottom - spanHeight),
                            new Point(rect.Left, rect.Top)};

            G.FillPolygon(brush, points);
            G.DrawPolygon(pen, points);
            break;
          } //0,TimeItemStyle.Span
        case TimeItemStyle.SpanWithTimeInPoint: {
            int spanHeight = rect.Height / 2;
            int snipSize = Math.Min(2 * spanHeight / 3, (rect.Right - rect.Left) / 4);
            // The rectangle widens by snipSize on each side, which puts the two tips exactly on
            // the item's original left and right x positions; snipSize is still taken from the
            // unwidened width.
            rect.Location = new Point(rect.Left - snipSize, rect.Top);
            rect.Width = rect.Width + snipSize * 2;
            Point[] points = new [] {
                            new Point(rect.Left, rect.Top),
                            new Point(rect.Right, rect.Top),
                            new Point(rect.Right,rect.Bottom - spanHeight),
                            new Point(rect.Right - snipSize, rect.Bottom),
                            new Point(rect.Right - 2 * snipSize, rect.Bottom - spanHeight),
                            new Point(rect.Left + 2 * snipSize, rect.Bottom - spanHeight),
                            new Point(rect.Left + snipSize, rect.Bottom),
                            new Point(rect.Left, rect.Bottom - spanHeight),
                            new Point(rect.Left, rect.Top)};
            G.FillPolygon(brush, points);
            G.DrawPolygon(pen, points);
            break;
          } //1, TimeItemStyle.SpanWithTimeInPoint
        case TimeItemStyle.Square: {
            G.FillRectangle(brush, rect);
            G.DrawRectangle(pen, rect);
            break;
          }//2,TimeItemStyle.Square
        case TimeItemStyle.Romb: {
            // The diamond's corners are the midpoints of the four sides.
            int withHeight = rect.Height / 2;
            int withWidth = rect.Width / 2;
            Point[] points = new [] {
                            new Point(rect.Left + withWidth, rect.Top),
                            new Point(rect.Right, rect.Top+withHeight),
                            new Point(rect.Left+withWidth,rect.Bottom),
                            new Point(rect.Left,rect.Top+withHeight),
                            new Point(rect.Left+withWidth, rect.Top)};
            G.FillPolygon(brush, points);
            G.DrawPolygon(pen, points);
            break;
          } //3,TimeItemStyle.Romb
        case TimeItemStyle.LineWEnd: {
            // Two 5 pixel wide end caps joined by a bar cut in by a third of the height from top
            // and bottom; e.g. height 30 gives withHeight 10, so the bar runs from Top+10 to
            // Bottom-10.
            int withHeight = rect.Height / 3;
            Point[] points = new [] {
                            new Point(rect.Left,rect.Top),
                            new Point(rect.Left + 5, rect.Top),
                            new Point(rect.Left + 5, rect.Top + withHeight),
                            new Point(rect.Right - 5, rect.Top + withHeight),
                            new Point(rect.Right - 5,rect.Top),
                            new Point(rect.Right, rect.Top),
                            new Point(rect.Right, rect.Bottom),
                            new Point(rect.Right - 5,rect.Bottom),
                            new Point(rect.Right - 5, rect.Bottom - withHeight),
                            new Point(rect.Left+5,rect.Bottom - withHeight),
                            new Point(rect.Left + 5,rect.Bottom),
                            new Point(rect.Left, rect.Bottom),
                            new Point(rect.Left,rect.Top) };
            G.FillPolygon(brush, points);
            G.DrawPolygon(pen, points);
            break;
          } //4,TimeItemStyle.LineWEnd
        case TimeItemStyle.Image: {
            // Brush and pen are unused; the image is drawn at the top-left corner only when an
            // image list exists and the index is below its image count.
            if (aTimeItem.Gantt.ImageList != null && aTimeItemLayout.ImageIndex < aTimeItem.Gantt.ImageList.Images.Count) aTimeItem.Gantt.ImageList.Draw(G, rect.Left, rect.Top, aTimeItemLayout.ImageIndex);
            break;
          } //TimeItemStyle.Image
        case TimeItemStyle.User: {
            // The Gantt draws this style itself in the given rectangle; brush and pen are unused.
            aTimeItem.Gantt.DoUserDrawGanttTime(G, rect, aTimeItem);
            break;
          } //TimeItemStyle.User
      } //switch
    } //DrawTime

    /// <summary>
    /// Fills four 4 x 4 squares inset 1 pixel from each corner of rect; e.g. the top-left one spans
    /// Left+1 to Left+5.
    /// </summary>
    public static void Select(Graphics G, Rectangle rect, TimeItemLayout aTimeItemLayout)
    {
      Brush selectHandleBrush = new SolidBrush(aTimeItemLayout.SelectHandles);
      //Top-Left
      Rectangle rectHandles = Rectangle.FromLTRB(rect.Left + 1, rect.Top + 1, rect.Left + 5, rect.Top + 5);
      G.FillRectangle(selectHandleBrush, rectHandles);
      //Bottom-Left
      rectHandles = Rectangle.FromLTRB(rect.Left + 1, rect.Bottom - 5, rect.Left + 5, rect.Bottom - 1);
      G.FillRectangle(selectHandleBrush, rectHandles);
      //Top-Right
      rectHandles = Rectangle.FromLTRB(rect.Right - 5, rect.Top + 1, rect.Right - 1, rect.Top + 5);
      G.FillRectangle(selectHandleBrush, rectHandles);
      //Bottom-Right
      rectHandles = Rectangle.FromLTRB(rect.Right - 5, rect.Bottom - 5, rect.Right - 1, rect.Bottom - 1);
      G.FillRectangle(selectHandleBrush, rectHandles);
      selectHandleBrush.Dispose();
    }//Select
	}//TimeItemDraw
}//namespace
