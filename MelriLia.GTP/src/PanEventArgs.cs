/*
 * Event data carrying the pan speed that PanButton picks from how long it has been held.
 */
using System;

namespace MelriLia.GTP
{
	public class PanEventArgs : EventArgs
	{
		public enum PanSpeed {slow, medium, fast};

		private PanSpeed panorate;

		public PanEventArgs(PanSpeed panorate)
		{
			this.panorate = panorate;
		}

		public PanSpeed Panorate
		{
			get
			{
				return panorate;
			}
		}
	}
}
