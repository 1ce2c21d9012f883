/*
 * Checks rendering and layout: where a time item's pixels fall, how the date scaler maps between
 * times and pixels across hidden days and hours, which resolutions the scale marks use for a given
 * span, and how node moves and column inserts keep cells aligned. ExampleGantt and
 * DrawTimeItemArea are shared with the other test classes. The grid is drawn before the item area
 * because drawing the grid places the rows that the area draws into.
 */
using System;
using System.Drawing;
using MelriLia.GTP;
using Xunit;

namespace MelriLia.GTP.Tests
{
    public class GanttDrawingTests
    {
        /// <summary>A Gantt built as the example builds it, laid out at a fixed size.</summary>
        internal static Gantt ExampleGantt()
        {
            Gantt gantt = GanttExample.Program.CreateGantt();
            // Docking is turned off so that the fixed 900 by 360 size stays, which keeps pixel
            // positions repeatable.
            gantt.Dock = System.Windows.Forms.DockStyle.None;
            gantt.Size = new Size(900, 360);
            return gantt;
        }

        /// <summary>Draws the grid (which places the rows), the scale and the time item area.</summary>
        internal static Bitmap DrawTimeItemArea(Gantt gantt)
        {
            // The grid bitmap is thrown away. Only the side effect of laying out the rows is
            // needed.
            using (Bitmap grid = new Bitmap(gantt.Grid.Width, gantt.Grid.Height))
            using (Graphics g = Graphics.FromImage(grid))
                gantt.Grid.DrawToGraphic(g);
            Bitmap area = new Bitmap(gantt.TimeItemArea.Width, gantt.TimeItemArea.Height);
            using (Graphics g = Graphics.FromImage(area))
                gantt.TimeItemArea.DrawToGraphic(g);
            return area;
        }

        /// <summary>
        /// The Design item is a gradient from SteelBlue (B 180, R 70) to LightSteelBlue (B 222, R
        /// 176). Both ends have blue more than 40 above red, so any pixel of the item passes this
        /// test.
        /// </summary>
        static bool Bluish(Color c) { return c.B > c.R + 40; }

        [Fact]
        public void TimeItemIsDrawnBetweenItsStartAndStopPixelsInItsRow()
        {
            Gantt gantt = ExampleGantt();
            // A DrawLayerStart past the row's layers is taken as its last layer, from which the walk ends.
            GanttRow designRow = GanttRow.FromGridNode(gantt.Grid.RootNodes[0]);
            designRow.DrawLayerStart = 5;
            Assert.Same(designRow.Layers[designRow.Layers.Count - 1], designRow.FirstDrawLayer());
            // The last draw layer has no next layer, so the walk stops after it.
            Assert.Null(designRow.ForwardLayer(designRow.LastDrawLayer()));
            using (Bitmap area = DrawTimeItemArea(gantt))
            {
                GridNode design = gantt.Grid.RootNodes[0];
                TimeItem item = GanttRow.FromGridNode(design).Layers[0][0];
                Rectangle row = GanttRow.FromGridNode(design).Rect();
                // Samples at the middle of the row, 3 pixels inside and outside each end of the
                // item. It then samples one row height lower to show that the item stays within
                // its row.
                int y = row.Top + row.Height / 2;
                int x1 = gantt.DateScaler.TimeToPixel(item.Start), x2 = gantt.DateScaler.TimeToPixel(item.Stop);
                Assert.True(Bluish(area.GetPixel(x1 + 3, y)));
                Assert.True(Bluish(area.GetPixel(x2 - 3, y)));
                Assert.False(Bluish(area.GetPixel(x1 - 3, y)));
                Assert.False(Bluish(area.GetPixel(x2 + 3, y)));
                Assert.False(Bluish(area.GetPixel((x1 + x2) / 2, row.Bottom + row.Height / 2)));

                // Root node 1 is Build, whose first item carries the text "Build". Setting the
                // layout name by string makes the text's layout report that name.
                TimeItemText label = GanttRow.FromGridNode(gantt.Grid.RootNodes[1]).Layers[0][0].TimeItemTexts[0];
                label.TimeItemTextLayoutName = "Note";
                Assert.Equal("Note", label.TimeItemTextLayout.Name);
            }
        }

        [Fact]
        public void TimeToPixelAndPixelToTimeAgreeAcrossHiddenHoursAndDays()
        {
            Gantt gantt = ExampleGantt();
            DateScaler scaler = gantt.DateScaler;
            // Weekends and the hours before 8:00 and from 18:00 on are hidden. Every seventh pixel
            // must survive a round trip from pixel to time and back.
            scaler.HideDays(new[] { DayOfWeek.Saturday, DayOfWeek.Sunday });
            scaler.HideHours(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 18, 19, 20, 21, 22, 23 });
            for (int x = 0; x < scaler.Width; x += 7)
                Assert.Equal(x, scaler.TimeToPixel(scaler.PixelToTime(x)));
            DateTime friday = new DateTime(2024, 3, 8);
            // March 8, 2024 is a Friday. Friday 18:00, Saturday 12:00 and Monday 08:00 fall at the
            // same pixel, because all the time between them is hidden.
            Assert.Equal(scaler.TimeToPixel(friday.AddHours(18)), scaler.TimeToPixel(friday.AddDays(3).AddHours(8)));
            Assert.Equal(scaler.TimeToPixel(friday.AddHours(18)), scaler.TimeToPixel(friday.AddDays(1).AddHours(12)));
            DateTime visible = friday.AddHours(10.5);
            // A visible time such as Friday 10:30 may come back shifted after a round trip, but by
            // no more than the time one pixel covers.
            TimeSpan onePixel = TimeSpan.FromTicks((scaler.PixelToTime(101) - scaler.PixelToTime(100)).Ticks);
            Assert.True((scaler.PixelToTime(scaler.TimeToPixel(visible)) - visible).Duration() <= onePixel);

            NonLinearTime time = new NonLinearTime();
            time.StartOfWeek = DayOfWeek.Monday;
            // With Monday as the start of the week, Sunday March 10 maps back to Monday March 4.
            Assert.Equal(new DateTime(2024, 3, 4), time.VisibleWeekStart(new DateTime(2024, 3, 10)));
        }

        [Fact]
        public void LabelRowsFollowTheSpan()
        {
            DateScaler scaler = ExampleGantt().DateScaler;
            // A one-day span puts the low mark row between hours and hours6, and the high row at
            // days. A one-year span gives 12 month marks.
            scaler.StopTime = scaler.StartTime.AddDays(1);
            var low = (DateScaleMark)scaler.ScaleMarkersLow[0];
            Assert.InRange(low.Resolution, NonLinearTime.TimeResolution.hours, NonLinearTime.TimeResolution.hours6);
            Assert.Equal(NonLinearTime.TimeResolution.days, ((DateScaleMark)scaler.ScaleMarkersHigh[0]).Resolution);
            scaler.StartTime = new DateTime(2024, 1, 1);
            scaler.StopTime = new DateTime(2025, 1, 1);
            Assert.Equal(NonLinearTime.TimeResolution.months, ((DateScaleMark)scaler.ScaleMarkersLow[0]).Resolution);
            Assert.Equal(12, scaler.ScaleMarkersLow.Count);
        }

        [Fact]
        public void MovedNodesAndInsertedColumnsKeepTheirPlaces()
        {
            Gantt gantt = ExampleGantt();
            GridNode design = gantt.Grid.RootNodes[0], build = gantt.Grid.RootNodes[1];
            GridNode review = design.SubNodes[1];
            // Moving a node within its own parent only reorders it. Moving it to another parent
            // takes it out of the old parent's SubNodes.
            review.MoveNode(design, 0);
            Assert.Same(review, design.SubNodes[0]);
            Assert.Equal(2, design.SubNodes.Count);
            review.MoveNode(build, 0);
            Assert.Same(review, build.SubNodes[0]);
            Assert.Same(build, review.ParentNode);
            Assert.Single(design.SubNodes);

            // After a column is inserted at index 1, cell 1 of every node, including the moved
            // one, belongs to the new column. Cell 0 still holds the task text.
            GridColumn note = gantt.Grid.Columns.InsertNew(1, CellType.SingleText);
            Assert.Same(note, gantt.Grid.Columns[1]);
            Assert.Same(note, design.GetCell(1).Column);
            Assert.Same(note, review.GetCell(1).Column);
            Assert.Equal("Sketch", design.SubNodes[0].GetCell(0).Content.Value);
        }
    }
}
