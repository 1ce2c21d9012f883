/*
 * Lets designer serialization recreate a CellLayout through its parameterless constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP{
	public partial class CellLayout{
		internal class Converter:CollectionContentConverter{	
			public override Type ContentType(){ return typeof(CellLayout);	}	
		}
	}
}
