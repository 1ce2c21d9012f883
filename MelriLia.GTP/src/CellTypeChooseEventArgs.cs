/*
 * Carries a node and column for a handler to fill TypeToGiveNewCell; no field has an initializer,
 * so all three start at their defaults.
 */
#region Using directives

using System;

#endregion



namespace MelriLia.GTP
{
    /// <summary>
    /// Implementation of the EventArgs class.
    /// 
    /// </summary>
    /// 
    public class CellTypeChooseEventArgs : EventArgs
    {
        public GridNode Node;
        public GridColumn Column;
        public CellType TypeToGiveNewCell;

        public CellTypeChooseEventArgs()
        {

        }
    }
}
