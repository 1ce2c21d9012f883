/*
 * Plain event argument containers for node collection changes, row resizing, sorting of unbound
 * node lists and column reordering; every member is a public field set by whoever raises the
 * event, and the classes hold no logic.
 */
namespace MelriLia.GTP
{
    #region Using directives
    using System;
    #endregion

    public class NodeEventArgs : EventArgs
    {
        public CollectionEventKind EventKind;
        public int Index;
        public GridNode GridNode;
        public NodeEventArgs()
        {
        }
    }

    public class RowResizeArgs : EventArgs
    {
        /// <summary>
        /// No range check is made, so negative values pass through unchanged.
        /// </summary>
        public int Delta;
        public GridNode GridNode;

        public RowResizeArgs()
        {

        }
    }

    public class RowResizeDoneArgs : EventArgs
    {
        public GridNode GridNode;

        public RowResizeDoneArgs()
        {

        }
    }


    public class UnBindedSortArgs : EventArgs
    {
        public GridNodes aListToSort = null;

        public GridColumn aColumn = null;

        /// <summary>
        /// Defaults to false; aListToSort and aColumn default to null, so a raiser must fill all
        /// three.
        /// </summary>
        public bool descending = false;

        public UnBindedSortArgs()
        {

        }
    }



    public class ColumnOrderArgs : EventArgs
    {
        /// <summary>
        /// Has no initializer, so it starts false.
        /// </summary>
        public bool Allow;
        public int MovedColumnIndex;
        public int NewIndex;

        public ColumnOrderArgs()
        {
        
        }
    }
}
