using System;
using System.Timers;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MelriLia.GTP
{

	/// <summary>
	/// Abstrakte Basisklasse, die einen Bereich auf dem Bildschirm repräsentiert, in den
	/// man "offscreen" zeichnen möchte. Das heißt, man zeichnet erst in einen Speicherbereich
	/// und kopiert flackerfrei das Ergebnis auf dem Bildschirm (OnPaint). Die eigentliche Zeichen-Arbeit
	/// wird an die abgeleitete Klasse delegiert.
	/// 
	/// Diese Klasse kümmert sich um automatisches Scrollen, indem beim Mouse-Move-Eventhandler
	/// überprüft wird, ob die Mausposition außerhalb des "sichtbaren" Bereichs liegt.
	/// </summary>
	public abstract class OffscreenDraw : Control
	{
		protected bool isPrinting = false;

		protected abstract void OffscreenDrawing (Graphics G);

		protected abstract void UpdateForeground (Graphics G);

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int CalcTop				// virtuelle Top-Position
		{
			get 
			{
				if (isPrinting) return this.printRect.Top; return 0;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int CalcLeft				// virtuelle Left-Position
		{
			get 
			{
				if (isPrinting) return this.printRect.Left; return 0;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int CalcWidth				// virtuelle Width-Position
		{
			get 
			{
				if (isPrinting) return this.printRect.Width; return this.Width;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int CalcHeight				// virtuelle Height-Position
		{
			get 
			{
				if (isPrinting) return this.printRect.Height; return this.Height;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsPrinting
		{
			get 
			{
				return this.isPrinting;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Rectangle PrintRect
		{
			get 
			{
				return this.printRect;
			}
		}


		public virtual void PrintInit()
		{
			this.isPrinting = true;
		}

		public virtual void PrintPage(Graphics G, Rectangle Margins)
		{
			// Printing coordinates come from the margins; CalcTop/CalcLeft/CalcWidth/CalcHeight
			// return this rectangle while isPrinting is true.
			this.printRect =  Rectangle.FromLTRB (Margins.Left, Margins.Top, Margins.Right, Margins.Bottom);
			G.SetClip (this.printRect);
		}

		public virtual void PrintEnd()
		{
			this.isPrinting = false;
			// After printing the screen picture is redrawn, because the Calc values switch back to
			// the control size.
			Invalidate();
		}


		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Graphics Graphics
		{
			get 
			{
				// Each call returns a new Graphics on the offscreen bitmap, which the caller owns;
				// null when the control has no size.
				if (offscreenBitmap != null)
				return Graphics.FromImage (offscreenBitmap);
				return null;
			}
		}

		internal virtual void PerformAutoScroll (int ScrollDir)
		{
		}

		private void scrollTimer_Elapsed(object x, System.Timers.ElapsedEventArgs e)
		{
			// SynchronizingObject makes this run on the control's thread.
			PerformAutoScroll (currentScrollDirection);
		}

		private void HandleScroll (int scrolldir)
		{
			// The timer is only switched when the direction changes, so repeated moves in the same
			// direction do not restart its 200 ms interval.
			if (scrolldir != currentScrollDirection)
			{
			  this.currentScrollDirection = scrolldir;
			  if (currentScrollDirection == 0 || logicalDrawingState)
			    scrollTimer.Enabled = false;
			  else
				scrollTimer.Enabled = true;
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			HandleScroll(0);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			int scrolldir = 0;
			// Auto-scroll only applies while dragging with the left button; any other move stops
			// the timer. Direction is a Scrolldir bit mask, so a drag above and to the left gives
			// left and up.
			if (e.Button == MouseButtons.Left)
			{
				if (e.X < 0) scrolldir += (int)Scrolldir.left;
				if (e.X > Width) scrolldir += (int)Scrolldir.right;
				if (e.Y < 0) scrolldir += (int)Scrolldir.up;
				if (e.Y > Height) scrolldir += (int)Scrolldir.down;
			}
			HandleScroll (scrolldir);
		}

		private int currentScrollDirection = 0;		// Scroll-Art im mouse move

		private void OnResize(object sender, EventArgs e)
		{
			if (Width > 0 && Height > 0)
			{
				// A resize to the same size keeps the existing bitmap and its content, so no
				// redraw is forced.
				if (offscreenBitmap != null &&
					offscreenBitmap.Width == Width && 
					offscreenBitmap.Height == Height)
					return;
				offscreenBitmap = new Bitmap (Width, Height);
			}
			else
				offscreenBitmap = null;
			contentChanged = true;
			Invalidate();
		}

		#region Bitmap Mit Abstract-Methode Erstellen
		// Offscreen-Zeichnen

		private Bitmap offscreenBitmap;
		private Bitmap foregroundBitmap;

		private bool drawForeground = false;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool DrawForeground
		{
			get
			{
				return drawForeground;
			}
			set
			{
				// The translucency attributes are built the first time the foreground is switched
				// on; OnPaint uses imageAtt only while DrawForeground is true.
				if (value && !drawForeground)
					Init();
				drawForeground = value;
				Refresh();
			}
		}

		protected Rectangle printRect;

		private int alpha = 100;
		private int alphadiff = 5;

		protected void Init()
		{
		// Identity matrix except alpha scaled by 0.6, so the foreground layer is drawn at 60 % of
		// its own opacity.
		float[][] ptsArray ={new float[] {1, 0, 0, 0, 0},
							 new float[] {0, 1, 0, 0, 0},
							 new float[] {0, 0, 1, 0, 0},
							 new float[] {0, 0, 0, 0.6f, 0}, 
							 new float[] {0, 0, 0, 0, 1}};
			

		ColorMatrix clrMatrix = new ColorMatrix(ptsArray);

		imageAtt = new ImageAttributes();
		imageAtt.SetColorMatrix (clrMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
		}

		private System.Timers.Timer scrollTimer;
		private ImageAttributes imageAtt;
		private bool eval=false;

		internal bool Eval
		{
			get
			{
				return eval;
			}
			set
			{
				eval=value;
			}
		}
	
		private void HandleEval (Graphics G)
		{
			if (Eval)
			{
				// Alpha bounces between 0 and 150 in steps of 5 on each full redraw, e.g. 145 ->
				// 150 -> 145 on the turn.
				alpha += alphadiff;
				if (alpha > 150)
				{
					alphadiff=-5;
					alpha=150;
				}
				else if (alpha < 0)
				{
					alphadiff = 5;
					alpha=0;
				}
				Font f = new Font (FontFamily.GenericMonospace, 46, FontStyle.Bold);
				System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
				// Text is drawn in a coordinate system rotated 45 degrees about the origin, so the
				// negative y offsets still land inside the control.
				m.RotateAt (45, new Point (0,0));
				G.Transform=m;
				G.DrawString ("Evaluation", f, new SolidBrush (Color.FromArgb (alpha, 255, 0, 0)), 60, -40);
				G.DrawString ("melriLia.example", f, new SolidBrush (Color.FromArgb (alpha, 0, 255, 0)), 90, -10);
				System.Drawing.Drawing2D.Matrix m2 = new System.Drawing.Drawing2D.Matrix();
				m2.RotateAt (-45, new Point (0,0));
				G.Transform=m2;
				f.Dispose();
			}
		}

		private OffscreenDrawEvent backgroundPaint;
		private OffscreenDrawEvent foregroundPaint;
		/// <summary>
		/// This event is fired on a paint event and can be used
		/// after that event is invoked the ongrid will paint
		/// </summary>
		public event OffscreenDrawEvent OnOffscreenPaintBackground
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				backgroundPaint += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				backgroundPaint -= value;
			}
		}


		/// <summary>
		/// This event is fired on a paint event and can be used
		/// before that event is invoked the ongrid has painted
		/// </summary>
		public event OffscreenDrawEvent OnOffscreenPaintForeground
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				foregroundPaint += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				foregroundPaint -= value;
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Bitmap Bitmap
		{
			get 
			{
				return offscreenBitmap;
			}
		}

		public void DrawToGraphic (Graphics g)
		{
			// Order matters: background handlers, then the derived drawing, then foreground
			// handlers, then the watermark on top.
			g.Clear (this.BackColor);
			OffscreenBackgroundDrawing(g);
			CallOnOffscreenPaintBackground(g);
			OffscreenDrawing(g);
			CallOnOffscreenPaintForeground(g);
			HandleEval(g);
		}

		/// <summary>
		/// Drawn after the background is cleared and before the OnOffscreenPaintBackground handlers.
		/// </summary>
		protected virtual void OffscreenBackgroundDrawing(Graphics G)
		{
		}

		protected void CallOnOffscreenPaintBackground(Graphics G)
		{
			if (backgroundPaint != null)
				backgroundPaint(this, new OffscreenDrawArgs(G));
		}

		protected void CallOnOffscreenPaintForeground(Graphics G)
		{
			if (foregroundPaint != null)
				foregroundPaint(this, new OffscreenDrawArgs(G));
		}

		/// <summary>
		/// True while the offscreen picture no longer matches the content and waits for a redraw.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool IsInvalidated
		{
			get { return contentChanged; }
		}

		private bool logicalDrawingState = false;

		/// <summary>
		/// Switches the control for good to drawing without a window (for example into images on a
		/// server): no scrollbars and no auto-scroll.
		/// </summary>
		public void EnterLogicalDrawingState()
		{
			logicalDrawingState = true;
			scrollTimer.Enabled = false;
		}

		private bool insideDraw = false;
		private bool contentChanged = true;

		private void OnPaint(object sender, PaintEventArgs pe)
		{
		  try
		  {
			insideDraw = true;

			Bitmap bmp = offscreenBitmap;
			if (contentChanged)
			{
				using (Graphics og = Graphics.FromImage (bmp))
					DrawToGraphic (og);
				// Only clear the dirty flag if the bitmap drawn into is still the current one; a
				// resize during drawing replaces offscreenBitmap, and the new bitmap must still be
				// painted on the next pass.
				if (bmp == this.offscreenBitmap)
					contentChanged = false;
			}
			pe.Graphics.DrawImage(bmp, 0, 0);

			if (DrawForeground)
			{
				if (foregroundBitmap == null ||
					foregroundBitmap.Width != Width ||
					foregroundBitmap.Height != Height)
					foregroundBitmap = new Bitmap (Width, Height);

				using (Graphics G = Graphics.FromImage (foregroundBitmap))
				{
					// Clear to fully transparent so only what UpdateForeground draws covers the
					// offscreen picture.
					G.Clear(Color.FromArgb (0, 255, 255, 255));

					UpdateForeground (G);
				}

				pe.Graphics.DrawImage (foregroundBitmap, 
					new Rectangle (0, 0, Width, Height),
					0, 0, Width, Height, GraphicsUnit.Pixel, imageAtt);
			}  else
				foregroundBitmap = null;
		  }
		  catch (Exception e)
		  {
			// A failing draw is shown as text in the control instead of propagating out of the
			// paint handler.
			pe.Graphics.DrawString ("Draw loop Exception: " + e.Message + " in " + this.Name, 
				Font, SystemBrushes.ControlDarkDark, 10, 10);
		  }
		  insideDraw = false;
		}

		/// <summary>
		/// Override BackgroundImage, so that it can be hidden from serializer.
		/// </summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override System.Drawing.Image BackgroundImage
		{
			get 
			{
				return base.BackgroundImage;
			}
			set 
			{
				base.BackgroundImage = value;
			}
		}


		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// Any invalidation counts as a content change, so the next OnPaint redraws the
			// offscreen bitmap rather than only copying it.
			ContentChanged();
			base.OnInvalidated (e);
		}

		internal void ContentChanged ()
		{
			// Invalidate calls made from inside OnPaint (for example by a paint handler) must not
			// mark the content dirty again, or every paint would trigger another full redraw.
			if (!insideDraw)
				contentChanged = true;
		}

		# endregion

		public OffscreenDraw (System.ComponentModel.IContainer container)
		{
			// The control is registered with the container before SetUp attaches handlers.
			container.Add (this);
			SetUp();
		}

		public OffscreenDraw ()
		{
			SetUp();
		}

		protected virtual void SetUp ()
		{
			Resize += new EventHandler(OnResize);
			Paint += new PaintEventHandler(OnPaint);

			MouseMove += new MouseEventHandler(OnMouseMove);
			MouseUp += new MouseEventHandler (OnMouseUp);
			scrollTimer = new System.Timers.Timer (200);
			scrollTimer.Enabled = false;
			scrollTimer.SynchronizingObject = this;
			scrollTimer.Elapsed += new System.Timers.ElapsedEventHandler(scrollTimer_Elapsed);

			// Wichtiger Aufruf für OnPaint
			SetStyle (ControlStyles.UserPaint, true);
			SetStyle (ControlStyles.DoubleBuffer, true);
			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true); 
		}
	}

}
