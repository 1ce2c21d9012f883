/*
 * Holds a grid's named cell layouts, setting each inserted layout's back-reference to this
 * collection. GetFromName finds a layout by name, creating and adding an empty one on a miss. The
 * grid constructor wires OnChanged to the grid's CellLayoutsHasChanged, which Changed raises.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace MelriLia.GTP{
	public class CellLayouts : System.Collections.CollectionBase{
		internal Grid gridControl;
		public CellLayouts(){}
		public event EventHandler OnChanged;
		protected override void OnInsertComplete(int index, object value){
			(value as CellLayout).CellLayouts = this;
			base.OnInsertComplete(index, value);
		}
		public void Changed(){
			EventArgs e = new EventArgs();
			if(OnChanged != null) OnChanged(this, e);
		}
		public CellLayouts(Grid aGridControl){
			gridControl = aGridControl;
			OnChanged += new EventHandler(aGridControl.CellLayoutsHasChanged);
		}
		
		public CellLayout this[int Index]{ get{return (CellLayout) List[Index];} }
		public CellLayout GetFromName(string aName){
			// The first match wins when names repeat; the first lookup of an unknown name adds it,
			// and later lookups find it.
			for(int i=0;i<Count;i++) if(this[i].Name == aName) return this[i];
			CellLayout x = new CellLayout();
			x.Name = aName;
			Add(x);
			return x;			
		}
		public void Add(CellLayout aCellLayout){ List.Add(aCellLayout); }
		public int IndexOf(object value){
			return List.IndexOf(value);
		}
		public void Remove(int index){
			if((index>Count-1)||(index<0))	MessageBox.Show("Index not valid!"); 
			else List.RemoveAt(index);
		}
	}
}
