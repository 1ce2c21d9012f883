using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace MelriLia.GTP
{
	/// <summary>
	/// Layer represents a layer in the time chart. Use the class to set
	/// which of the items of the layer collection that should be show, 
	/// depending on view level. Further, the Layer collection calls
	/// itself the layers collection of the GanttRow so that changes to the
	/// Layer collection can do an Invalidate on the GanttRow
	/// </summary>
	public class Layer : CollectionBase
	{
		internal Layers layers;

		/// <summary>
		/// Get the layers collection that the layer belongs to
		/// </summary>
		public Layers Layers{ get { return layers; } }

		/// <summary>
		/// Is specification of whether this layer should be displayed or not
		/// </summary>
		public bool Visible 
		{ 
			get { return visible; } 
			set
			{
				if (value != visible)
				{
					visible = value;
					Invalidate();
				}
			}
		}

		private bool visible = true;
		private TimeItemDataConnect timeItemDataConnect;

		/// <summary>
		/// Is specification of what drawlayout to be used when painting
		/// the time items of the grid
		/// </summary>
		public string TimeItemLayout 
		{ 
			get { return timeItemLayout; } 
			set { timeItemLayout = value; }
		}
		private string timeItemLayout = "Default";

		/// <summary>
		/// this is an internal constructor - you should not create a GanttRow
		/// directly, but let the runtime create it and add it to the List item
		/// of the Gantt chart component
		/// </summary>
		internal Layer()
		{
		}

		/// <summary>
		/// Returns the data connection of the layer, creating it when needed
		/// </summary>
		public TimeItemDataConnect EnsuredTimeItemDataConnect()
		{
			if (timeItemDataConnect == null) timeItemDataConnect = new TimeItemDataConnect(this);
			return timeItemDataConnect;
		}

		/// <summary>
		/// Inserts a talk item in the layer at the specified position
		/// </summary>
		public void Insert(int index, TimeItem aTimeItem)
		{
			List.Insert(index, aTimeItem);
		}

		/// <summary>
		/// moves the timeitem to the new index provided
		/// </summary>
		public void Move(int OldIndex, int NewIndex)
		{
			// InnerList keeps the item in this layer, so OnRemove does not take the chart's focus from it.
			Object moveworker = List[OldIndex];
			InnerList.RemoveAt(OldIndex);
			if (NewIndex == Count) InnerList.Add(moveworker);
			else InnerList.Insert(NewIndex, moveworker);
			Invalidate();
			Layers.GanttRow.CollisionDetectOutOfDate();
		}

		/// <summary>
		/// invalidates the gantt row which is the GanttRow the layers belong to
		/// Layer use this function to invalidate the GanttRow and let the changes show up
		/// </summary>
		public void Invalidate()
		{
			layers.Invalidate();
		}

		/// <summary>
		/// Called when the row is successfully inserted
		/// Ensures that the Layers property of the timeline has a pointer back to the
		/// Layer collection the timeline was just added to and that we really got the 
		/// right type 
		/// Further the case if the TimeItem really were added to this collection invalidates
		/// the whole GanttRow and let the changes pop up in the gantt chart
		/// </summary>
		protected override void OnInsertComplete(int index, Object value)
		{
			(value as TimeItem).layer = this;
			base.OnInsertComplete(index, value);
			Invalidate();
			Layers.GanttRow.CollisionDetectOutOfDate();
		}

		/// <summary>
		/// Called when a row is removed from the collection, and therby
		/// GanttRow the layers belongs to gets invalidated
		/// </summary>
		protected override void OnRemove(int index, Object value)
		{
			if ((value as TimeItem).layer == this)
			{
				if (this.Layers != null && this.Layers.GanttRow != null && this.Layers.GanttRow.Gantt != null && value == (object)this.Layers.GanttRow.Gantt.FocusedTimeItem)
						this.Layers.GanttRow.Gantt.FocusedTimeItem = null;
				(value as TimeItem).layer = null;
			}
			base.OnRemove(index, value);
			Invalidate();
			Layers.GanttRow.CollisionDetectOutOfDate();
		}
				
		/// <summary>
		/// Get or set the DataSource
		/// </summary>
		public System.ComponentModel.IListSource DataSource
		{
			get { return EnsuredTimeItemDataConnect().DataSource; }
			set { EnsuredTimeItemDataConnect().DataSource = value; }
		}

		/// <summary>
		/// Get or set the DataMember
		/// </summary>
		public string DataMember
		{
			get { return EnsuredTimeItemDataConnect().DataMember; }
			set { EnsuredTimeItemDataConnect().DataMember = value; }
		}

		/// <summary>
		/// Get or set the name of a column in a data source that the start
		/// of the time line should reference to. Use this only if the row has
		/// a data connetion
		/// </summary>
		public string NameInDS_Start
		{
			get { return nameInDS_Start; }
			set { nameInDS_Start = value; }
		}
		private string nameInDS_Start;

		/// <summary>
		/// Get or set the name of a column in a data source that the stop
		/// of the time line should reference to. Use this only if the row has
		/// a data connetion
		/// </summary>
		public string NameInDS_Stop
		{
			get { return nameInDS_Stop; }
			set { nameInDS_Stop = value; }
		}
		private string nameInDS_Stop;

		/// <summary>
		/// public constructor
		/// </summary>
		/// <param name="aLayers"></param>
		public Layer(Layers aLayers)
		{
			layers = aLayers;
		}

		/// <summary>
		/// Gets the TimeItem at a certain index
		/// </summary>
		public TimeItem this[int Index]
		{
			get { return (TimeItem)List[Index]; }
		}

		/// <summary>
		/// Makes it possible to transfer a time item from one row to another.
		/// </summary>
		public void Add(TimeItem aTimeItem)
		{
			if (aTimeItem.Layer != null) aTimeItem.Layer.Remove(aTimeItem);
			aTimeItem.layer = this;
			List.Add(aTimeItem); 
		}

		/// <summary>
		/// Adds a new time item to the collection
		/// </summary>
		public TimeItem AddNewTimeItem()
		{
			TimeItem anItem = new TimeItem();
			anItem.layer = this;
			List.Add(anItem); 
			return anItem;
		}

		/// <summary>
		/// Returns the index of a certain time item
		/// </summary>
		public int IndexOf(Object value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// removes the time item provided
		/// </summary>
		public void Remove(TimeItem aTimeItem)
		{
			List.Remove(aTimeItem);
		}

		/// <summary>
		/// Returns the topmost time item at the given position, or null if there is none
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public TimeItem TimeItemFromXY(int x, int y)
		{
			if (Visible)
			{
				for (int i = Count - 1; i >= 0; i--)
					if (this[i].DrawRect().Contains(x, y)) return this[i];
			}
			return null;
		}
	}

	/// <summary>
	/// Layers holds a number of layers. Use the class to set
	/// which of the items of the layer collection that should be show, 
	/// depending on view level. Further, the Layers collection calls
	/// itself the layers collection of the GanttRow so that changes to the
	/// Layers collection can do an Invalidate on the GanttRow
	/// </summary>
	public class Layers : CollectionBase
	{
		internal GanttRow ganttRow;

		/// <summary>
		/// The GanttRow the layer belongs to
		/// </summary>
		public GanttRow GanttRow{ get { return ganttRow; } }

		/// <summary>
		/// Creates a layers collection that is not yet bound to a GanttRow
		/// </summary>
		public Layers()
		{

		}

		/// <summary>
		/// invalidates the gantt row which is the GanttRow the layers belong to
		/// Layer use this function to invalidate the GanttRow and let the changes show up
		/// </summary>
		public void Invalidate()
		{
			ganttRow.Invalidate();
		}

		/// <summary>
		/// Called when the layer is successfully inserted
		/// Ensures that the Layers property of the layer has a pointer back to the
		/// layers collection the layer was just added to
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			(value as Layer).layers = this;
			base.OnInsertComplete (index, value);
		}

		/// <summary>
		/// Creates a layers collection for the provided GanttRow
		/// </summary>
		public Layers(GanttRow aGanttRow)
		{
			ganttRow = aGanttRow;
		}

		/// <summary>
		/// Gets the layer at a certain index
		/// </summary>
		public Layer this[int Index]
		{
			get { return (Layer)List[Index]; }
		}

		/// <summary>
		/// use this to add a new layer to the collection
		/// </summary>
		public Layer AddLayer()
		{
			Layer newLayer = new Layer(this);
			List.Add(newLayer); return newLayer;
		}
		
		/// <summary>
		/// use this to get the index of a specific layer
		/// </summary>

		public int IndexOf(Object value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Removes the layer at the provided index
		/// </summary>
		/// <param name="index"></param>
		public void Remove(int index)
		{
			if (index > Count - 1 || index < 0) MessageBox.Show("Index not valid!");
			else List.RemoveAt(index);
		}
	}
}
