/*
 * Drives the grid, the time item area and the pan buttons with synthetic events by invoking
 * Control's protected On… methods through reflection, then checks the effects. The effects checked
 * are item moves, resizes and links, column resizing, tree collapse, cell editors, the pick-value
 * window, copy and paste, panning and the scroll bar. DrawnGantt draws once, so item and cell
 * rectangles exist before hit points are computed from them. Tests that need focus or a message
 * loop put the Gantt on a shown form.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MelriLia.GTP;
using Xunit;

namespace MelriLia.GTP.Tests
{
    public class MouseAndKeyboardTests
    {
        /// <summary>Hands an event to a control's own On… method, as the control receives it from Windows Forms.</summary>
        static void Send(Control control, string method, EventArgs e)
        {
            // Looks up the On… overload whose parameter type is exactly the runtime type of e.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        /// <summary>A keystroke as Windows Forms delivers it: KeyDown, then the KeyPress that follows unless suppressed.</summary>
        static void Key(Control control, Keys keys, char typed)
        {
            KeyEventArgs down = new KeyEventArgs(keys);
            Send(control, "OnKeyDown", down);
            // A KeyDown handler that sets SuppressKeyPress stops the KeyPress, as in Windows
            // Forms.
            if (!down.SuppressKeyPress)
                Send(control, "OnKeyPress", new KeyPressEventArgs(typed));
        }

        static void Drag(Control control, Point from, Point to, int clicks = 1)
        {
            // A press, one move and a release. When from equals to this is a click, and a clicks
            // value of 2 makes the press a double click.
            Send(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, clicks, from.X, from.Y, 0));
            Send(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            Send(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        static Gantt DrawnGantt()
        {
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            GanttDrawingTests.DrawTimeItemArea(gantt).Dispose();
            return gantt;
        }

        /// <summary>
        /// Returns the first item of the row's first layer.
        /// </summary>
        static TimeItem Item(GridNode node) { return GanttRow.FromGridNode(node).Layers[0][0]; }

        static Point Middle(Rectangle r) { return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2); }

        [Fact]
        public void DragMovesATimeItemByTheDraggedTimeOntoAnotherRow()
        {
            Gantt gantt = DrawnGantt();
            GridNode design = gantt.Grid.RootNodes[0];
            TimeItem sketch = Item(design.SubNodes[0]);
            DateTime start = sketch.Start, stop = sketch.Stop;
            Point from = Middle(sketch.DrawRect());
            // Starts in the middle of Sketch and ends 60 pixels to the right, 5 pixels below the
            // top of the Review row.
            Point to = new Point(from.X + 60, GanttRow.FromGridNode(design.SubNodes[1]).Rect().Top + 5);
            // The expected shift is the time between the two pixels, as the scaler maps them. Both
            // Start and Stop move by it, and the item's layer now belongs to Review's row.
            TimeSpan moved = gantt.DateScaler.PixelToTime(to.X) - gantt.DateScaler.PixelToTime(from.X);
            Drag(gantt.TimeItemArea, from, to);
            Assert.Equal(start + moved, sketch.Start);
            Assert.Equal(stop + moved, sketch.Stop);
            Assert.Same(GanttRow.FromGridNode(design.SubNodes[1]), sketch.Layer.Layers.GanttRow);
        }

        [Fact]
        public void DragBelowTheAreaScrollsTheRowsUntilTheLastIsInView()
        {
            Gantt gantt = GanttDrawingTests.ExampleGantt();
            // At 120 pixels high, not every row fits. A drag 20 pixels below the area starts
            // auto-scrolling, which runs while messages are pumped for about 3 seconds.
            gantt.Height = 120;
            using (Form form = new Form { Size = new Size(1000, 400) })
            {
                form.Controls.Add(gantt);
                form.Show();
                Application.DoEvents();
                Control area = gantt.TimeItemArea;
                Point from = Middle(Item(gantt.Grid.RootNodes[0]).DrawRect());
                Send(area, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                Send(area, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, from.X, area.Height + 20, 0));
                for (int wait = 0; wait < 300; wait++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // A move with no button held ends the drag. The last root node must then be drawn,
                // while scrolling stopped short of making it the top node.
                Send(area, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, from.X, from.Y, 0));
                GridNode last = gantt.Grid.RootNodes[gantt.Grid.RootNodes.Count - 1];
                Assert.Contains(last, gantt.Grid.GridStructure.DrawnNodes.Cast<GridNode>());
                Assert.NotSame(last, gantt.Grid.GridStructure.TopNode);
            }
        }

        [Fact]
        public void EdgeDragResizesAndARefusedMoveStaysPut()
        {
            Gantt gantt = DrawnGantt();
            TimeItem design = Item(gantt.Grid.RootNodes[0]);
            DateTime start = design.Start, stop = design.Stop;
            Rectangle r = design.DrawRect();
            // A press one pixel inside the right edge resizes the item. Dragging 40 pixels moves
            // only Stop, by the time those 40 pixels cover.
            Point east = new Point(r.Right - 1, r.Top + r.Height / 2);
            TimeSpan moved = gantt.DateScaler.PixelToTime(east.X + 40) - gantt.DateScaler.PixelToTime(east.X);
            Drag(gantt.TimeItemArea, east, new Point(east.X + 40, east.Y));
            Assert.Equal(start, design.Start);
            Assert.Equal(stop + moved, design.Stop);

            // A BeforeMove handler that refuses the move leaves Start where it was.
            gantt.OnTimeItem_BeforeMove += (sender, e) => e.Allow = false;
            Drag(gantt.TimeItemArea, Middle(design.DrawRect()), new Point(Middle(design.DrawRect()).X + 50, Middle(r).Y));
            Assert.Equal(start, design.Start);
        }

        [Fact]
        public void LinkDragMakesOneLink()
        {
            Gantt gantt = DrawnGantt();
            int links = gantt.TimeItemLinks.Count;
            // In link create mode, a drag from Design to Build adds exactly one link, at the old
            // count's index, with Start and Target in drag order.
            gantt.EnterLinkCreateMode(true);
            TimeItem design = Item(gantt.Grid.RootNodes[0]), build = Item(gantt.Grid.RootNodes[1]);
            Drag(gantt.TimeItemArea, Middle(design.DrawRect()), Middle(build.DrawRect()));
            Assert.Equal(links + 1, gantt.TimeItemLinks.Count);
            Assert.Same(design, gantt.TimeItemLinks[links].Start);
            Assert.Same(build, gantt.TimeItemLinks[links].Target);
        }

        [Fact]
        public void HeaderEdgeDragResizesAColumnAndTreeBoxClickCollapses()
        {
            Gantt gantt = DrawnGantt();
            Grid grid = gantt.Grid;
            GridColumn task = grid.Columns[0];
            int width = task.Width;
            Rectangle header = task.ColumnCell.CellRect;
            // Dragging the header's right edge 30 pixels widens the column by exactly 30.
            Drag(grid, new Point(header.Right, header.Top + 5), new Point(header.Right + 30, header.Top + 5));
            Assert.Equal(width + 30, task.Width);

            // Redraws so that the cell rectangles reflect the new width before the box point is
            // computed.
            GanttDrawingTests.DrawTimeItemArea(gantt).Dispose();
            GridNode design = grid.RootNodes[0];
            Cell cell = design.GetCell(0);
            Rectangle c = cell.CellRect;
            // The click point is 7 pixels inside the cell's left spacing and padding, at its
            // vertical middle, where the tree box of the expanded Design node is hit. Clicking it
            // collapses the node.
            Point box = new Point(c.Left + cell.Layout.Spacing.Left + cell.Layout.Padding.Left + 7, c.Top + c.Height / 2);
            Assert.True(design.Expanded);
            Drag(grid, box, box);
            Assert.False(design.Expanded);
        }

        [Fact]
        public void TextEditEndsWithTheNewValueAndTheGridFocusedAndCheckBoxClickToggles()
        {
            Gantt gantt = DrawnGantt();
            Grid grid = gantt.Grid;
            Form form = new Form { Size = new Size(1000, 400) };
            form.Controls.Add(gantt);
            form.Show();
            Cell text = grid.RootNodes[1].GetCell(0);
            Point p = Middle(text.CellRect);
            // A double click opens a TextBox editor. Enter commits the text, removes the editor
            // and returns focus to the grid.
            Drag(grid, p, p, 2);
            TextBox editor = (TextBox)grid.CurrentEditor;
            editor.Text = "Assemble";
            Send(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("Assemble", text.Content.Value);
            Assert.Null(grid.CurrentEditor);
            Assert.True(grid.Focused);

            Cell due = grid.RootNodes[1].GetCell(2);
            // The Due cell holds a TimeSpan. A click selects the cell, Enter opens its editor, and
            // Enter in the editor commits, which must return the same 13.5 hours.
            due.Content.Value = TimeSpan.FromHours(13.5);
            Drag(grid, Middle(due.CellRect), Middle(due.CellRect));
            Key(grid, Keys.Enter, '\r');
            Send((Control)grid.CurrentEditor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(TimeSpan.FromHours(13.5), due.Content.Value);

            Cell check = grid.RootNodes[1].GetCell(1);
            Rectangle c = check.CellRect;
            Point box = new Point(c.Left + check.Layout.Spacing.Left + check.Layout.Padding.Left + 7, c.Top + c.Height / 2);
            // The Build row's Done is false, so a click on its box turns it true.
            Drag(grid, box, box);
            Assert.Equal(true, check.Content.Value);
            form.Dispose();
        }

        [Fact]
        public void EscapeInATextOrDateEditorLeavesTheGridTakingArrowKeys()
        {
            Gantt gantt = DrawnGantt();
            Grid grid = gantt.Grid;
            using (Form form = new Form { Size = new Size(1000, 400) })
            {
                form.Controls.Add(gantt);
                form.Show();
                // For the text column and the date column, Escape closes the editor and gives
                // focus back to the grid. Down then moves the focused cell to the same column on
                // the next node.
                foreach (int column in new[] { 0, 2 })
                {
                    Cell cell = grid.RootNodes[0].GetCell(column);
                    Point p = Middle(cell.CellRect);
                    Drag(grid, p, p);
                    Key(grid, Keys.Enter, '\r');
                    Send((Control)grid.CurrentEditor, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                    Assert.True(grid.Focused);
                    Send(grid, "OnKeyDown", new KeyEventArgs(Keys.Down));
                    Assert.Same(grid.GridStructure.NextNode(grid.RootNodes[0]).GetCell(column), grid.GridStructure.FocusedCell);
                }
            }
        }

        [Fact]
        public void PanEventMovesTheShownSpanUpToItsBound()
        {
            Gantt gantt = DrawnGantt();
            DateTime start = gantt.DateScaler.StartTime;
            // The bound is one day past the current stop. Holding the right-anchored pan button
            // for 150 ms moves the span to the bound, exactly one day, and keeps its 21-day
            // length.
            gantt.DateScaler.UpperBound = gantt.DateScaler.StopTime.AddDays(1);
            PanButton forward = null;
            foreach (Control c in gantt.DateScaler.Controls)
                if (c is PanButton && (c.Anchor & AnchorStyles.Right) != 0) forward = (PanButton)c;
            Send(forward, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Thread.Sleep(150);
            Send(forward, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
            Assert.Equal(start.AddDays(1), gantt.DateScaler.StartTime);
            Assert.Equal(TimeSpan.FromDays(21), gantt.DateScaler.StopTime - gantt.DateScaler.StartTime);

            int changes = 0;
            gantt.OnScaleChangeEvent += (sender, e) => changes++;
            // With 1 as its last argument, the transition raises OnScaleChangeEvent exactly once.
            gantt.DateScaler.AnimateScaleTransition(start, start.AddDays(21), 1);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void GridAloneDrawsAndItsScrollThumbAtTheEndShowsTheLastRow()
        {
            // A Grid used without a Gantt. Its 60-pixel height leaves room for one of the two
            // rows, and drawing sets up its vertical scroll bar.
            Grid grid = new Grid();
            grid.Columns.AddNew(CellType.SingleText).Width = 120;
            grid.RootNodes.AddNode().GetCell(0).Content.Value = "Plan";
            grid.RootNodes.AddNode().GetCell(0).Content.Value = "Ship";
            grid.Size = new Size(200, 60);
            using (Bitmap image = new Bitmap(grid.Width, grid.Height))
            using (Graphics g = Graphics.FromImage(image))
                grid.DrawToGraphic(g);
            ScrollBar bar = grid.Controls.OfType<VScrollBar>().Single();
            // A thumb-track scroll to the bar's Maximum makes the second, last row the top node.
            typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, bar.Maximum) });
            Assert.Same(grid.RootNodes[1], grid.GridStructure.TopNode);
        }

        [Fact]
        public void MultiTextEditPicksFromThePickValueWindowAndPastes()
        {
            Gantt gantt = new Gantt();
            gantt.Size = new Size(600, 300);
            Grid grid = gantt.Grid;
            grid.Columns.AddNew(CellType.MultiText).Width = 120;
            foreach (string text in new[] { "Sketch", "Ship", "Plan" })
                grid.RootNodes.AddNode().GetCell(0).Content.Value = text;
            // Every edit opens the pick-value window. Typing S on the Plan cell starts a TextBox
            // edit with that window visible.
            grid.OnBeforeEditCell += (g, e) => e.ShowEditPickValueWindow = true;
            GanttDrawingTests.DrawTimeItemArea(gantt).Dispose();

            Cell plan = grid.RootNodes[2].GetCell(0);
            Drag(grid, Middle(plan.CellRect), Middle(plan.CellRect));
            Send(grid, "OnKeyPress", new KeyPressEventArgs('S'));
            TextBox editor = (TextBox)grid.CurrentEditor;
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is EditPickValueWindow && f.Visible);
            // Down and then Return take "Sketch" from the window into the editor, and Tab commits
            // it to the cell.
            Send(editor, "OnKeyDown", new KeyEventArgs(Keys.Down));
            Send(editor, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Assert.Equal("Sketch", editor.Text);
            Send(editor, "OnKeyDown", new KeyEventArgs(Keys.Tab));
            Assert.Equal("Sketch", plan.Content.Value);

            Cell ship = grid.RootNodes[1].GetCell(0);
            Drag(grid, Middle(ship.CellRect), Middle(ship.CellRect));
            // Ctrl+C copies the Ship cell without opening an editor. Ctrl+V on the other cell
            // opens an editor with the pasted text, and Tab commits it. The source cell keeps its
            // value.
            Key(grid, Keys.Control | Keys.C, '\x03');
            Assert.Null(grid.CurrentEditor);
            Drag(grid, Middle(plan.CellRect), Middle(plan.CellRect));
            Key(grid, Keys.Control | Keys.V, '\x16');
            Send((TextBox)grid.CurrentEditor, "OnKeyDown", new KeyEventArgs(Keys.Tab));
            Assert.Equal("Ship", plan.Content.Value);
            Assert.Equal("Ship", ship.Content.Value);
        }
    }
}
