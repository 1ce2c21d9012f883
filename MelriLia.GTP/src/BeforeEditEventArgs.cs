/*
 * Event argument holders for the cell edit and focus-change stages; each class carries the cell or
 * cells involved plus flags as public mutable fields, so a handler can overwrite them in place.
 */
namespace MelriLia.GTP
{
    #region Using directives
    using System;
    #endregion

    public class BeforeEditEventArgs : EventArgs
    {
        public Cell Cell = null;
        /// <summary>
        /// Starts true, so the value stays permissive unless a handler sets it to false.
        /// </summary>
        public bool editAllowed = true;
        /// <summary>
        /// Starts false and stays so unless a handler sets it.
        /// </summary>
        public bool ShowEditPickValueWindow = false;

        public BeforeEditEventArgs()
        {
            
        }
    }

    public class BeforeFocusedCellChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Both cells start null, so null here means nothing was assigned.
        /// </summary>
        public Cell NewFocusedCell = null;
        public Cell OldFocusedCell = null;

        public BeforeFocusedCellChangeEventArgs()
        {

        }
    }

    public class BeforeEndEditEventArgs : EventArgs
    {
        public Cell Cell = null;
        /// <summary>
        /// Starts true, like editAllowed in BeforeEditEventArgs.
        /// </summary>
        public bool inputAllowed = true;

        public BeforeEndEditEventArgs()
        {

        }
    }

    public class AfterEditEventArgs : EventArgs
    {
        public Cell Cell = null;

        public AfterEditEventArgs()
        {

        }
    }
}
