/*
 * Event data pairing a cell with a result string.
 */
using System;

namespace MelriLia.GTP.WEB
{
    public class CellDivArgs : EventArgs
    {
        public Cell Cell;
        public string result;
    }
}
