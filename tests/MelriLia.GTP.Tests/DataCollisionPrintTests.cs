/*
 * Exercises binding grid rows and layer time items to DataTables in both directions, collision
 * detection in synchronous and background modes, and paged printing. Most tests start from
 * GanttDrawingTests.ExampleGantt. The binding tests first put that Gantt on a Form, because
 * binding needs a BindingContext. Tests that depend on a message loop show their forms and pump
 * Application.DoEvents while waiting.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MelriLia.GTP;
using Xunit;

namespace MelriLia.GTP.Tests
{
    public class DataCollisionPrintTests
    {
        /// <summary>A Gantt on a form, which gives it the BindingContext that data binding needs.</summary>
        static Gantt GanttOnAForm()
        {
            // The form is never shown. It only parents the Gantt so that binding has a context.
            Form form = new Form();
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            form.Controls.Add(gantt);
            return gantt;
        }

        [Fact]
        public void DataTableGivesOneNodePerRowAndEditsGoBothWays()
        {
            DataTable table = new DataTable("tasks");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Done", typeof(bool));
            table.Columns.Add("Takes", typeof(TimeSpan));
            table.Rows.Add("Plan", true, TimeSpan.FromHours(2));
            table.Rows.Add("Ship", false, TimeSpan.FromHours(1));
            Gantt gantt = GanttOnAForm();
            // Rows and columns from the example are cleared, so that with
            // AutoCreateColumnsFromDataset on, the columns come from the table alone. Setting the
            // data source then gives one node per table row.
            gantt.Grid.RootNodes.Clear();
            gantt.Grid.Columns.Clear();
            gantt.Grid.AutoCreateColumnsFromDataset = true;
            gantt.GridProperties.RootNodes_DataSource = table;

            // Two table rows give two root nodes, and the bool table column becomes a BoolCheck
            // grid column.
            Assert.Equal(2, gantt.Grid.RootNodes.Count);
            Assert.Equal("Ship", gantt.Grid.RootNodes[1].GetCell(0).Content.Value);
            Assert.Equal(true, gantt.Grid.RootNodes[0].GetCell(1).Content.Value);
            Assert.Equal(CellType.BoolCheck, gantt.Grid.Columns[1].Type);

            // An edit made in the grid is written into the matching table row.
            gantt.Grid.RootNodes[1].GetCell(0).Content.Value = "Deliver";
            Assert.Equal("Deliver", table.Rows[1]["Name"]);

            ((TimeDate)gantt.Grid.RootNodes[1].GetCell(2).Content).Time = new DateTime(2003, 1, 2, 13, 30, 0);
            // The cell's time was set to 13:30 on some date, and the TimeSpan column receives only
            // the time of day, 13:30.
            Assert.Equal(new TimeSpan(13, 30, 0), table.Rows[1]["Takes"]);

            // A row added to the table afterwards, with Takes left unset, appears as a third node.
            // The grid follows list changes and not just the first load.
            table.Rows.Add("Celebrate", false);
            Assert.Equal(3, gantt.Grid.RootNodes.Count);
            Assert.Equal("Celebrate", gantt.Grid.RootNodes[2].GetCell(0).Content.Value);

            // Unbound, the grid writes nothing back and a new binding context wires nothing.
            gantt.GridProperties.RootNodes_DataSource = null;
            gantt.Grid.RootNodes[0].GetCell(0).Content.Value = "Gone";
            Assert.Equal("Plan", table.Rows[0]["Name"]);
            gantt.Grid.BindingContext = new BindingContext();
        }

        [Fact]
        public void DataSourceSetBeforeTheFormShowsIsFollowedOnce()
        {
            // The data sources are set before either Gantt has a form. Showing the forms wires
            // them up, and a later table row must show up exactly once, which gives two nodes and
            // not three.
            DataTable table = new DataTable("tasks");
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("Plan");
            Gantt gantt = GanttDrawingTests.ExampleGantt(), other = GanttDrawingTests.ExampleGantt();
            gantt.GridProperties.RootNodes_DataSource = table;
            DataTable bars = new DataTable("bars");
            bars.Columns.Add("From", typeof(DateTime));
            bars.Columns.Add("To", typeof(DateTime));
            Layer layer = GanttRow.FromGridNode(other.Grid.RootNodes[0]).Layers.AddLayer();
            // A null DataMember binds the layer to the table itself. The two NameInDS properties
            // name the columns that give each item's start and stop.
            layer.DataMember = null;
            layer.NameInDS_Start = "From";
            layer.NameInDS_Stop = "To";
            layer.DataSource = bars;
            using (Form form = new Form(), otherForm = new Form())
            {
                form.Controls.Add(gantt);
                otherForm.Controls.Add(other);
                form.Show();
                otherForm.Show();
                table.Rows.Add("Ship");
                Assert.Equal(2, gantt.Grid.RootNodes.Count);
                // A bar row added after the form is shown gives the layer exactly one item.
                bars.Rows.Add(GanttExample.Program.Start, GanttExample.Program.Start.AddDays(1));
                Assert.Single(layer);
            }
        }

        [Fact]
        public void TableBoundToALayerGivesTimeItemsAndMovesWriteBack()
        {
            DataTable table = new DataTable("bars");
            table.Columns.Add("From", typeof(DateTime));
            table.Columns.Add("To", typeof(DateTime));
            DateTime day = GanttExample.Program.Start;
            table.Rows.Add(day.AddDays(1), day.AddDays(2));
            table.Rows.Add(day.AddDays(4), day.AddDays(6));
            Gantt gantt = GanttOnAForm();
            // Root node 2 is the Test row. A fresh layer is added so that the bound items are the
            // only items in it.
            Layer layer = GanttRow.FromGridNode(gantt.Grid.RootNodes[2]).Layers.AddLayer();
            layer.DataMember = null;
            layer.NameInDS_Start = "From";
            layer.NameInDS_Stop = "To";
            layer.DataSource = table;

            // The two table rows give two items in table order. The second runs from day 4 to day
            // 6.
            Assert.Equal(2, layer.Count);
            Assert.Equal(day.AddDays(4), layer[1].Start);
            Assert.Equal(day.AddDays(6), layer[1].Stop);

            // Moving the item to day 5 writes the new start into From. A change to To in the table
            // updates the item's Stop the other way.
            layer[1].MoveTo(day.AddDays(5));
            Assert.Equal(day.AddDays(5), table.Rows[1]["From"]);
            table.Rows[0]["To"] = day.AddDays(3);
            Assert.Equal(day.AddDays(3), layer[0].Stop);

            // Unbound, a move writes nothing back and a new binding context wires nothing.
            layer.DataSource = null;
            layer[1].MoveTo(day.AddDays(7));
            Assert.Equal(day.AddDays(5), table.Rows[1]["From"]);
            gantt.BindingContext = new BindingContext();
        }

        [Fact]
        public void OverlappingItemsRaiseTheCollisionEventInSynchronousMode()
        {
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            // In synchronous mode, detection runs and raises its event while each Start or Stop is
            // set.
            gantt.CollisionDetectionSyncron = true;
            int raised = 0;
            gantt.OnCollisionDetect += (sender, e) => raised++;
            // Root node 1 is Build, whose first item covers days 6 to 14. The second item is
            // shifted one day, so it covers days 7 to 15, overlaps it, and must land in a
            // different sub-column.
            GanttRow row = GanttRow.FromGridNode(gantt.Grid.RootNodes[1]);
            row.CollisionDetect = true;
            TimeItem second = row.Layers[0].AddNewTimeItem();
            second.Start = row.Layers[0][0].Start.AddDays(1);
            second.Stop = row.Layers[0][0].Stop.AddDays(1);
            Assert.True(raised >= 2);
            Assert.NotEqual(row.Layers[0][0].SubCol, second.SubCol);

            // TurnOffAllCollisionDetect suppresses the event even though the row still has
            // CollisionDetect on.
            gantt.TurnOffAllCollisionDetect = true;
            raised = 0;
            second.Start = second.Start.AddHours(1);
            Assert.Equal(0, raised);
        }

        [Fact]
        public void BackgroundCollisionDetectionAppliesTheLastPassOnTheGanttsThread()
        {
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            var threads = new System.Collections.Generic.HashSet<int>();
            using (Form form = new Form())
            {
                form.Controls.Add(gantt);
                form.Show();
                gantt.OnCollisionDetect += (sender, e) => threads.Add(System.Threading.Thread.CurrentThread.ManagedThreadId);
                GanttRow row = GanttRow.FromGridNode(gantt.Grid.RootNodes[1]);
                row.CollisionDetect = true;
                TimeItem first = row.Layers[0][0], second = row.Layers[0].AddNewTimeItem();
                // The second item ends 60 days after the first starts. Its start walks from 400
                // hours down to 0 hours past the first's start, queueing many passes. At 400 hours
                // (about 16.7 days) the items do not overlap, but the first item spans 8 days (192
                // hours), so below 192 hours they do. The last start, which equals the first's
                // start, overlaps.
                second.Stop = first.Start.AddDays(60);
                for (int i = 400; i >= 0; i--)
                    second.Start = first.Start.AddHours(i);
                // Pumps messages for up to about 3 seconds (300 steps of 10 ms) until the last
                // pass has been applied.
                for (int wait = 0; wait < 300 && row.SubColumnsFromCollisionDetect != 2; wait++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                Assert.Equal(2, row.SubColumnsFromCollisionDetect);
                Assert.NotEqual(first.SubCol, second.SubCol);
                Assert.Equal(new[] { System.Threading.Thread.CurrentThread.ManagedThreadId }, threads);
            }
        }

        [Fact]
        public void PrintingPagesWholeRowsAndDrawsAnItemOnItsRowsPage()
        {
            // Thirty extra root nodes push the last node, which carries a red item from day 2 to
            // day 9, onto a later page.
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            GridNode last = null;
            for (int i = 0; i < 30; i++)
                last = gantt.Grid.RootNodes.AddNode();
            TimeItem red = GanttRow.FromGridNode(last).Layers[0].AddNewTimeItem();
            red.Start = GanttExample.Program.Start.AddDays(2);
            red.Stop = GanttExample.Program.Start.AddDays(9);
            red.TimeItemLayout = new TimeItemLayout();
            red.TimeItemLayout.Color = Color.Red;

            Rectangle margins = new Rectangle(20, 20, 760, 560);
            var pages = new System.Collections.Generic.List<Bitmap>();
            int printed = 0;
            bool more = true;
            gantt.PrintInit(null);
            // PrintPage clears more when nothing is left. The limit of 5 pages keeps a stuck pager
            // from looping forever.
            while (more && pages.Count < 5)
            {
                more = false;
                Bitmap page = new Bitmap(800, 600);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    gantt.PrintPage(g, margins, 250, 48, ref more);
                }
                pages.Add(page);
                var drawn = gantt.Grid.GridStructure.DrawnNodes;
                printed += drawn.Count;
                // The last node drawn on each page ends inside the bottom margin, so no row is cut
                // across two pages.
                Assert.True(((GridNode)drawn[drawn.Count - 1]).GetCell(0).CellRect.Bottom <= margins.Bottom);
            }
            gantt.PrintEnd();

            Assert.Equal(2, pages.Count);
            int shown = 0;
            // Counts every visible node in tree order. It must equal the sum of the nodes drawn on
            // all pages, so that no row is skipped or printed twice.
            for (GridNode n = gantt.Grid.RootNodes[0]; n != null; n = gantt.Grid.GridStructure.ForwardTree(n))
                shown++;
            Assert.Equal(shown, printed);
            Func<Bitmap, int> redPixels = page =>
            {
                int n = 0;
                // Samples every second pixel. The red item's row is on page 2, so page 1 has no
                // red and page 2 has more than 20 red samples.
                for (int x = 0; x < page.Width; x += 2)
                    for (int y = 0; y < page.Height; y += 2)
                        if (page.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) n++;
                return n;
            };
            Assert.Equal(0, redPixels(pages[0]));
            Assert.True(redPixels(pages[1]) > 20);
        }
    }
}
