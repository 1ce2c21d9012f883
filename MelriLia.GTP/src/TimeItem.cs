/*
 * A bar on a Gantt row with start and stop times, selection, a lane (SubCol), a layout and
 * optional texts. Setting Start or Stop pushes both times to the layer's data connection, repaints
 * the layer and marks the row's collision detection out of date. Drawing runs RawRect, which maps
 * times to pixels, then DrawRect, which applies the lane band and insets, then Draw. Gantt and
 * GanttRow are reached through Layer.Layers, so they need layer to be set.
 */
namespace MelriLia.GTP
{
	using System;
	using System.Drawing ;
	using System.ComponentModel ;


    public class TimeItem
    {
        private object userReference;
        internal Layer layer;
        private DateTime start;
        private bool selected;
        private int subCol;
        private DateTime stop;
        private TimeItemLayout timeItemLayout;
        private TimeItemTexts timeItemTexts;

        public object UserReference
        {
            get
            {
                return (userReference);
            }
            set
            {
                userReference = value;
            }
        }

        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Layer Layer
        {
            get
            {
                return layer;
            }
        }

        public DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                // Each set pushes both current times, so MoveTo makes two pushes: moving
                // 9:00–10:00 to 11:00 first sends 11:00–10:00, then 11:00–12:00.
                start = value;
                UpdateCurrencyManager(start, stop);
                Invalidate();
                GanttRow.CollisionDetectOutOfDate();
            }
        }

        public void MoveTo(DateTime newStart)
        {
            // The duration is read before Start changes; read afterwards it would be measured from
            // the new start.
            TimeSpan span = Duration();
            Start = newStart;
            Stop = Start.Add(span);
        }

        public TimeSpan Duration()
        {
            return Stop.Subtract(Start);
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Every set notifies the Gantt and repaints, even when the value is unchanged.
                selected = value;
                Gantt.SelectionChanged(this);
                Invalidate();
                Gantt.UpdateFocused(this);
            }
        }

        public int SubCol
        {
            get
            {
                return subCol;
            }
            set
            {
                subCol = value;
                Invalidate();
            }
        }

        private void UpdateCurrencyManager(DateTime aStart, DateTime aStop)
        {
            Layer.EnsuredTimeItemDataConnect().UpdateValue(this, aStart, aStop);
        }

        public DateTime Stop
        {
            get
            {
                return stop;
            }
            set
            {
                stop = value;
                UpdateCurrencyManager(start, stop);
                Invalidate();
                GanttRow.CollisionDetectOutOfDate();
            }
        }

        private void EnsureTimeLayout()
        {
            // The layout is looked up once by the layer's layout name and cached; a null result is
            // looked up again on the next read.
            if (timeItemLayout == null)
                timeItemLayout = Gantt.TimeItemLayouts.GetFromName(Layer.TimeItemLayout);
            return;
        }

        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeItemLayout TimeItemLayout
        {
            get
            {
                EnsureTimeLayout();
                return timeItemLayout;
            }
            set
            {
                timeItemLayout = value;
                Invalidate();
            }
        }

        public void Invalidate()
        {
            if (layer != null)
                layer.Invalidate();
        }

        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Gantt Gantt
        {
            get
            {
                return Layer.Layers.GanttRow.Gantt;
            }
        }

        [BrowsableAttribute(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GanttRow GanttRow
        {
            get
            {
                return Layer.Layers.GanttRow;
            }
        }

        public Rectangle RawRect()
        {
            GanttRow row = GanttRow;
            Rectangle r = row.Rect();
            r.Height--;

            // X is held at -4000 or more and the width at 2 to 8000 pixels; a fixed size is
            // centred on the start pixel, e.g. size 10 at pixel 100 gives X 95.
            r.X = Math.Max(row.Gantt.DateScaler.TimeToPixel(Start), -4000);
            if (TimeItemLayout.FixedSizeUse)
            {
                r.X = r.X - TimeItemLayout.FixedSize / 2;
                r.Width = TimeItemLayout.FixedSize;
            }
            else
                r.Width = Math.Min(Math.Max(2, row.Gantt.DateScaler.TimeToPixel(Stop) - r.X), 8000);
            return r;
        }

        public Rectangle DrawRect()
        {
            Rectangle ri = RawRect();
            if (this.TimeItemLayout != null)
            {
                // With a lane set and a nonzero lane count, the height is split into equal bands;
                // e.g. height 30, 3 lanes and SubCol 2 give a 10-pixel band starting 10 below the
                // top.
                if (this.SubCol != 0 && this.GanttRow.SubColumnsFromCollisionDetect != 0)
                {
                    int h = ri.Height / this.GanttRow.SubColumnsFromCollisionDetect;
                    ri.Height = h;
                    ri.Y = ri.Top + (SubCol - 1) * h;
                }
                // Insets are whole percentages of the band height, e.g. 20 on 10 pixels gives 2.
                int top = ri.Height * this.TimeItemLayout.TopInset / 100;
                int bottom = ri.Height * this.TimeItemLayout.BottomInset / 100;
                ri = Rectangle.FromLTRB(ri.Left, ri.Top + top, ri.Right, ri.Bottom - bottom);
            }
            return ri;
        }

        public void Draw(Graphics G)
        {
            Draw(G, new Point(0, 0), DrawRect());
        }

        public void Draw(Graphics G, Point offset)
        {
            Draw(G, offset, DrawRect());
        }

        public void Draw(Graphics G, Point offset, Rectangle rect)
        {
            // The offset is zeroed on Y when the layout forbids a row change, and zeroed on both
            // axes when it forbids moving.
            if (offset.Y != 0 && !this.TimeItemLayout.AllowChangeRow)
                offset.Y = 0;

            if (offset.X != 0 || offset.Y != 0)
                if (!this.TimeItemLayout.AllowMove)
                {
                    offset.X = 0;
                    offset.Y = 0;
                }

            rect.Offset(offset);
            // The cached field is passed in; RawRect's property reads load it, which callers
            // handing in their own rect with no offset rely on having happened.
            TimeItemDraw.Draw(G, this, rect, Selected, timeItemLayout);

            if (timeItemTexts != null)
            {
                for (int i = 0; i < timeItemTexts.Count; i++)
                {
                    timeItemTexts[i].Draw(G, rect);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("CollectionEditor", "UITypeEditor")]
        public TimeItemTexts TimeItemTexts
        {
            get
            {
                // The collection is created on first read.
                if (timeItemTexts == null)
                    timeItemTexts = new TimeItemTexts(this);
                return timeItemTexts;
            }
        }
    }
}
