using System;
using System.Drawing;
using System.ComponentModel;
using MelriLia.GTP;

namespace MelriLia.GTP
{
	/// <summary>
	///A class for the chart area portion of a GridNode. There is one GanttRow for each GridNode managed by MelriLia.GTP.Gantt.
	///<para> GanttRow provides an Invalidate() function for Gantt.TimeItemArea since TimeItemArea
	///may consist of multiple GanttRows. Most often, an entire row is invalidated upon a change
	///to items inside the row.</para>
	/// </summary>
	/// <remarks>
	///<para> A GanttRow must typically allow multiple layers of TimeItems since things happen in parallel.
	///Different layers may need to independently disable their drawing. GanttRow thus provides 
	/// GanttRow.Layers to support that.</para>
	///<para> GanttRow collision detection is simple. TimeItems are either given
	/// distinct subcolumn indices or not, as controlled by the GanttRow.CollisionDetect property. 
	/// Whether items in different layers are checked against each other is controlled by
	/// GanttRow.CollisionDetectBetweenLayers.</para>
	/// </remarks>
	public class GanttRow
	{
		/// <summary>
		/// Hidden layers are left out of collision detection, so their items keep whatever SubCol
		/// they had before.
		/// </summary>
		private GridNode owningNode;
		private Gantt owningGantt;
		private Layers layers;
		private int subColumnsFromCollisionDetect;
		/// <summary>
		/// Index of the layer drawn first (bottom-most). The other layers follow in index order,
		/// wrapping round to this one.
		/// </summary>
		private int drawLayerStart = 0;
		/// <summary>
		/// The collision pass for the current contents. It is replaced each time the row goes out
		/// of date.
		/// </summary>
		private TimeDistinctThread tdt = null;
		private bool collisionDetect = true;
		private bool collisionDetectBetweenLayers = true;

		/// <summary>
		///Construct a GanttRow from a Gantt and its GridNode counterpart. Called from Gantt.
		/// </summary>
		/// <param name="aOwningGantt">a Gantt containing the row</param>
		/// <param name="OwningNode">a GridNode corresponding to the row</param>
		public GanttRow(Gantt aOwningGantt, GridNode OwningNode)
		{
			owningGantt = aOwningGantt;
			owningNode = OwningNode;
			layers = new Layers(this);
			
			//The row cannot be empty of a layer.
			layers.AddLayer();


		}
		/// <summary>
		/// Collects selected items in plain layer index order, not draw order. Returns an empty
		/// array when nothing is selected. The array grows by one per hit, so n hits cost n copies.
		/// </summary>
		public TimeItem[] GetSelectedTimeItems()
		{
			TimeItem[] ret = new TimeItem[0];
			int at = 0;
			for(int i = 0;i < this.Layers.Count;i++)
			{
				for(int j = 0;j < this.Layers[i].Count;j++)
				{	
					if(Layers[i][j].Selected != true)
						continue;
					at++;
					TimeItem[] past = ret;
					ret = new TimeItem[at];
					past.CopyTo(ret,0);
					ret.SetValue(Layers[i][j],at - 1);
				}
			}
			return ret;
		}
		/// <summary>
		///An accessor for the row's collection of layers.
		/// </summary>
		/// <value>
		///A collection of <see cref="Layer"/>. 
		/// </value>
		public Layers Layers
		{
			get
			{
				return layers;
			}
		}



		/// <summary>
		///The GridNode corresponding to this row.
		/// </summary>
		/// <value>
		///A GridNode instance.
		/// </value>
		public GridNode GridNode
		{
			get
			{
				return owningNode;
			}
		}


		public int DrawLayerStart
		{
			get
			{
				return drawLayerStart;
			}
			set
			{
				drawLayerStart = value;
			}
		}

		/// <summary>
		/// Clamped to the last layer. With 3 layers and DrawLayerStart 5, this returns index 2.
		/// </summary>
		public Layer FirstDrawLayer()
		{
			return this.Layers[Math.Min(this.Layers.Count - 1,drawLayerStart)];
		}

		/// <summary>
		/// The layer drawn last (top-most) is the one just before DrawLayerStart, wrapping. With
		/// start 0 and 4 layers, this is index 3.
		/// </summary>
		public Layer LastDrawLayer()
		{
			int ret = this.Layers.IndexOf(FirstDrawLayer()) - 1;
			if(ret < 0)
				ret = this.Layers.Count - 1;
			return this.Layers[ret];
		}

		/// <summary>
		/// Returns null once the walk wraps back to DrawLayerStart. The draw-order for-loops depend
		/// on that null to end.
		/// </summary>
		public Layer ForwardLayer(Layer aLayer)
		{
			int ret = this.Layers.IndexOf(aLayer) + 1;
			if(ret >= this.Layers.Count)
				ret = 0;
			if(this.Layers[ret] == FirstDrawLayer())
				return null;
			return this.Layers[ret];
		}

		/// <summary>
		/// Wraps without ever returning null, so callers must bound their own loops.
		/// </summary>
		public Layer BackwardLayer(Layer aLayer)
		{
			int ret = this.Layers.IndexOf(aLayer) - 1;
			if(ret < 0)
				ret = this.Layers.Count - 1;
			return this.Layers[ret];
		}

		/// <summary>
		///Invalidates the rectangle region occupied by this row.
		/// </summary>
		public void Invalidate()
		{
			
			owningGantt.TimeItemArea.Invalidate();
		}


		/// <summary>
		///Provides a static conversion from a GridNode to the GanttRow it refers to.
		/// </summary>
		/// <param name="aNode">a GridNode references by a GanttRow</param>
		/// <returns>a GanttRow</returns>		
		public static GanttRow FromGridNode(GridNode aNode)
		{
			return (GanttRow)aNode.IntegrationPayload;
		}

		/// <summary>
		///Provides an accessor to the parent Gantt that owns this row.
		/// </summary>
		/// <value>
		///A Gantt instance.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Gantt Gantt
		{
			get
			{
				return owningGantt;
			}
		}

		/// <summary>
		/// Returns (-1,-1,-1,-1) when no grid column is left-most or the row's cell is not shown.
		/// Top is shifted up by the grid/time scroll offset.
		/// </summary>
		public Rectangle Rect()
		{
			
			int scroll = owningGantt.CalcGridAndTimeOffset;
			int whatCol =  owningGantt.Grid.GridStructure.Columns.LeftMost;
			if(whatCol >= owningGantt.Grid.GridStructure.Columns.Count)
				return new Rectangle(-1,-1,-1,-1);

			Cell targetCell = owningNode.GetCell(whatCol);
			Rectangle window = targetCell.CellRect;
			if(window.Top == -1)
				return new Rectangle(-1,-1,-1,-1);//this row is not visible
			Rectangle rect = new Rectangle(owningGantt.TimeItemArea.CalcLeft,window.Top - scroll,owningGantt.TimeItemArea.CalcWidth,window.Height);
			return rect;

		}

		public void ClearSelected()
		{
			for(Layer iLayer = FirstDrawLayer();iLayer != null;iLayer = ForwardLayer(iLayer))
			{
				for(int j = 0;j < iLayer.Count;j++)
				{
					if(iLayer[j].Selected)
						iLayer[j].Selected = false;
				}
			}
		}
		public void DrawSelectedWithOffset(Graphics G,Point offset)
		{
			InternalDraw(G,true,offset);//selected only
		}
		protected void InternalDraw(Graphics G,bool selectedOnly,Point offset)
		{
			for(Layer iLayer = FirstDrawLayer();iLayer != null;iLayer = ForwardLayer(iLayer))
			{
				if(iLayer.Visible == false)
					continue;
				for(int j = 0;j < iLayer.Count;j++)
					if( (selectedOnly == true && iLayer[j].Selected == true) || selectedOnly == false )
						iLayer[j].Draw(G,offset);
			}

		}
		/// <summary>
		///Draws this row.
		/// </summary>
		/// <param name="G">Graphics context provided by the TimeItemArea</param>
		public void Draw(Graphics G)
		{
			InternalDraw(G,false,new Point(0,0));
		}

		/// <summary>
		///Given a point (x,y) this functions returns the TimeItem located there as if
		///drawing were done in the unscrolled area. 
		///<para> Note that callers will want
		/// to compensate for the time scroll in Gantt.TimeItemArea. </para>
		/// </summary>
		/// <remarks>This is primarily used for user interaction, e.g. in a mouse handler used for drag
		/// and drop reordering.</remarks>
		/// <param name="x">x coorindate</param>
		/// <param name="y">y coordinate</param>
		/// <returns>Either a TimeItem or null.</returns>
		public TimeItem TimeItemFromXY(int x,int y)
		{
			// Walks from the top-most drawn layer downward, so the item drawn on top wins the hit
			// test.
			Layer iLayer = LastDrawLayer(); //draw in reverse order for mouse operation
			TimeItem tiRet = null;
			// Bounded by the layer count because BackwardLayer cycles forever.
			for(int layeri = 0;layeri < layers.Count && tiRet == null;layeri++)
			{
				tiRet = iLayer.TimeItemFromXY(x,y);
				iLayer = BackwardLayer(iLayer);
			}
			return tiRet;
		}
		/// <summary>
		///Indicates to this row that the sub column indexes of this row may be wrong.
		/// </summary>
		/// <remarks>Callers should call this function when something in the row changes 
		/// e.g. a time change of an item. This row then performs collision detection to
		/// determine sub column indexes required.</remarks>
		internal void CollisionDetectOutOfDate()
		{
			// The older pass is told to stop, so its callback does not apply positions for an
			// outdated item set.
			if(tdt != null)
				tdt.NeverMind();
			tdt = null;

			// With detection off, every item shares one column and the count drops to 0.
			if(CollisionDetect != true || owningGantt.TurnOffAllCollisionDetect)
			{
				subColumnsFromCollisionDetect = 0;
				this.Invalidate();
				return;
			}
			
			//get this row ready to perform multi-thread collision detect.
			tdt = new TimeDistinctThread();
			tdt.OnCollisionDetectDone += new EventHandler(CollisionDetectCallback);


			for(Layer iLayer = FirstDrawLayer();iLayer != null;iLayer = ForwardLayer(iLayer))
			{
				if(iLayer.Visible == false)
					continue;
				for(int i = 0;i < iLayer.Count;i++)
				{
					TimeDistinctItem tdi = new TimeDistinctItem();
					tdi.Start = iLayer[i].Start;
					tdi.Stop = iLayer[i].Stop;
					tdi.Reference = iLayer[i];//remember the TimeItem that was added.
					// A per-layer group key keeps items in different layers from being separated
					// from each other.
					if(CollisionDetectBetweenLayers != true)
						tdi.GroupKey = Layers.IndexOf(iLayer);
					tdt.List.Add(tdi);
				}
			}
			//start the thread that computes collision detect.
			if(owningGantt.CollisionDetectionSyncron)
				tdt.Run();
			else
				tdt.Start();
		}

		/// <summary>
		///Provides read access to the number of sub columns required by time items in this row.
		/// </summary>
		/// <value>
		///The number of sub columns - an integer.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SubColumnsFromCollisionDetect
		{
			get
			{
				return subColumnsFromCollisionDetect;
			}
		}

		/// <summary>
		/// Setting either property reruns detection at once, even when the value is unchanged.
		/// </summary>
		public bool CollisionDetect
		{
			get
			{
				return collisionDetect;
			}
			set
			{
				collisionDetect = value;
				CollisionDetectOutOfDate();
			}
		}


		public bool CollisionDetectBetweenLayers
		{
			get
			{
				return collisionDetectBetweenLayers;
			}
			set
			{
				collisionDetectBetweenLayers = value;
				CollisionDetectOutOfDate();
			}
		}

		/// <summary>
		/// Runs when a pass reports completion: a background pass hands over to the Gantt's own
		/// thread, and a pass that a newer one superseded applies nothing.
		/// </summary>
		internal void CollisionDetectCallback(Object caller,EventArgs e)
		{
			if(owningGantt.IsHandleCreated && owningGantt.InvokeRequired)
			{
				owningGantt.BeginInvoke(new EventHandler(CollisionDetectCallback), caller, e);
				return;
			}
			TimeDistinctThread pass = (TimeDistinctThread)caller;
			if(pass != tdt)
				return;
			int max = 0;
			//transfer subcol info back to TimeItems
			for(Layer iLayer = FirstDrawLayer();iLayer != null;iLayer = ForwardLayer(iLayer))
			{
				for(int i = 0;i < iLayer.Count;i++)
				{
					// Matches entries back to items by reference. Items added after the pass
					// started find no entry and keep their SubCol.
					for(int j = 0;j < pass.List.Count;j++)
					{
						TimeDistinctItem tdi = (TimeDistinctItem)pass.List[j];
						if(tdi.Reference == iLayer[i])
						{
							Gantt.HandleCollisionDetect(this,tdi);
							iLayer[i].SubCol = tdi.DistinctPosition;
							max = Math.Max(max,tdi.DistinctPosition);
							break;
						}
					}
				}
			}
			// This is the highest position seen, not a count. With positions 0, 1 and 2 it stores
			// 2.
			subColumnsFromCollisionDetect = max;
			Invalidate();
		}
	}
}
