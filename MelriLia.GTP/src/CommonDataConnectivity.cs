/*
 * Translates collection-change notifications into the list-change form used by binding code, and
 * defines an event-argument type that pairs a grid cell with the data-source property, value and
 * list item behind it. The converter maps each collection action to one list-change type and
 * passes the starting indexes through.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;

namespace MelriLia.GTP
{
    public static class CommonDataConnect
    {
        public static ListChangedEventArgs ConvertNotifyCollectionChangedToListChanged(
           NotifyCollectionChangedEventArgs e)
        {
            // Reset is the fallback for any action the switch does not match.
            ListChangedType ltype = ListChangedType.Reset;
            int newIndex = e.NewStartingIndex;
            int oldIndex = e.OldStartingIndex;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ltype = ListChangedType.ItemAdded;
                    break;
                case NotifyCollectionChangedAction.Move:
                    ltype = ListChangedType.ItemMoved;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ltype = ListChangedType.ItemDeleted;
                    // For ItemDeleted the list-change args report the removed position in the new
                    // index, so the old starting index is copied there; for example, removing at 4
                    // yields NewIndex 4.
                    newIndex = e.OldStartingIndex;
                    break;
                case NotifyCollectionChangedAction.Replace:
                    ltype = ListChangedType.ItemChanged;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ltype = ListChangedType.Reset;
                    break;
            }

            return new ListChangedEventArgs(ltype, newIndex, oldIndex);
        }
    }
    
    /// <summary>
    /// Event arguments for data source events that describe data source item in cell
    /// </summary>
    public class CellAndDSArgs : System.EventArgs
    {
        public Cell Cell;
        public PropertyDescriptor PropertyDescriptorInDS;
        public Object Value;
        public Object CurrencyManagerListItem;
    }
}
