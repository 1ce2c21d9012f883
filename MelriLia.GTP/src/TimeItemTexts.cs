/*
 * Collects the texts of one TimeItem. Inserting a text sets its back-reference, and Changed
 * repaints the time item area of that item's Gantt.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	public class TimeItemTexts:CollectionBase
	{
		internal TimeItem timeItem;
		public TimeItemTexts() 
		{
		}


		protected override void OnInsertComplete(int index, Object value) 
		{
			(value as TimeItemText).TimeItemTexts = this;
			base.OnInsertComplete(index,value);
		
		}

		
		public TimeItemTexts(TimeItem aTimeItem)
		{
			timeItem = aTimeItem;
		}

		public TimeItemText this[int Index]
		{
			get{return (TimeItemText)List[Index];}
		}
	
		public void Add(TimeItemText aTimeItemText)
		{
			
			List .Add (aTimeItemText);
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


		internal void Changed()
		{
			timeItem.Gantt.TimeItemArea.Invalidate();
		}
	}
}
