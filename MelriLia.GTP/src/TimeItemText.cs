/*
 * Holds one string that is drawn inside or beside a time item's rectangle, formatted by a layout
 * found by name. The owning TimeItemTexts sets the back-reference when the text is inserted. Only
 * after that can the name be resolved through the Gantt's TimeItemTextLayouts, and edits can
 * travel up through that collection to repaint the time item area. The lookup adds a new layout
 * when the name is missing, so reading TimeItemTextLayout can grow the Gantt's collection; before
 * the text is attached, the getter returns null unless a layout was assigned directly.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

namespace MelriLia.GTP
{
	[Serializable]
	[TypeConverter(typeof(Converter))]
	public class TimeItemText
	{
		internal class Converter : CollectionContentConverter
		{
			public override Type ContentType()
			{
				return typeof(TimeItemText);
			}
		}

		private string text;
		private TimeItemTextLayout timeItemTextLayout;
		protected TimeItemTexts timeItemTexts;
		private string timeItemTextLayoutName="Default";

		public TimeItemText()
		{
		}

		internal void Draw(Graphics G,Rectangle r)
		{
			// Padding works as four insets: Left and Top move the near edges in, and Width and
			// Height pull the far edges in. For r = (10,20)-(110,40) and padding (2,3,4,5), rect
			// spans 12,23 to 106,35.
			Rectangle rect = Rectangle.FromLTRB (
				r.Left + TimeItemTextLayout.Padding.Left,
				r.Top + TimeItemTextLayout.Padding.Top,
				r.Right - TimeItemTextLayout.Padding.Width, 
				r.Bottom - TimeItemTextLayout.Padding.Height ); 
			// Outside text goes next to the rectangle rather than in it; inside text is skipped
			// unless the padded width stays positive.
			if (TimeItemTextLayout.OutsideText)
			{
				// A clone is changed so that the layout's shared format keeps its own alignments.
				StringFormat format = TimeItemTextLayout.TextFormat.Clone() as StringFormat;
				// Far moves the box down one height and anchors the text at its top, so the text
				// sits just below the rectangle; Near does the same upward. Center stays where it
				// is, and the horizontal alignment below is flipped the same way.
				if (format.LineAlignment == StringAlignment.Far)
				{
					rect.Y += rect.Height; 
					format.LineAlignment = StringAlignment.Near;
				}
				else if (format.LineAlignment == StringAlignment.Near) 
				{
					rect.Y -= rect.Height;
					format.LineAlignment = StringAlignment.Far;
				}

				if (format.Alignment == StringAlignment.Far)
				{
					rect.X += rect.Width; 
					format.Alignment = StringAlignment.Near;
				}
				else if (format.Alignment == StringAlignment.Near) 
				{
					rect.X -= rect.Width;
					format.Alignment = StringAlignment.Far;
				}

				using (SolidBrush brush = new SolidBrush(TimeItemTextLayout.Color))
					G.DrawString (Text,TimeItemTextLayout.Font,brush ,rect,format);
				format.Dispose();
			}
			else
				if (rect.Width > 0)
					using (SolidBrush brush = new SolidBrush(TimeItemTextLayout.Color))
						G.DrawString (Text,TimeItemTextLayout.Font,brush ,rect,TimeItemTextLayout.TextFormat);
		}


		


		public string Text
		{
			set{text = value;Changed();}
			get {return text;}
		}

		/// <summary>
		/// A layout assigned here stays cached until TimeItemTextLayoutName is set; the stored name
		/// does not change.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public TimeItemTextLayout TimeItemTextLayout
		{
			set{timeItemTextLayout = value; Changed(); }
			get 
			{
				EnsureTimeItemTextLayout();
				return timeItemTextLayout;
			}
		}

		public string TimeItemTextLayoutName
		{
			set
			{
				timeItemTextLayoutName = value;
				// The cached layout is dropped, so the new name is looked up.
				timeItemTextLayout = null;
				EnsureTimeItemTextLayout();
				Changed();
			}
			get 
			{
				return timeItemTextLayoutName;
			}
		}

		private void EnsureTimeItemTextLayout()
		{
			if (timeItemTextLayout == null && timeItemTexts != null && timeItemTexts.timeItem != null)
				timeItemTextLayout = timeItemTexts.timeItem.Gantt.TimeItemTextLayouts.GetFromName(TimeItemTextLayoutName);
		}


		public void Changed()
		{
			if (timeItemTexts != null) timeItemTexts.Changed();
		}

		[Browsable(false)]
		public TimeItemTexts TimeItemTexts
		{
			set{timeItemTexts = value; }
			get {return timeItemTexts;}
		}
	}
}
