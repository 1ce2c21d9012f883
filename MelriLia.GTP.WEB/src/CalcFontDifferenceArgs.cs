/*
 * Event data pairing a cell layout with a font resize factor.
 */
using System;

namespace MelriLia.GTP.WEB
{
    public class CalcFontDifferenceArgs : EventArgs
    {
        public CellLayout cellLayout;
        public double fontResizeFactor;
    }
}
