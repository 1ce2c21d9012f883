using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	/// <summary>
	/// Routes the offscreen, foreground, print and autoscroll hooks to the owning gantt, which must
	/// be assigned before any drawing starts.
	/// </summary>
	public class TimeAreaOffscreenDraw : OffscreenDraw
	{
		internal Gantt gantt;
		internal bool currentlyDrawingForground;
		
		protected override void OffscreenDrawing(Graphics G)
		{
			gantt.DrawTimeItems(G,gantt.Grid.GridStructure.TopNode,null);
		}
		
		protected override void UpdateForeground(Graphics G)
		{
			// Raised only while foreground items are drawn, so code called from there can tell
			// which pass it is in.
			currentlyDrawingForground = true;
			gantt.DrawForegroundTimeItems(G);
			currentlyDrawingForground = false;
		}
		
		public override void PrintPage(Graphics G, Rectangle Margins)
		{
			// The base page is drawn first so the time items for the current print row range land
			// on top of it.
			base.PrintPage(G,Margins);
			gantt.DrawTimeItems(G,gantt.ganttPrintStartRow,gantt.ganttPrintStopBeforeRow);
		}
		
		internal override void PerformAutoScroll(int ScrollDir)
		{
			gantt.AutoScrollTimeItemArea(ScrollDir);
		}
	}
}
