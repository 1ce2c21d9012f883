/*
 * Event data carrying a Graphics surface for handlers to draw onto.
 */
namespace MelriLia.GTP
{

	using System;
	using System.Drawing;


    public class OffscreenDrawArgs : EventArgs
    {
        public Graphics G;

        public OffscreenDrawArgs(Graphics aG)
        {
            G = aG;
        }
    }
}
