/*
 * Event data holding an area kind, group name, item key and a Result string.
 */
using System;
using MelriLiaAjax;

namespace MelriLia.GTP.WEB
{
    public class AreaAttributeEventArgs : EventArgs
    {
        public AreaKind AreaKind;
        public String GroupName;
        public String ItemKey;
        public String Result;
    }
}
