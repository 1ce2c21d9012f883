using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Offscreen draw for Time Area 
  /// </summary>
  public class TimeAreaOffscreenDraw : OffscreenDraw
  {    
    internal Gantt gantt;
    internal bool currentlyDrawingForground = false;

    /// <summary>
    /// offscreen draw background
    /// </summary>
    /// <param name="G"></param>
    protected override void OffscreenBackgroundDrawing(Graphics G)
    {
      // The scaler and grid are refreshed first, so the background is drawn against their current
      // state.
      if (gantt.DateScaler.IsInvalidated) 
        gantt.DateScaler.Refresh();
      if (gantt.Grid.IsInvalidated) 
        gantt.Grid.Refresh();

      gantt.DrawTimeItemsBackground(G, gantt.Grid.GridStructure.TopNode, null);
    }

    /// <summary>
    /// offscreen draw (actual drawing)
    /// </summary>
    /// <param name="G"></param>
    protected override void OffscreenDrawing(Graphics G)
    {
      gantt.DrawTimeItems(G, gantt.Grid.GridStructure.TopNode, null);
    }

    protected override void UpdateForeground(Graphics G)
    {
      // This flag is true only while DrawForegroundTimeItems runs.
      currentlyDrawingForground = true;
      gantt.DrawForegroundTimeItems(G);
      currentlyDrawingForground = false;
    }

    /// <summary>
    /// print a page
    /// </summary>
    /// <param name="G"></param>
    /// <param name="Margins"></param>
    public override void PrintPage(Graphics G, Rectangle Margins)
    {
      // Drawing order is base page, item backgrounds, user background handlers, items, then user
      // foreground handlers. Only rows from ganttPrintStartRow up to, but not including,
      // ganttPrintStopBeforeRow are printed.
      base.PrintPage(G, Margins);

      gantt.DrawTimeItemsBackground(G, gantt.ganttPrintStartRow, gantt.ganttPrintStopBeforeRow);

      CallOnOffscreenPaintBackground(G);      

      gantt.DrawTimeItems(G, gantt.ganttPrintStartRow, gantt.ganttPrintStopBeforeRow);     

      CallOnOffscreenPaintForeground(G);

    }

    /// <summary>
    /// perform autoscroll (just a hook)
    /// </summary>
    /// <param name="ScrollDir"></param>
    internal override void PerformAutoScroll(int ScrollDir)
    {
      // Passes the scroll direction on unchanged.
      gantt.AutoScrollTimeItemArea(ScrollDir);
    }
  }
}
