/*
 * Event data carrying a single node key string.
 */
using System;

namespace MelriLia.GTP.WEB
{
    public class ClientClick_NodeKeyArgs : EventArgs
    {
        public string NodeKey;
    }
}
