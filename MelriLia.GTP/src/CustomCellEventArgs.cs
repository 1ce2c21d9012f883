/*
 * Event argument containers for custom cell work: CustomCellEventArgs bundles a cell, a Graphics
 * and drawing rectangle, a height slot and the key or mouse input tied to StartedEdit, while the
 * other two classes carry one flag or nothing.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion


namespace MelriLia.GTP
{
    /// <summary>
    /// Implementation of the EventArgs class.
    /// 
    /// </summary>
    /// 
    public class CustomCellEventArgs : EventArgs
    {
        public Cell Cell = null;
        public Graphics G;
        public System.Drawing.Rectangle DrawRect;
        /// <summary>
        /// Starts at 0 and is public, so a handler can write a height back for the raiser to read.
        /// </summary>
        public int ReturnHeight = 0;
        public char CharThatStartedEdit;
        public System.Windows.Forms.MouseEventArgs MouseEventThatStartedEdit;
        /// <summary>
        /// No initializer, so it starts false, and CharThatStartedEdit starts as '\0'.
        /// </summary>
        public bool StartedEdit;

        public CustomCellEventArgs()
        {

        }
    }

    public class TopLeftChangedEventArgs : EventArgs
    {
        public TopLeftChangedEventArgs()
        { }
    }

    /// <summary>
    /// User Control event describing a change to the selection
    /// </summary>
    public class CellSelectChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Starts false until the raiser sets it.
        /// </summary>
        public bool nowSelected = false;

        public CellSelectChangedEventArgs()
        {
        }
    }
}
