/*
 * Event data pairing a cell with a content string.
 */
using System;

namespace MelriLia.GTP.WEB
{
    public class CellContentTuningArgs : EventArgs
    {
        public Cell Cell;
        public string Content;

        public CellContentTuningArgs()
        {
        }
    }
}
