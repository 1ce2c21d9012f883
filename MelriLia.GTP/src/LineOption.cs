/*
 * Holds one edge-line setting of a cell layout: whether it is drawn, its colour and its pen width,
 * defaulting to drawn, light gray and 1 pixel. Each setter notifies the owning CellLayout through
 * Changed, which does nothing for instances built with the parameterless constructor. Clone makes
 * a shallow copy that keeps the same owning layout.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP{	
	[Serializable]
	[TypeConverter(typeof(LineOption.Converter))]
	public class LineOption : ICloneable{
		internal CellLayout cellLayout;

		public bool Use{
			get{return use;}
			set{ use = value; Changed(); }
		}

		public Color Color{
			get{return color;}
			set{ color = value; Changed();}
		}

		public int Width{
			get{return width;}
			set{ width = value; Changed();}
		}

		private bool use = true;
		private Color color = Color.LightGray;
		private int width = 1;
		public LineOption(CellLayout aCellLayout){
			cellLayout = aCellLayout;
		}

		public LineOption(){}
		public void Changed(){ if(cellLayout != null ) cellLayout.Changed();}
		public object Clone(){
			LineOption c = (LineOption) MemberwiseClone();			
			return c;
		}
		internal class Converter:CollectionContentConverter{	
			public override Type ContentType(){ return typeof(LineOption);	}	
		}
	}	
}
