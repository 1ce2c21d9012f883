/*
 * Event data with a time item, its client data and a result string.
 */
using System;
using MelriLiaAjax;

namespace MelriLia.GTP.WEB
{
    public class TimeItemUserStringPrepareArgs : EventArgs
    {
        public TimeItem ti;
        public TimeItemClientData ClientSideTimeItem;
        public String result;
    }
}
