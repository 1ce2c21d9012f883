using System;
using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP{
	[Serializable]
	[TypeConverter(typeof(CellLayout.Converter))]
	public class CellLayout : ICloneable{
		protected CellLayouts cellLayouts;

		Color backgroundColor;
		public Color BackgroundColor{
			get{return backgroundColor;}
			// The brush and pen are rebuilt together with the colour. Until this setter runs,
			// BackgroundBrush and BackgroundPen are null.
			set{
				backgroundColor = value;
				backBrush = new SolidBrush(backgroundColor);
				backgroundPen = new Pen(backgroundColor, 1);
				Changed();
			}
		}		

		bool backgroundUse;
		string name;
		public string Name{ get{return name;}
			set{ name = value; Changed(); }
		}
		Rectangle padding;
		public Rectangle Padding{
			get{return padding;}
			set{ padding = value; Changed();}
		}

		Rectangle spacing;
		public Rectangle Spacing{
			get{return spacing;}
			set{ spacing = value; Changed();}
		}

		Color selectedColor;
		SolidBrush backBrush;
		internal SolidBrush BackgroundBrush{get{ return backBrush; }}

		/// <summary>
		/// SelectedBrush and SelectedPen are only created here. Drawing a selected cell before this
		/// is set would use null.
		/// </summary>
		public Color SelectedColor{
			get{return selectedColor;}
			set{
				selectedColor = value;
				selectedBrush = new SolidBrush(selectedColor);
				selectedPen = new Pen(selectedColor);
				Changed();				
			}
		}

		Color fontColor;
		public Color FontColor{
			get{return fontColor;}
			set{
				fontColor = value;
				Changed();
			}
		}


		Color headerBackgroundColor;
		public Color HeaderBackgroundColor{
			get{return headerBackgroundColor;}
			set{ headerBackgroundColor = value; Changed(); }
		}
	

		int imageIndex_unselect, imageIndex_select;
		public int ImageIndex_UnSelect{
			get{return imageIndex_unselect;}
			set{ imageIndex_unselect = value; Changed();}
		}

		public int ImageIndex_Select{
			get{return imageIndex_select;}
			set{ imageIndex_select = value; Changed();}
		}
		Color headerBackgroundGradiantColor;

		public Color HeaderBackgroundGradiantColor{
			get{return headerBackgroundGradiantColor;}
			set{ headerBackgroundGradiantColor = value; Changed (); }
		}

		Color deSelectedColor;
		public Color DeSelectedColor{
			get{return deSelectedColor;}
			set{ 
				deSelectedColor = value; 				
				deSelectedBrush = new SolidBrush(deSelectedColor);
				deSelectedPen = new Pen(deSelectedColor);
				Changed();
			}
		}

		Font font;
		public Font Font{ get{return font;}
			set{ font = value; Changed(); }
		}

		SolidBrush selectedBrush;

		internal SolidBrush SelectedBrush{
			get{return    	selectedBrush   	;}
			
		}

		SolidBrush deSelectedBrush;
		SolidBrush blackBrush;
		internal SolidBrush DeSelectedBrush{ get{return deSelectedBrush;} }

		internal SolidBrush BlackBrush{ get{return blackBrush;}}

		Pen selectedPen;
		Pen deSelectedPen;
		Pen blackPen;
		bool endEllipsis;

		internal Pen SelectedPen{ get{return selectedPen;} }

		internal Pen DeSelectedPen{ get{return deSelectedPen;} }

		/// <summary>
		/// Alignment and ellipsis are baked into cached StringFormats, so these setters must
		/// rebuild them.
		/// </summary>
		public bool EndEllipsis{ get{return endEllipsis;} 
			set{ endEllipsis = value; CreateFormat(); Changed();}
		}

		StringFormat textFormat;
		StringFormat textFormatNoWrap;
		[ BrowsableAttribute (false) ]
		public StringFormat TextFormat{ get{if(textFormat == null) CreateFormat(); return textFormat;} }
		[ BrowsableAttribute (false) ]
		public StringFormat TextFormatNoWrap{ get{if(textFormatNoWrap == null) CreateFormat(); return textFormatNoWrap;} }
		
		int minHeight;
		public int MinHeight{
			get{return minHeight;}
			set{ minHeight = value; Changed();}
		}

		public bool BackgroundUse{
			get{return backgroundUse;}
			set{ backgroundUse = value; Changed();}
		}
		StringAlignment horzAlign, vertAlign;
		public StringAlignment HorzAlign{ get{return horzAlign;} set{ horzAlign = value; CreateFormat(); Changed();} }
		public StringAlignment VertAlign{ get{return vertAlign;} set{ vertAlign = value; CreateFormat(); Changed();} }		

		LineOption lineTop, lineBottom, lineRight, lineLeft;

		/// <summary>
		/// Lines are created lazily with the defaults: on, LightGray, 1 pixel wide. A set claims
		/// the LineOption for this layout.
		/// </summary>
		public LineOption LineTop{
			get{
				if(lineTop == null) lineTop = new LineOption(this);
				return lineTop;
			}
			set{ value.cellLayout = this; lineTop = value; Changed(); }
		} 

		public LineOption LineBottom{
			get{
				if(lineBottom == null) lineBottom = new LineOption(this);
				return lineBottom;
			}
			set{ value.cellLayout = this; lineBottom = value; Changed(); }
		} 

		public LineOption LineRight{
			get{
				if(lineRight == null) lineRight = new LineOption(this);
				return lineRight;
			}
			set{ value.cellLayout = this; lineRight = value; Changed(); }
		} 

		public LineOption LineLeft{
			get{
				if(lineLeft == null) lineLeft = new LineOption(this);
				return lineLeft;
			}
			set{ value.cellLayout = this; lineLeft = value; Changed(); }
		} 
		/// <summary>
		/// The no-wrap format is cloned from the wrapping one, so both share alignment and
		/// trimming.
		/// </summary>
		void CreateFormat(){
			textFormat = new StringFormat();
			textFormat.Alignment = horzAlign;
			textFormat.LineAlignment = vertAlign;
			if(endEllipsis) textFormat.Trimming = StringTrimming.EllipsisCharacter;			
			textFormatNoWrap = (StringFormat) textFormat.Clone();
			textFormatNoWrap.FormatFlags |= StringFormatFlags.NoWrap;
		}

		Pen lightPen;
		Pen darkPen;

		internal Pen LightPen{ get{return lightPen;} }
		internal Pen DarkPen{ get{return darkPen;} }
		internal Pen BlackPen{ get{return blackPen;} }

		Pen backgroundPen;
		internal Pen BackgroundPen{ get{return backgroundPen;} }
		public void Changed(){
			if(cellLayouts != null) cellLayouts.Changed();
		}
		[ BrowsableAttribute (false) ]
		public CellLayouts CellLayouts{ get{return cellLayouts;} set{ cellLayouts = value; } }
		/// <summary>
		/// MemberwiseClone would share the line objects. Each one is cloned and re-owned so edits
		/// to the copy do not reach the source. Brushes, pens, fonts and formats are still shared.
		/// </summary>
		public object Clone(){
			CellLayout c = (CellLayout) MemberwiseClone();
			c.lineTop = (LineOption) c.LineTop.Clone(); c.LineTop.cellLayout = c;
			c.lineBottom = (LineOption) c.LineBottom.Clone(); c.LineBottom.cellLayout = c;
			c.lineRight = (LineOption) c.LineRight.Clone(); c.LineRight.cellLayout = c;
			c.lineLeft = (LineOption) c.LineLeft.Clone(); c.LineLeft.cellLayout = c;
			return c;
		}

		internal class Converter:CollectionContentConverter{	
			public override Type ContentType(){ return typeof(CellLayout);	}	
		}
	}
}
