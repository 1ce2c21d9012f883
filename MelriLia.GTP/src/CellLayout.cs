/*
 * Holds the look of a grid cell (colors, font, alignment, padding, spacing, image indices and four
 * border lines) and keeps GDI+ brushes, pens and StringFormat objects in step with those settings.
 * Color setters rebuild their brush and pen, and the alignment and ellipsis setters rebuild all
 * four text formats through CreateFormat. Most setters then call Changed, which forwards to the
 * owning CellLayouts collection when one is attached. Border LineOption objects are created on
 * first read and are bound back to this layout. Clone copies them deeply and shares everything
 * else.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP
{
	[Serializable]
	[TypeConverterAttribute(typeof(CellLayout.Converter))]
	public partial class CellLayout : ICloneable
	{
		private Color backgroundColor = System.Drawing.Color.White;
		private bool backgroundUse=false;
		private Color selectedColor = System.Drawing.SystemColors.Highlight;
		private Color deSelectedColor = System.Drawing.SystemColors.Highlight;
		private bool endEllipsis = false;
		private int minHeight = 19;
		private string name = "<new>";
		private Rectangle padding = new Rectangle(0,0,0,0);
		private Rectangle spacing = new Rectangle(0,0,0,0);
		private Color fontColorSelected = System.Drawing.SystemColors.HighlightText;
		private Color fontColor = System.Drawing.SystemColors.ControlText;
		private Color headerBackgroundColor = System.Drawing.SystemColors.ControlDark;
		private int imageIndex_unselect = -1;
		private int imageIndex_select = -1;
		private Color headerBackgroundGradiantColor = System.Drawing.SystemColors.ControlLight;


		/// <summary>
		/// Four variants built together by CreateFormat: plain, no-wrap, right-to-left, and no-wrap
		/// right-to-left. Read them through the properties so that EnsureFormats can rebuild them
		/// when they are null.
		/// </summary>
		private StringFormat textFormat = null;
		private StringFormat textFormatNoWrap = null;
		private StringFormat _textFormatRightToLeft = null;
		private StringFormat _textFormatNoWrapRightToLeft = null;
		private SolidBrush backBrush;
		private SolidBrush blackBrush;
		private Pen lightPen;
		private Pen darkPen;
		private Pen blackPen;
		private Pen backgroundPen;

		private SolidBrush selectedBrush;
		private SolidBrush deSelectedBrush;
		private Pen selectedPen;
		private Pen deSelectedPen;

		private Font font = null;

		private StringAlignment horzAlign = StringAlignment.Near;
		private StringAlignment vertAlign = StringAlignment.Center;

		private LineOption lineTop;
		private LineOption lineBottom;
		private LineOption lineRight;
		private LineOption lineLeft;

		/// <summary>
		/// Builds the pens and brushes from the field defaults and turns off the left and top
		/// border lines, leaving right and bottom in LineOption's initial state. It then creates
		/// the text formats, so a new layout can draw at once.
		/// </summary>
		public CellLayout()
		{
			lightPen=new Pen(System.Drawing.SystemColors.ControlLight,1.0F);
			darkPen=new Pen(System.Drawing.SystemColors.ControlDark,1.0F);
			blackPen=new Pen(Color.Black,1.0F);
			blackBrush = new SolidBrush(Color.Black);
		
			selectedBrush = new SolidBrush(selectedColor);
			selectedPen= new Pen(selectedColor,1.0F);

			deSelectedBrush = new SolidBrush(deSelectedColor);
			deSelectedPen= new Pen(deSelectedColor,1.0F);

			backBrush = new SolidBrush(backgroundColor);
			backgroundPen = new Pen(backgroundColor,1.0F);

			deSelectedBrush = new SolidBrush(deSelectedColor);
			deSelectedPen= new Pen(deSelectedColor);
			LineLeft.Use = false;
			LineTop.Use = false;
			CreateFormat();
		}
		/// <summary>
		/// With no owner collection attached, a change goes unreported.
		/// </summary>
		public void Changed()
		{
			if (fcellLayouts != null)
				fcellLayouts.Changed();
		}

		public Color BackgroundColor
		{
			get {return backgroundColor;}
			// The brush and pen are replaced rather than recolored, so objects fetched earlier
			// through BackgroundBrush or BackgroundPen keep the old color.
			set
			{
				backgroundColor=value;
				backBrush = new SolidBrush(backgroundColor);
				backgroundPen = new Pen(backgroundColor,1.0F);
				Changed();
			}
		}

		public string Name
		{
			get {return name;}
			set
			{
				name=value; 
				Changed();
			}
		}

		public Rectangle Padding
		{
			get {return padding;}
			set
			{
				padding=value;
				Changed();
			}
		}

		public Rectangle Spacing
		{
			get {return spacing;}
			set
			{
				spacing=value; 
				Changed();
			}
		}

		internal SolidBrush BackgroundBrush
		{
			get {return backBrush;}
		}

		public Color SelectedColor
		{
			get {return selectedColor;}
			set
			{
				selectedColor=value;
				selectedBrush = new SolidBrush(selectedColor);
				selectedPen = new Pen(selectedColor);
				Changed();
			}
		}

		public Color FontColorSelected
		{
			get {return fontColorSelected;}
			set
			{
				fontColorSelected=value;
				Changed();
			}
		}

		public Color FontColor
		{
			get {return fontColor;}
			set
			{
				fontColor=value; 
				Changed();
			}
		}

		public Color HeaderBackgroundColor
		{
			get {return headerBackgroundColor;}
			set
			{
				headerBackgroundColor=value; 
				Changed();
			}
		}

		public int ImageIndex_UnSelect
		{
			get {return imageIndex_unselect;}
			set
			{
				imageIndex_unselect=value;
				Changed();
			}
		}

		public int ImageIndex_Select
		{
			get {return imageIndex_select;}
			set
			{
				imageIndex_select=value;
				Changed();
			}
		}

		public Color HeaderBackgroundGradiantColor
		{
			get { return headerBackgroundGradiantColor; }
			set
			{
				headerBackgroundGradiantColor=value; 
				Changed();
			}
		}

		public Color DeSelectedColor
		{
			get {return deSelectedColor;}
			set
			{
				deSelectedColor=value;
				deSelectedBrush = new SolidBrush(deSelectedColor);
				deSelectedPen = new Pen(deSelectedColor);
				Changed();
			}
		}

		public Font Font
		{
			get
			{
				// Resolved once and cached. The grid control's font is cloned when this layout's
				// collection has a grid control; otherwise a 12-point Times font is made. A later
				// change of the grid font does not reach a cached value.
				if (font == null)
					if (fcellLayouts != null && fcellLayouts.gridControl != null)
						font = (Font) fcellLayouts.gridControl.Font.Clone();
					else
						font=new Font("Times",12.0F,FontStyle.Regular);
				return font;
			}
			set
			{
				font=value; 
				Changed();
			}
		}
		private string dateTimeFormat;
		/// <summary>
		/// Stored only; unlike most other settings, setting it does not call Changed.
		/// </summary>
		public string DateTimeFormat
		{
			get {return this.dateTimeFormat;}
			set 
			{
				dateTimeFormat=value;
			}
		}

		internal SolidBrush SelectedBrush
		{
			get {return selectedBrush;}
		}

		internal SolidBrush DeSelectedBrush
		{
			get {return deSelectedBrush;}
		}

		internal Pen SelectedPen
		{
			get {return selectedPen;}
		}

		internal Pen DeSelectedPen
		{
			get {return deSelectedPen;}
		}

		internal SolidBrush BlackBrush
		{
			get {return blackBrush;}
		}

		public bool EndEllipsis
		{
			get {return endEllipsis;}
			set
			{
				endEllipsis=value; 
				CreateFormat();
				Changed();	  
			}
		}


		[Browsable(false)]
		public StringFormat TextFormat
		{
			get
			{
				EnsureFormats();
				return textFormat;
			}
		}

		/// <summary>
		/// All four formats are rebuilt when the plain one is null, because CreateFormat always
		/// sets them together.
		/// </summary>
		private void EnsureFormats()
		{
			if (textFormat == null)
				CreateFormat();
		}

		[Browsable(false)]
		public StringFormat TextFormatNoWrapRightToLeft
		{
			get {EnsureFormats(); return _textFormatNoWrapRightToLeft;}
		}

		[Browsable(false)]
		public StringFormat TextFormatRightToLeft
		{
			get {EnsureFormats(); return _textFormatRightToLeft;}
		}

		[Browsable(false)]
		public StringFormat  TextFormatNoWrap
		{
			get {EnsureFormats(); return textFormatNoWrap;}
		}

		public int MinHeight
		{
			get {return minHeight;}
			set
			{
				minHeight=value;
				Changed();
			}
		}

		public bool BackgroundUse
		{
			get { return backgroundUse; }
			set
			{
				backgroundUse = value;
				Changed();
			}
		}
		public StringAlignment HorzAlign
		{
			get {return horzAlign;}
			set
			{
				horzAlign=value; 
				CreateFormat();
				Changed();
			}
		}

		public StringAlignment VertAlign
		{
			get {return vertAlign;}
			set
			{
				vertAlign=value;
				CreateFormat();
				Changed();
			}
		}

		/// <summary>
		/// The getter creates a default line on first read. The setter binds the given line to this
		/// layout through SafeInit before storing it. A null value is stored as is and is replaced
		/// by a new line on the next read.
		/// </summary>
		public LineOption LineTop
		{
			get
			{
				if (lineTop == null)
					lineTop = new LineOption(this);
				return lineTop;
			}
			set
			{
				SafeInit(value);
				lineTop = value;
				Changed();
			}
		}

		private void SafeInit(LineOption lo)
		{
			if (lo != null)
				lo.cellLayout = this;
		}
		public LineOption LineBottom
		{
			get
			{
				if (lineBottom == null)
					lineBottom = new LineOption(this);
				return lineBottom;
			}
			set
			{
				SafeInit(value);
				lineBottom = value; 
				Changed();
			}
		}

		public LineOption LineRight
		{
			get {
				if (lineRight == null)
					lineRight = new LineOption(this);
				return lineRight;
			}
			set
			{
				SafeInit(value);
				lineRight= value; 
				Changed();
			}
		}

		public LineOption LineLeft
		{
			get {
				if (lineLeft == null)
					lineLeft = new LineOption(this);
				return lineLeft;
			}
			set
			{
				SafeInit(value);
				lineLeft = value; 
				Changed();
			}
		}
		/// <summary>
		/// Each variant is cloned from one that already carries the alignment and trimming, so all
		/// four agree. The no-wrap right-to-left copy comes from the no-wrap one and so ends with
		/// both flags. Example: HorzAlign Far with EndEllipsis true gives four Far-aligned,
		/// ellipsis-trimmed formats that differ only in NoWrap and DirectionRightToLeft.
		/// </summary>
		private void CreateFormat()
		{
			textFormat=new StringFormat();
			textFormat.Alignment = horzAlign;
			textFormat.LineAlignment = vertAlign;
			if(endEllipsis)
				textFormat.Trimming = StringTrimming.EllipsisCharacter;

			textFormatNoWrap = (StringFormat) textFormat.Clone();
			textFormatNoWrap.FormatFlags |= StringFormatFlags.NoWrap;

			_textFormatRightToLeft = (StringFormat) textFormat.Clone();
			_textFormatRightToLeft.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

			_textFormatNoWrapRightToLeft = (StringFormat) textFormatNoWrap.Clone();
			_textFormatNoWrapRightToLeft.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}

		internal Pen LightPen
		{
			get {return lightPen;}
		}

		internal Pen DarkPen
		{
			get {return darkPen;}
		}

		internal Pen BlackPen
		{
			get {return blackPen;}
		}

		internal Pen BackgroundPen
		{
			get {return backgroundPen;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MelriLia.GTP.CellLayouts CellLayouts
		{
			get {return fcellLayouts;}
			set	{fcellLayouts = value;}
		}

		/// <summary>
		/// MemberwiseClone copies references, so the copy shares its brushes, pens, text formats,
		/// font and owner collection with this layout until a setter replaces them. Only the four
		/// border lines are cloned and repointed to the copy. Their assignment goes through the
		/// setters, so Changed fires on the shared owner.
		/// </summary>
		public object Clone()
		{
			CellLayout c = (CellLayout) MemberwiseClone();

			c.LineTop = (LineOption) LineTop.Clone();
			c.LineTop.cellLayout = c;

			c.LineBottom = (LineOption) LineBottom.Clone();
			c.LineBottom.cellLayout = c;

			c.LineRight = (LineOption) LineRight.Clone();
			c.LineRight.cellLayout = c;

			c.LineLeft = (LineOption) LineLeft.Clone();
			c.LineLeft.cellLayout = c;

			return c;
		}

		/// <summary>
		/// Used by Changed and by the Font fallback; it is null while the layout is unattached.
		/// </summary>
		protected CellLayouts fcellLayouts = null;	

		/// <summary>
		/// Picks the wrapping format for the given text direction. TextFormatRightLeftSupportNoWrap
		/// does the same for the no-wrap pair.
		/// </summary>
		public StringFormat TextFormatRightLeftSupport(bool righttoleft)
		{
			if (righttoleft)
				return TextFormatRightToLeft;
			else
				return TextFormat;
		}
		public StringFormat TextFormatRightLeftSupportNoWrap(bool righttoleft)
		{
			if (righttoleft)
				return TextFormatNoWrapRightToLeft;
			else
				return TextFormatNoWrap;
		}

	}
}
