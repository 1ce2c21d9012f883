/*
 * Collects a Gantt's text layouts and finds them by name. Inserting a layout sets its
 * back-reference, so later edits to it repaint the Gantt's time item area.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	public class TimeItemTextLayouts:CollectionBase
	{
		internal Gantt ganttControl;
		public TimeItemTextLayouts() 
		{
		}


		protected override void OnInsertComplete(int index, Object value) 
		{
			(value as TimeItemTextLayout).TimeItemTextLayouts = this;
			base.OnInsertComplete(index,value);
		
		}

		
		public TimeItemTextLayouts(Gantt aGantt)
		{
			ganttControl = aGantt;
		}

		public TimeItemTextLayout this[int Index]
		{
			get{return (TimeItemTextLayout)List[Index];}
		}
	
		public void Add(TimeItemTextLayout aTimeItemTextLayout)
		{
			
			List .Add (aTimeItemTextLayout);
		}

		public int IndexOf(Object value)
		{
			return List .IndexOf(value);
		}
	
		public void Remove(int index)
		{
			// An out-of-range index shows a message box and removes nothing instead of throwing.
			if(index > Count-1 || index < 0)
				MessageBox.Show("Index not valid!");
			else
				List .RemoveAt(index);
		}

		/// <summary>
		/// Returns the first layout whose name matches. Otherwise it creates one and names it
		/// before adding it, so no repaint fires while it has no owner.
		/// </summary>
		public TimeItemTextLayout GetFromName(string aName)
		{
			for (int i=0;i<Count ;i++)
				if (this[i].Name == aName) return this[i];

			TimeItemTextLayout t = new TimeItemTextLayout();
			t.Name = aName;
			Add(t);
			return t;	
		}

		internal void Changed()
		{
			ganttControl.TimeItemArea.Invalidate();
		}


	}
}
