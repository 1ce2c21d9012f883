/*
 * Builds a window holding one Gantt chart with a fixed three-week plan. CreateGantt sets the date
 * range and the columns, then AddRow creates tree nodes and fills their three cells by column
 * index, and AddItem puts one styled time item on each node's row, adding layers on demand. The
 * tests reuse CreateGantt and Start, so the rows, items and dates here are the fixture they
 * measure against. Main only hosts the chart in a form and runs the message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MelriLia.GTP;

namespace GanttExample
{
	/// <summary>
	/// The library's example: a form with a Gantt of three columns (the middle one the tree), nested
	/// rows with text, check-box and date cells, time items in several styles in two layers, texts on
	/// them and one link.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// The anchor day. Every due date and item time is an offset in days from it, and the tests
		/// compute their expected times from it as well.
		/// </summary>
		public static readonly DateTime Start = new DateTime(2024, 3, 4);

		public static Gantt CreateGantt()
		{
			Gantt gantt = new Gantt();
			gantt.Dock = DockStyle.Fill;
			gantt.DateScaler.StartTime = Start;
			// The scale shows 21 days, from Start up to Start plus 21 days.
			gantt.DateScaler.StopTime = Start.AddDays(21);
			gantt.GridWidth = 260;
			gantt.VerticalDayStripes = true;

			// The column order must match AddRow, which writes cell 0 as text, cell 1 as a bool
			// and cell 2 as a date. Only the first column is the tree column.
			AddColumn(gantt, "Task", CellType.SingleText, 110, true);
			AddColumn(gantt, "Done", CellType.BoolCheck, 45, false);
			AddColumn(gantt, "Due", CellType.TimeDate, 90, false);

			// A null parent makes a root node. The tests index the roots as Design, Build and
			// Test, and Design's children as Sketch and Review, so this order must be kept.
			GridNode design = AddRow(gantt, null, "Design", false, Start.AddDays(5));
			GridNode sketch = AddRow(gantt, design, "Sketch", true, Start.AddDays(2));
			GridNode review = AddRow(gantt, design, "Review", false, Start.AddDays(5));
			GridNode build = AddRow(gantt, null, "Build", false, Start.AddDays(14));
			GridNode parts = AddRow(gantt, build, "Parts", false, Start.AddDays(9));
			GridNode test = AddRow(gantt, null, "Test", false, Start.AddDays(18));

			// Day arguments are fractional offsets from Start. For example, Review runs from day 5
			// to day 5.5, which is half a day. Parts and Test go on layer 1, so AddItem adds a
			// layer to those rows first.
			AddItem(design, 0, 1, 6, Color.SteelBlue, Color.LightSteelBlue, BrushKind.GradientVertical, TimeItemStyle.Square, null);
			TimeItem sketchItem = AddItem(sketch, 0, 1, 3, Color.Orange, Color.Yellow, BrushKind.GradientHorizontal, TimeItemStyle.Square, null);
			AddItem(review, 0, 5, 5.5, Color.DarkRed, Color.Red, BrushKind.Solid, TimeItemStyle.Romb, null);
			AddItem(build, 0, 6, 14, Color.SeaGreen, Color.LightGreen, BrushKind.HatchBrush, TimeItemStyle.Span, "Build");
			TimeItem partsItem = AddItem(parts, 1, 7, 10, Color.Purple, Color.Plum, BrushKind.GradientDiagonal, TimeItemStyle.Square, "Parts");
			AddItem(test, 1, 14, 18, Color.Goldenrod, Color.Khaki, BrushKind.GradientVertical, TimeItemStyle.LineWEnd, "Test");
			// The link joins items on two different rows, Sketch and Parts.
			gantt.TimeItemLinks.AddLink(sketchItem, partsItem);
			return gantt;
		}

		static void AddColumn(Gantt gantt, string title, CellType type, int width, bool tree)
		{
			GridColumn column = gantt.Grid.Columns.AddNew(type);
			column.Title = title;
			column.Width = width;
			column.Tree = tree;
		}

		static GridNode AddRow(Gantt gantt, GridNode parent, string task, bool done, DateTime due)
		{
			// Adds the node at the root when there is no parent, and otherwise as the last child
			// of the parent.
			GridNode node = parent == null ? gantt.Grid.RootNodes.AddNode() : parent.SubNodes.AddNode();
			node.GetCell(0).Content.Value = task;
			node.GetCell(1).Content.Value = done;
			node.GetCell(2).Content.Value = due;
			return node;
		}

		static TimeItem AddItem(GridNode node, int layer, double startDay, double stopDay, Color color, Color gradient,
			BrushKind brush, TimeItemStyle style, string text)
		{
			GanttRow row = GanttRow.FromGridNode(node);
			// Adds layers until the index exists. For example, if the row has one layer and layer
			// is 1, exactly one layer is added.
			while (row.Layers.Count <= layer)
				row.Layers.AddLayer();
			TimeItem item = row.Layers[layer].AddNewTimeItem();
			item.Start = Start.AddDays(startDay);
			item.Stop = Start.AddDays(stopDay);
			// Each item gets its own new layout, so the colours and style set here change no other
			// item.
			item.TimeItemLayout = new TimeItemLayout();
			item.TimeItemLayout.Color = color;
			item.TimeItemLayout.GradientColor = gradient;
			item.TimeItemLayout.BrushKind = brush;
			item.TimeItemLayout.TimeItemStyle = style;
			item.TimeItemLayout.TopInset = 3;
			item.TimeItemLayout.BottomInset = 3;
			item.TimeItemLayout.SelectHandles = Color.Black;
			if (text != null)
			{
				// The text is added only when one is given. It is drawn in black and centred
				// vertically on the item.
				TimeItemText t = new TimeItemText();
				t.Text = text;
				item.TimeItemTexts.Add(t);
				t.TimeItemTextLayout.Color = Color.Black;
				t.TimeItemTextLayout.VertAlign = StringAlignment.Center;
			}
			return item;
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Form form = new Form();
			form.Text = "MelriLia.GTP example";
			form.Size = new Size(900, 400);
			form.Controls.Add(CreateGantt());
			Application.Run(form);
		}
	}
}
