/*
 * Event data with the click coordinates, the row and a time item link.
 */
using System;

namespace MelriLia.GTP.WEB
{
    public class GanttRowClickEventArgs : EventArgs
    {
        public int X;
        public int Y;
        public GanttRow Row;
        public TimeItemLink ThisClickSelectedLink;
    }
}
