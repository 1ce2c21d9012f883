/*
 * Holds one named set of text drawing settings: padding, font, color, alignments, ellipsis
 * trimming, the outside flag and an image index. Each setter calls Changed, which repaints the
 * Gantt's time item area through the owning collection once that collection has set the
 * back-reference. The StringFormat comes from the two alignments and the ellipsis flag and is
 * rebuilt whenever one of them is set.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

namespace MelriLia.GTP
{
	[Serializable ]
	[TypeConverter(typeof(Converter))]
	public class TimeItemTextLayout
	{
		internal class Converter : CollectionContentConverter
		{
			public override Type ContentType()
			{
				return typeof(TimeItemTextLayout);
			}
		}

		private Rectangle padding;
		private Font font;
		private bool endEllipsis;
		private StringFormat textFormat;

		private Color color;
		private string name;
		private StringAlignment horzAlign;
		private StringAlignment vertAlign;
		private bool outsideText;
		private int imageIndex;
	
		protected TimeItemTextLayouts timeItemTextLayouts;

		/// <summary>
		/// Read as insets, not as a box: Left and Top pad the near sides, and Width and Height pad
		/// the far sides.
		/// </summary>
		public Rectangle Padding
		{
			set 
			{
				padding = value;
				Changed();
			}
			get {return padding;}
		}

		
		public Font Font
		{
			set 
			{
				font = value;
				Changed();
			}
			get 
			{
				// A missing font falls back to 8-point Times, which is created on first read and
				// kept.
				if (font == null)
					font = new Font("Times",8,FontStyle.Regular);
				return font;
			}
		}

		public bool EndEllipsis
		{
			set 
			{
				endEllipsis = value;
				CreateFormat();
				Changed();
			}
			get {return endEllipsis;}
		}

		/// <summary>
		/// Replaces the cached format; trimming is set only when ellipsis is on, and otherwise the
		/// StringFormat default stays.
		/// </summary>
		private void CreateFormat()
		{
			textFormat = new StringFormat();
			textFormat.Alignment = horzAlign;
			textFormat.LineAlignment = vertAlign; 
			if (endEllipsis)
				textFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Built on first read, so a layout with no alignment set still gets a format with both
		/// alignments at Near, the enum's default.
		/// </summary>
		internal StringFormat TextFormat
		{
			get {if (textFormat == null) CreateFormat(); return textFormat;}
		}


		public Color Color
		{
			set 
			{
				color = value;
				Changed();
			}
			get {return color;}
		}

		public string Name
		{
			set 
			{
				name = value;
				Changed();
			}
			get {return name;}
		}


		public StringAlignment HorzAlign
		{
			set 
			{
				horzAlign = value; 
				CreateFormat();
				Changed();
			}
			get {return horzAlign;}
		}

		public StringAlignment VertAlign
		{
			set 
			{
				vertAlign = value; 
				CreateFormat();
				Changed();
			}
			get {return vertAlign;}
		}

		public bool OutsideText
		{
			set 
			{
				outsideText = value; 
				Changed();
			}
			get {return outsideText;}
		}


		public int ImageIndex
		{
			set 
			{
				imageIndex = value;
				Changed();
			}
			get {return imageIndex;}
		}


		public void Changed()
		{
			if (timeItemTextLayouts != null) timeItemTextLayouts.Changed();
		}

		[Browsable(false)]
		public TimeItemTextLayouts TimeItemTextLayouts
		{
			set{timeItemTextLayouts = value; }
			get {return timeItemTextLayouts;}
		}



	}
}
