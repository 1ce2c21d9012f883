/*
 * A button that, while the left mouse button is held, runs a worker thread raising PanEvent about
 * every 100 ms with a speed that rises the longer it is held. Release clears the flag, joins the
 * worker and resets the counter. Paint draws one of two embedded arrow icons chosen by direction.
 * Handlers are called on the worker thread, so any control access from them has to be marshalled
 * to the UI thread.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Threading;

namespace MelriLia.GTP
{
	[ToolboxItem(false)]
	public class PanButton : System.Windows.Forms.Button
	{
		public enum PanDirection {backward, forward} ;
		public delegate void PanEventHandler(object sender, PanEventArgs pe);
		/// <summary>
		/// Ticks 1–5 give slow, 6–11 medium and 12 onward fast.
		/// </summary>
		private int depressCounter = 0;
		private bool pressed = false;
		private PanDirection direction;
		private Thread eventThread;
		private Icon arrowCenter;
		private Icon arrowOffset;

		public PanButton(PanDirection direction)
		{
			this.direction = direction;
			MouseDown += new MouseEventHandler(PanButtonPressed);
			MouseUp += new MouseEventHandler(PanButtonReleased);
			Paint += new PaintEventHandler(PanButtonPaint);
			if (direction == PanDirection.forward)
			{
				// Icon(Type, string) loads the embedded resource scoped by PanButton's namespace.
				arrowCenter = new Icon(typeof(PanButton), "rightarrowc.ico");
				arrowOffset = new Icon(typeof(PanButton), "rightarrowo.ico");
			}
			else
			{
				arrowCenter = new Icon(typeof(PanButton), "leftarrowc.ico");
				arrowOffset = new Icon(typeof(PanButton), "leftarrowo.ico");
			}
		}
		/// <summary>
		/// Backing delegate; add and remove lock the instance through
		/// MethodImplOptions.Synchronized.
		/// </summary>
		PanEventHandler bh;

		public event PanEventHandler PanEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				bh += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				bh -= value;
			}
		}

		private void PanButtonReleased(object sender, MouseEventArgs me)
		{
			if (me.Button == MouseButtons.Left)
			{
				pressed = false;
				// Join waits for the worker's current sleep and handler call to end.
				if (eventThread != null)
					eventThread.Join();
				eventThread = null;
				// Reset only once the worker has stopped, so its last tick cannot carry over.
				depressCounter = 0;
			}
		}

		private void PanButtonPressed(object sender, MouseEventArgs me)
		{
			if (me.Button == MouseButtons.Left)
			{
				pressed = true;
				// A new thread is started for each press, and the first event fires at once.
				eventThread = new Thread(new ThreadStart(RaisePanEvent));
				eventThread.Start();
			}
		}

		private void RaisePanEvent()
		{
			while(pressed)
			{
				depressCounter ++;
				PanEventArgs.PanSpeed f;
				if (depressCounter < 6)
					f = PanEventArgs.PanSpeed.slow;
				else 
				if (depressCounter < 12)
					f = PanEventArgs.PanSpeed.medium;
				else
					f = PanEventArgs.PanSpeed.fast;
				if (bh != null)
				{
					PanEventArgs pe = new PanEventArgs(f);
					bh(this, pe);
				}
				Thread.Sleep(100);
			}

		}

		private void PanButtonPaint(object sender, PaintEventArgs e)
		{
			// The pressed icon shows only while the left button is physically down and this button
			// saw the press.
			if (Control.MouseButtons == MouseButtons.Left && pressed)
				e.Graphics.DrawIcon(arrowOffset, -14, -10);
			else
				e.Graphics.DrawIcon(arrowCenter, -14, -10);
		}
	}
}
