using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Collections;



namespace MelriLia.GTP
{
	/// <summary>
	/// <para>Represents a GanttTimePlanner control with a grid to the lhs and a time scale above. 
	/// There is also a number of <see cref="TimeItem"/>s that can be displayed in the time scale area. 
	/// The <see cref="TimeItem"/>s can be displaced (by dragging the <see cref="TimeItem"/>s).</para>
	/// <para>The control is using offscreen drawing.</para>
	/// <para>See <a href="overview.htm#transformations">Transformations in the help file</a> for an overview
	/// about the transformations.</para>
	/// <para>See <a href="overview.htm#tips">Tips and Tricks</a> also in the help file for more information.</para>
	/// </summary>
	[LicenseProvider(typeof(LicenseProvider))]
	[ToolboxBitmap(typeof(Gantt),"MelriLia.GTP.Gantt.bmp")]
	public partial class Gantt : System.Windows.Forms.Control
	{
		Grid grid;
		DateScaler dateScaler;
		System.Windows.Forms.Splitter splitter;
		TimeAreaOffscreenDraw timeItemArea;
		System.Windows.Forms.Panel panelleft;
		System.Windows.Forms.Panel panelright;
		private GridProperties gridProperties;	// Access to GridProperties
		private DateScalerProperties dateScalerProperties;	// Access to DateScalerProperties
		private System.ComponentModel.License license = null;
		private TimeItemTextLayouts timeItemTextLayouts;
		bool verticalLines = true;
		bool todayLine = true;
		bool verticalDayStripes = false;
		bool[] verticalDayStripes_Days = new bool[7]{true,false,false,false,false,false,true};
		Color pyjamasColor = SystemColors.ControlLightLight;
		Color pyjamasGradientColor = SystemColors.ControlLight;
		bool drawPyjamas=true;

		/// <summary>
		/// Access to the text layouts of the time items.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Editor("CollectionEditor", "UITypeEditor")]
		public TimeItemTextLayouts TimeItemTextLayouts{get{return timeItemTextLayouts;}}
		
		/// <summary>
		/// Vertical lines in the date scaler. Default value is <b>True</b>.
		/// </summary>
		public bool VerticalLines
		{
			get{return verticalLines;}
			set{verticalLines=value;TimeItemArea.Invalidate();}
		}
		/// <summary>
		/// A vertical line marking the present time. Default value is <b>True</b>.
		/// </summary>
		public bool TodayLine
		{
			get{return todayLine;}
			set{todayLine=value;TimeItemArea.Invalidate();}
		}
		/// <summary>
		/// Vertical light grey stripes representing the days with formats a month, two week, or
		/// work week. Use <see cref="VerticalDayStripes_Days"/> to control what days that are
		/// marked. Default value is <b>False</b>.
		/// </summary>
		public bool VerticalDayStripes
		{
			get{return verticalDayStripes;}
			set{verticalDayStripes=value;TimeItemArea.Invalidate();}
		}
		/// <summary>
		/// Specifies with is the first element, everyother or no element
		/// that should be clolored. The vertical stripes are seen when
		/// viewing a time period of two-weeks or a month. Default is 
		/// element 0 and 6 only, saturday and sunday.
		/// </summary>
		/// <remarks>
		/// <list type="table">
		/// <item><term>Element 0</term><description> = Sunday </description></item>
		/// <item><term>Element 1</term><description> = Monday </description></item>
		/// <item><term>Element 2</term><description> = Tuesday </description></item>
		/// <item><term>Element 3</term><description> = Wednesday </description></item>
		/// <item><term>Element 4</term><description> = Thursday </description></item>
		/// <item><term>Element 5</term><description> = Friday </description></item>
		/// <item><term>Element 6</term><description> = Saturday </description></item>
		/// </list>
		/// </remarks>
		/// <example>
		/// <code>
		/// ganttPanel.VerticalDayStripes=true;
		/// ganttPanel.VerticalDayStripes_Days[0]=true; // Mark sunday
		/// ganttPanel.VerticalDayStripes_Days[1]=false; // Unmark monday
		/// ganttPanel.VerticalDayStripes_Days[2]=false; // Unmark tuesday
		/// ganttPanel.VerticalDayStripes_Days[3]=false; // Unmark wednesday
		/// ganttPanel.VerticalDayStripes_Days[4]=false; // Unmark thursday
		/// ganttPanel.VerticalDayStripes_Days[5]=false; // Unmark friday
		/// ganttPanel.VerticalDayStripes_Days[6]=true; // Mark saturday
		/// </code>
		/// </example>
		public bool[] VerticalDayStripes_Days
		{
			get{return verticalDayStripes_Days;}
			set{verticalDayStripes_Days=value;TimeItemArea.Invalidate();}
		}
		public Color PyjamasColor
		{
			get{return pyjamasColor;}
			set{pyjamasColor=value;TimeItemArea.Invalidate();}
		}
		public Color PyjamasGradientColor
		{
			get{return pyjamasGradientColor;}
			set{pyjamasGradientColor=value;TimeItemArea.Invalidate();}
		}
		public bool DrawPyjamas
		{
			get{return drawPyjamas;}
			set{drawPyjamas=value;TimeItemArea.Invalidate();}
		}

		#region properties
		/// <summary>
		/// Access to GridProperties
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridProperties GridProperties {
			get{return gridProperties;}
		}
		/// <summary>
		/// Access to DateScalerProperties
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(DateScalerDesigner), typeof(System.Drawing.Design.UITypeEditor))]
		public DateScalerProperties DateScalerProperties{get{return dateScalerProperties;}}
		/// <summary>
		/// The time grid to the left of a GanttTimePlanner control. This is a <see cref="Grid"/>
		/// control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Grid Grid {
			get{return grid;}
		}

		/// <summary>
		/// The <see cref="TimeItem"/>s are displayd in the time scale area above a 
		/// GanttTimePlanner control. The control is a <see cref="TimeAreaOffscreenDraw"/> control.
		/// To access the <see cref="TimeItem"/>s use <see cref="TimeItemArea.FromTimeItem"/> on
		/// this property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public TimeAreaOffscreenDraw TimeItemArea {
			get{return timeItemArea;}
		}

		/// <summary>
		/// The time scaler. Can display different format, years, months, weeks, days, hours and minutes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DateScaler DateScaler {
			get{return dateScaler;}
		}

		/// <summary>
		/// The object used to resize a the grid.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public System.Windows.Forms.Splitter Splitter {
			get{return splitter;}
		}

		/// <summary>
		/// The vertical difference in pixels between the focused GridNode and the TimeItem
		/// under normal conditions (not printing or drawing). 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
		public int CalcGridAndTimeOffset
		{
			get 
			{
				// While printing, the offset comes from the print rectangles, because the
				// on-screen positions no longer apply.
				if (Grid.IsPrinting)
					return TimeItemArea.PrintRect.Top-Grid.PrintRect.Top;
				else
					return TimeItemArea.Top-Grid.Top;
			}
		}
		#endregion


		#region public methods
		/// <summary>
		/// Called before printing.
		/// </summary>
		/// <param name="aStartNode">The first <see cref="GridNode"/> to print.</param>
		public void PrintInit(GridNode aStartNode)
		{
			Grid.PrintInit(aStartNode);
			DateScaler.PrintInit();
			TimeItemArea.PrintInit();
		}

		/// <summary>
		/// <para>Called by a suitable PrintPage event handler. This method calls OnPrintPage.</para>
		/// <para>The method assumes that the Grid and the DateScaler have the same heights.</para>
		/// </summary>
		/// <param name="G">The <see cref="Graphics"/> to use when drawing. </param>
		/// <param name="Margins">The <see cref="Rectangle"/> representing the margins.</param>
		/// <param name="aGridWidth">The width of the area where the <see cref="Grid"/> will be drawn.</param>
		/// <param name="aDateScalerHeight">The height of the area where the <see cref="DateScaler"/> will be drawn.</param>
		/// <param name="HasMorePages">True if more pages remains to be drawn.</param>
		/// <example>
		/// <code>
		/// private void ganttToPrint_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		/// {
		/// 	System.Drawing.Graphics G = ev.Graphics;
		/// 	bool hasMorePages = false;
		/// 	ganttToPrint.PrintPage(G,ev.MarginBounds,GridWidth,DateScalerHeight,ref hasMorePages);
		/// 	ev.HasMorePages = hasMorePages;
		/// }
		/// </code>
		/// </example>
		public void PrintPage(System.Drawing.Graphics G, System.Drawing.Rectangle Margins, int aGridWidth, int aDateScalerHeight, ref bool HasMorePages)
		{
			// The grid header and the date scaler may differ in height, so the grid is pushed down
			// by the difference so its first row lines up with the first row of the time area. For
			// example, a 48 pixel date scaler over a 20 pixel grid header gives an offset of 28.
			int Yoffset = aDateScalerHeight - Grid.Columns.Height(G, Rectangle.FromLTRB(Margins.Left, Margins.Top, Margins.Left+aGridWidth, Margins.Bottom));
			// Grid.PrintPage moves Grid.printStart on to the first row of the next page, so it is
			// read before the call to get this page's first row and again after the call to get
			// the row where the time area must stop drawing.
			ganttPrintStartRow = Grid.printStart;
			Grid.PrintPage(G, Rectangle.FromLTRB(Margins.Left, Margins.Top+Yoffset, Margins.Left+aGridWidth, Margins.Bottom),ref HasMorePages);
			// The time area is printed after the grid so that it can use the row range the grid
			// has just fixed for this page.
			ganttPrintStopBeforeRow = Grid.printStart;
			// The date scaler takes the full top band to the right of the grid, and the time area
			// takes everything below it, so both use the same left edge and the same right margin.
			DateScaler.PrintPage(G, Rectangle.FromLTRB(Margins.Left+aGridWidth, Margins.Top, Margins.Right, Margins.Top+aDateScalerHeight));
			TimeItemArea.PrintPage(G, Rectangle.FromLTRB(Margins.Left+aGridWidth, Margins.Top+aDateScalerHeight, Margins.Right, Margins.Bottom));
		}

		/// <summary>
		/// Called by when printing has ended.
		/// </summary>
		/// <example>
		/// <code>
		/// private void ganttToPrint_EndPrint()
		/// {
		/// 		ganttToPrint.PrintEnd();
		/// }
		/// </code>
		/// </example>
		public void PrintEnd()
		{
			TimeItemArea.PrintEnd();
			DateScaler.PrintEnd();
			Grid.PrintEnd();
			ganttPrintStartRow=null;
		}
		#endregion


		#region private methods
		internal GridNode ganttPrintStartRow;
		internal GridNode ganttPrintStopBeforeRow;
		/// <summary>
		/// Get/set the width of the <see cref="Grid"/>. NOTE: If the grid's width is less then
		/// required to show all <see cref="GridColumn"/>, the width
		/// of the <see cref="GridColumn"/> will decrease.
		/// </summary>
		public int GridWidth
		{
			get{return panelleft.Width;}
			// Changing the width moves the date scaler and time area right away, so they stay next
			// to the grid.
			set{panelleft.Width=value;UpdateSubComponentPositions();}
		}
		/// <summary>
		/// Get/set the height of the <see cref="DateScaler"/>. Normally this would 
		/// be the height of the grid, see <see cref="GridColumns.Height"/>.
		/// </summary>
		public int DateScalerHeight
		{
			get{return dateScaler.Height;}
			// Changing this height also changes the grid's Top, since the grid is aligned to the
			// date scaler's bottom edge.
			set{dateScaler.Height=value;UpdateSubComponentPositions();}
		}

		bool linkCreateMode = false;
		/// <summary>
		/// If true, the user can create a link (by click-dragging) a <see cref="TimeItem"/>.
		/// If true the cursor must also be over a <see cref="TimeItem"/>.
		/// </summary>
		public void EnterLinkCreateMode(bool value)
		{
			linkCreateMode = value;
		}

		ImageList imageList=null;
		/// <summary>
		/// The list of images you want to display when they will be attached to your 
		/// <see cref="TimeItem"/> Default anchor is TopLeft. 
		/// </summary>
		public ImageList ImageList
		{
			get{return imageList;}
			set{imageList=value;}
		}
		#endregion

		#region protected and internal methods
		internal void UpdateSubComponentPositions()
		{
			grid.Left=0;
			if (grid.Graphics!=null)
				grid.Top=dateScaler.Height-grid.Columns.Height(grid.Graphics, Rectangle.FromLTRB(grid.Left, grid.Top, grid.Width, grid.Height));
			// The height is clamped at zero because a large Top on a small control would give a
			// negative height.
			grid.Height=Math.Max(Height-grid.Top,0);
			dateScaler.Top=0;
			dateScaler.Left=grid.Width+splitter.Width;
			// The width is clamped at zero when the grid and the splitter together are wider than
			// the control.
			dateScaler.Width=Math.Max(Width-dateScaler.Left,0);
			// The time area uses the same left edge and width as the date scaler, so a pixel
			// column in one is the same time in the other.
			TimeItemArea.Left=grid.Width+splitter.Width;
			TimeItemArea.Top=dateScaler.Height;
			TimeItemArea.Width=dateScaler.Width;
			TimeItemArea.Height=Height-dateScaler.Height;
		}
		#endregion

		#region constructors, eventhandlers
		int kResizeArea=3;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="container">The container of the component.</param>
		public Gantt(System.ComponentModel.IContainer container)
		{		
			// The container takes the control first, so it is disposed along with its container.
			container.Add(this);
			InitializeComponent();
			SetUpSubComponents();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Gantt()
		{
			InitializeComponent();
			SetUpSubComponents();
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if(license != null)
				license.Dispose();
			// The reference is cleared so that a second Dispose does not dispose the license
			// again.
			license = null;
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
		}

		private void SetUpSubComponents()
		{

			timeItemLinks	=new TimeItemLinks(this);

	
			timeItemTextLayouts = new TimeItemTextLayouts(this);
			gridProperties				=new GridProperties(this);
			dateScalerProperties	=new DateScalerProperties(this);

			panelright = new System.Windows.Forms.Panel();
			timeItemArea = new TimeAreaOffscreenDraw();
			timeItemArea.gantt = this;
			dateScaler = new DateScaler();
			panelleft = new System.Windows.Forms.Panel();
			grid = new Grid();
			splitter = new System.Windows.Forms.Splitter();
			// Layout is suspended while the child controls are added and sized, and resumed with
			// ResumeLayout(false) so no layout runs yet. UpdateSubComponentPositions places the
			// children later.
			panelright.SuspendLayout();
			panelleft.SuspendLayout();
			SuspendLayout();
			// 
			// panelright
			// 
			panelright.Controls.Add(TimeItemArea);
			panelright.Controls.Add(dateScaler);
			panelright.Dock = System.Windows.Forms.DockStyle.Fill;
			panelright.Location = new System.Drawing.Point(0, 0);
			panelright.Name = "panelright";
			panelright.Size = new System.Drawing.Size(408, 424);
			panelright.TabIndex = 2;
			// 
			// TimeItemArea
			// 
			TimeItemArea.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			TimeItemArea.Location = new System.Drawing.Point(152, 48);
			TimeItemArea.Name = "TimeItemArea";
			TimeItemArea.Size = new System.Drawing.Size(256, 376);
			TimeItemArea.TabIndex = 1;
			// Eval is true when no valid license is found. The license that was granted is kept
			// and disposed of in Dispose.
			TimeItemArea.Eval = !LicenseManager.IsValid(typeof(Gantt), this, out license);
			TimeItemArea.MouseUp+=new MouseEventHandler(TimeItemArea_MouseUp);
			TimeItemArea.MouseMove+=new MouseEventHandler(TimeItemArea_MouseMove);
			TimeItemArea.MouseDown+=new MouseEventHandler(TimeItemArea_MouseDown);
			TimeItemArea.KeyDown+=new KeyEventHandler(TimeItemArea_KeyDown);
			// 
			// dateScaler
			// 
			dateScaler.FishEyeColor = System.Drawing.Color.AliceBlue;
			dateScaler.FishEyeenabled = false;
			dateScaler.Location = new System.Drawing.Point(152, 0);
			dateScaler.LowerBound = new System.DateTime(1000, 1, 1, 0, 0, 0, 0);
			dateScaler.MarkerTextColor = System.Drawing.Color.Black;
			dateScaler.MarkerTextFont = new System.Drawing.Font("Arial", 8F);
			dateScaler.Name = "dateScaler";
			dateScaler.ScaleMarkerColor = System.Drawing.Color.Black;
			dateScaler.ShowWeekNumbers = false;
			dateScaler.Size = new System.Drawing.Size(248, 48);
			dateScaler.SpanTextColor = System.Drawing.Color.SlateGray;
			dateScaler.SpanTextFont = new System.Drawing.Font("Arial", 8F);
			dateScaler.StartOfWeek = System.DayOfWeek.Sunday;
			dateScaler.StartTime = new System.DateTime(2003, 8, 5, 4, 40, 33, 773);
			dateScaler.StopTime = new System.DateTime(2003, 9, 5, 7, 13, 44, 862);
			dateScaler.TabIndex = 2;
			dateScaler.UpperBound = new System.DateTime(8000, 1, 1, 0, 0, 0, 0);

			// 
			// panelleft
			// 
			panelleft.Controls.Add(grid);
			panelleft.Dock = System.Windows.Forms.DockStyle.Left;
			panelleft.Location = new System.Drawing.Point(0, 0);
			panelleft.Name = "panelleft";
			panelleft.Size = new System.Drawing.Size(150, 424);
			panelleft.TabIndex = 3;
			// 
			// grid
			// 
			grid.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			grid.BottomColor = System.Drawing.Color.White;
			grid.HasHeader = true;
			grid.Location = new System.Drawing.Point(0, 48);
			grid.Name = "grid";
			grid.RootNodes_DataMember = null;
			grid.RootNodes_DataSource = null;
			grid.Size = new System.Drawing.Size(152, 376);
			grid.TabIndex = 0;
			// 
			// splitter
			// 
			splitter.Location = new System.Drawing.Point(150, 0);
			splitter.Name = "splitter";
			splitter.Size = new System.Drawing.Size(3, 424);
			splitter.TabIndex = 4;
			splitter.TabStop = false;
			splitter.SplitterMoved+=new SplitterEventHandler(splitter_SplitterMoved);
			// 
			// Gantt
			// 
			Controls.Add(splitter);
			Controls.Add(panelleft);
			Controls.Add(panelright);
			Name = "Gantt";
			Size = new System.Drawing.Size(408, 424);
			Resize += new System.EventHandler(Gantt_Resize);
			panelright.ResumeLayout(false);
			panelleft.ResumeLayout(false);
			ResumeLayout(false);
		
			// This is created after the child controls exist, since it takes the fully built
			// control.
			timeItemLayouts = new TimeItemLayouts(this);

			// A grid redraw can change the header height, so it triggers a full reposition as well
			// as a repaint.
			Grid.OnGridRedrawn+=new EventHandler(OnGridRedrawn);
			// Every inserted node gets its GanttRow through this handler. Code that reads
			// GanttRow.FromGridNode relies on it.
			Grid.OnNodeInserted+=new NodeEventHandler(OnNodeInsertedEvent);
			DateScaler.OnScaleChangeEvent+=new EventHandler(OnScaleChanged);
		}

		private void OnScaleChanged(object sender, EventArgs e)
		{
			TimeItemArea.Invalidate();
		}

		private void OnGridRedrawn(object sender, EventArgs e)
		{
			UpdateSubComponentPositions();
			TimeItemArea.Invalidate();
		}

		private void Gantt_Resize(object sender, System.EventArgs e)
		{
			UpdateSubComponentPositions();
		}

		private void splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// The splitter's new position becomes the grid width, which repositions the right-hand
			// parts too.
			GridWidth = e.X;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Cancel the mouse move operation of a <see cref="TimeItem"/>.
		/// For instance when the user presses the escape key while dragging.
		/// </summary>
		public void MouseMoveCancel()
		{
			// Cancelling only resets the kind. The times are not changed, and the saved rectangles
			// are simply no longer drawn.
			SetMouseMoveKind(MelriLia.GTP.MouseMoveKind.none);
		}

		/// <summary>
		/// Returns the <see cref="GanttRow"/> at the corresponding y coordinate.
		/// </summary>
		/// <param name="y">The y input coordinate.</param>
		/// <returns> The <see cref="GanttRow"/> at y, if any, otherwise null.</returns>
		public GanttRow GanttRowFromY(int y)
		{
			for (GridNode gridNode=Grid.GridStructure.TopNode; gridNode!=null; gridNode=Grid.GridStructure.ForwardTree(gridNode))
			{
				GanttRow gr = GanttRow.FromGridNode(gridNode);
				System.Drawing.Rectangle rect = gr.Rect();
				// Rows are searched top down, and the first row whose rectangle holds y is
				// returned. The row's own left edge is used for x, so this test checks the
				// vertical position alone.
				if (rect.Contains(rect.Left,y)) return gr; //required
				// A row whose Top is -1 marks the end of the visible rows. The walk stops there,
				// so rows below the view are never returned and the search does not run through
				// the whole tree.
				if (rect.Top==-1) return null;
			}
			return null;
		}


		/// <summary>
		/// Returns the <see cref="TimeItem"/> at screen coordinates x,y.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns>The <see cref="TimeItem"/>.</returns>
		public TimeItem TimeItemFromPoint(int x, int y)
		{
			GanttRow gr = GanttRowFromY(y);

			TimeItem result=null;
			if (gr!=null)
				result = gr.TimeItemFromXY(x,y);
			return result;
		}

		/// <summary>
		/// The current mouse move state. <see cref="MouseMoveKind"/>. By diffrent mouse movements with
		/// help of the left mouse button you can resize the <see cref="TimeItem"/>. Read-only
		/// property by end user.
		/// </summary>
		public MouseMoveKind MouseMoveKind
		{
			get{return mouseMoveKind;}
		}

		/// <summary>
		/// Sets the current mouse move movement. By diffrent mouse movements
		/// with help of the left mouse button you can resize the <see cref="TimeItem"/>.
		/// </summary>
		/// <param name="value">The selected <see cref="MouseMoveKind"/>.</param>
		public void SetMouseMoveKind(MouseMoveKind value)
		{
			mouseMoveKind=value;
			if (mouseMoveKind == MouseMoveKind.move)
			{
				TimeItem[] TimeItemsToMove = GetSelectedTimeItems();
				// When a move starts, the selected items and their rectangles at that moment are
				// saved. Drag drawing and the final drop both work from these saved rectangles
				// plus the mouse offset, not from each item's current position.
				rectsForMovingTimeItems = new MelriLia.GTP.TimeItemRect[TimeItemsToMove.Length];
				for(int i=0;i<TimeItemsToMove.Length;i++)
				{
					rectsForMovingTimeItems[i]=new TimeItemRect();
					rectsForMovingTimeItems[i].ti=TimeItemsToMove[i];
					rectsForMovingTimeItems[i].rect=TimeItemsToMove[i].DrawRect();
				}
				
			} 
			else if (FocusedTimeItem!=null)
			{
				// Resizing only changes the focused item, so only its rectangle is saved. Any
				// other kind leaves the saved rectangles as they were.
				if (mouseMoveKind==MouseMoveKind.resizew||mouseMoveKind==MouseMoveKind.resizee)
					rectForResizeTimeItem = FocusedTimeItem.DrawRect();
			}
		}

		/// <summary>
		/// Clear the selection of all <see cref="TimeItem"/>s, so that no <see cref="TimeItem"/>
		/// is selected.
		/// </summary>
		public void ClearSelected()
		{
			for (GridNode gridNode=Grid.GridStructure.TopNode; gridNode!=null; gridNode=Grid.GridStructure.ForwardTree(gridNode))
			{
				GanttRow gr = GanttRow.FromGridNode(gridNode);
				gr.ClearSelected();
			}
		}

		/// <summary>
		/// To emulate the behaviour of a Windows Explorer where you can select multiple <see cref="TimeItem"/>s
		/// by just clicking at them and while pressing the control key.
		/// </summary>
		/// <param name="timeItem">The <see cref="TimeItem"/> to select or toggle.</param>
		public void UpdateMultiSelect(TimeItem timeItem)
		{
			// Clicking empty space (null) clears the whole selection.
			if (timeItem==null) ClearSelected();
			else if (ModifierKeys==Keys.Control)
			{
				timeItem.Selected=!timeItem.Selected;
			} 
			else
				if (!timeItem.Selected)
			{
				ClearSelected();
				timeItem.Selected=true;
			}
		}

		/// <summary>
		/// This event handler is called by the time item area when the user begin to move a <see cref="TimeItem"/>.
		/// It is only used internally.
		/// </summary>
		public event TimeItemEvent OnTimeItem_BeforeMove;

		/// <summary>
		/// This event handler is invoked after the OnTimeItem_Move event. It is only used 
		/// internally.
		/// </summary>
		public event TimeItemEvent OnTimeItem_AfterMove;

		/// <summary>
		/// This event handler is called by the time item area when the user Hoovers over a <see cref="TimeItem"/>.
		/// </summary>
		public event TimeItemEvent OnTimeItem_Hoover;

		/// <summary>
		/// This event handler is called by the time item area when the user resizes a <see cref="TimeItem"/>.
		/// </summary>
		protected void IsResize(System.Windows.Forms.MouseEventArgs e, System.Drawing.Rectangle rect,
			ref MouseMoveKind mouseMoveKind,
			ref Cursor newcursor, TimeItem timeItem)
		{
			// The left edge is tested first, so on an item no wider than twice kResizeArea (6
			// pixels) a grab near both edges resizes the start. If the layout forbids a resize,
			// the kind and cursor passed in are left as they were.
			if (e.X-rect.Left <= kResizeArea)
			{
				if (timeItem.TimeItemLayout.AllowResizeWest)
				{
					mouseMoveKind=MouseMoveKind.resizew;
					newcursor=Cursors.SizeWE;
				}
			}
			else if (rect.Right-e.X <= kResizeArea)
			{
				if (timeItem.TimeItemLayout.AllowResizeEast)
				{
				mouseMoveKind=MouseMoveKind.resizee;
				newcursor = Cursors.SizeWE;
				}
			}

		}

		protected bool CheckOnBeforeMove(TimeItem timeItem,int x, int y)
		{
			// With no handler attached, every move is allowed. A handler vetoes a move by clearing
			// Allow.
			if (OnTimeItem_BeforeMove!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.TimeItem=timeItem;
				e.x=x;e.y=y;
				e.Allow=true;
				OnTimeItem_BeforeMove(this,e);
				return e.Allow;
			}
			else
				return true;
		}

		internal void AutoScrollTimeItemArea(int scrolldir)
		{
			// Each auto-scroll step shifts the view by one twentieth of the visible span, and the
			// span stays the same. For example, a 20 day view moves 1 day per step.
			TimeSpan diff = TimeSpan.FromTicks(DateScaler.StopTime.Subtract(DateScaler.StartTime).Ticks/20);
			// Left and right are separate bit flags, so both can be set in one call. Each one then
			// animates a shift, and the two shifts cancel out.
			if ((scrolldir & (int)Scrolldir.left)==(int)Scrolldir.left) DateScaler.AnimateScaleTransition(DateScaler.StartTime.Add(-diff),DateScaler.StopTime.Add(-diff),1);
			if ((scrolldir & (int)Scrolldir.right)==(int)Scrolldir.right) DateScaler.AnimateScaleTransition(DateScaler.StartTime.Add(diff),DateScaler.StopTime.Add(+diff),1);
			// The vertical slide is skipped when the grid has no rows.
			if (Grid.GridStructure.TopNode!=null)
			{
				if ((scrolldir & (int)Scrolldir.up)==(int)Scrolldir.up)  Grid.GridStructure.SlideUp();
				if ((scrolldir & (int)Scrolldir.down)==(int)Scrolldir.down)  Grid.GridStructure.SlideDown();

			}

		}
		/// <summary>
		/// Returns an array of all selected <see cref="TimeItem"/>s.
		/// </summary>
		public TimeItem[] GetSelectedTimeItems()
		{
			// If no row is shown or nothing is selected, an empty array is returned, never null.
			TimeItem[] resultarr =  new TimeItem[0];
			int len=0;
			for (GridNode gridNode=Grid.GridStructure.TopNode; gridNode!=null; gridNode=Grid.GridStructure.ForwardTree(gridNode))
			{
				GanttRow gr = GanttRow.FromGridNode(gridNode);		
				System.Drawing.Rectangle fullRect = gr.Rect();
				// Only the rows up to the first one that is not shown are searched, so a selected
				// item on a row below the view is not returned.
				if (fullRect.Top==-1)
				{
					break;
				}
				TimeItem[] arr = gr.GetSelectedTimeItems();
				if (arr.Length>0)
				{
					// The result array is rebuilt with each row's items added at the end, so items
					// keep their top-to-bottom row order.
					len+=arr.Length;
					TimeItem[] tmpArr = resultarr;
					resultarr = new TimeItem[len];
					tmpArr.CopyTo(resultarr,0);
					arr.CopyTo(resultarr, tmpArr.Length);
				}
			}
			return resultarr;
		}

		#endregion

		#region events, internal and protected methods
		protected void TimeItemArea_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The drop uses the last recorded mouse move point, not e, so the result matches the
			// preview that DrawForegroundTimeItems drew.
			System.Drawing.Point mouseMoveDiffPoint = new Point(this.mouseMovePoint.X-mouseDownPoint.X,this.mouseMovePoint.Y-mouseDownPoint.Y);
			// The time offset is measured from the time saved at mouse down to the time under the
			// last move point, so snapping and vetoes apply to a time offset and not to pixels.
			TimeSpan diff = DateScaler.PixelToTime(mouseMovePoint.X)-mouseDownTime;

			if (MouseMoveKind==MouseMoveKind.move)
			{
				//Move the selected timeitems
				for (int i=0;i<rectsForMovingTimeItems.Length;i++)
				{
					TimeItem ti = rectsForMovingTimeItems[i].ti;
					GanttRow origGanttRow = ti.Layer.Layers.GanttRow;
					System.Drawing.Rectangle rect = rectsForMovingTimeItems[i].rect;
					TimeSpan diffToUse = diff;
					// An item that may not move still goes through the Move event, with a zero
					// offset. A handler can still give it a non-zero offset.
					if (!ti.TimeItemLayout.AllowMove) diffToUse = TimeSpan.Zero;
					diffToUse = CheckOnTimeItemMove(ti,diffToUse);
					DateTime newStartTime = ti.Start + diffToUse;
					//Snap the start time (if needed) befor updating the stop time
					if (ti.TimeItemLayout.SnapStartTime!=TimeSpan.Zero)
						newStartTime = DateScaler.SnapTime(newStartTime,ti.TimeItemLayout.SnapStartTime);
					// This has to run before Start is set, because it reads the old Start. With
					// FixedSizeUse, Stop is left alone and only Start changes.
					if (!ti.TimeItemLayout.FixedSizeUse)
						ti.Stop+=(newStartTime-ti.Start);
					ti.Start = newStartTime;


					if (ti.TimeItemLayout.AllowMove&&ti.TimeItemLayout.AllowChangeRow)
					{
						// Check swap
						GanttRow newGanttRow = GanttRowFromY(mouseMoveDiffPoint.Y+rect.Top+rect.Height/2);
						// A row change needs the target to be a different, visible row, and the
						// ChangeRow handler (if any) must allow it.
						if (newGanttRow!=null&&newGanttRow!=origGanttRow&&CheckOnTimeItemChangeRow(ti,newGanttRow)) 
						{
							int tiLayerStart = ti.Layer.Layers.IndexOf(ti.Layer);
							ti.Layer.Remove(ti);
							// The item keeps its layer index when moved. If the new row has fewer
							// layers, the index is capped at that row's last layer.
							newGanttRow.Layers[Math.Min(tiLayerStart,newGanttRow.Layers.Count-1)].Add(ti);
						}
					}
					// AfterMove is raised for every item that took part in the drag, even if its
					// times and row did not change.
					if (OnTimeItem_AfterMove!=null)
					{
						TimeItemEventArgs evnt = new TimeItemEventArgs();
						evnt.TimeItem=ti;
						OnTimeItem_AfterMove(this,evnt);
					}
				}
			} 
			else if (MouseMoveKind==MouseMoveKind.linkCreate)
			{
				TimeItem ti1 = TimeItemFromPoint(e.X,e.Y);
				// A link runs from the item under the mouse-down point to the item under the
				// release point. The handler receives them in that order, and both points must be
				// on an item.
				TimeItem ti2 = TimeItemFromPoint(mouseDownPoint.X,mouseDownPoint.Y);
				if (ti1!=null&&ti2!=null&&CheckOnTimeItemLink(ti2,ti1))
					TimeItemLinks.AddLink(ti2,ti1);
			}

			else if (FocusedTimeItem!=null && MouseMoveKind==MouseMoveKind.resizew)
			{
				TimeSpan nDiff = CheckOnTimeItemStartValueResize(FocusedTimeItem,diff);
				DateTime newStart=FocusedTimeItem.Start+nDiff;
				if (FocusedTimeItem.TimeItemLayout.SnapStartTime!=TimeSpan.Zero)
					newStart=DateScaler.SnapTime(newStart,FocusedTimeItem.TimeItemLayout.SnapStartTime);
				// A resize that would put the start at or after the stop is dropped, and the item
				// stays as it was.
				if (newStart<FocusedTimeItem.Stop)
					FocusedTimeItem.Start = newStart;
			} 
			else if (FocusedTimeItem!=null && MouseMoveKind==MouseMoveKind.resizee)
			{
				TimeSpan nDiff = CheckOnTimeItemStopValueResize(FocusedTimeItem,diff);
				DateTime newStop=FocusedTimeItem.Stop+nDiff;
				if (FocusedTimeItem.TimeItemLayout.SnapStopTime!=TimeSpan.Zero)
					newStop=DateScaler.SnapTime(newStop,FocusedTimeItem.TimeItemLayout.SnapStopTime);
				// In the same way, the stop must stay strictly after the start.
				if (newStop>FocusedTimeItem.Start)
					FocusedTimeItem.Stop = newStop;
			}

			// The drag preview is turned off before the kind is reset to none, so no later
			// foreground draw uses the old drag state.
			timeItemArea.DrawForeground=false;
			SetMouseMoveKind(MelriLia.GTP.MouseMoveKind.none);
		}

		/// <summary>
		/// Is called by the Gantt Control when a TimeItem is moved.
		/// </summary>
		public event TimeItemEvent OnTimeItem_Move;

		/// <summary>
		/// Is called by the Gantt Control when a TimeItem has changed row.
		/// </summary>
		public event TimeItemEvent OnTimeItem_ChangeRow;

		/// <summary>
		/// Is called by the Gantt Control when a link between two TimeItems is created.
		/// </summary>
		public event TimeItemEvent OnTimeItem_LinkCreate;

		/// <summary>
		/// Is called by the Gantt Control when a TimeItem's start time has changed.
		/// </summary>
		public event TimeItemEvent OnTimeItem_StartValueResize;

		/// <summary>
		/// Is called by the Gantt Control when a TimeItem's stop time has changed.
		/// </summary>
		public event TimeItemEvent OnTimeItem_StopValueResize;

		/// <summary>
		/// Return the allowed 'diff' parameter in OnTimeItem_Move. 
		/// </summary>
		protected TimeSpan CheckOnTimeItemMove(TimeItem timeItem, TimeSpan diff)
		{
			if (OnTimeItem_Move!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.TimeItem=timeItem;
				e.Allow=true;
				e.Diff=diff;
				OnTimeItem_Move(this,e);
				// The handler may change Diff, but clearing Allow always wins and gives a zero
				// offset.
				diff=e.Diff;
				if (!e.Allow) diff = TimeSpan.Zero;
			}
			return diff;
		}
		/// <summary>
		/// Access to OnTimeItem_ChangeRow, which is used internally
		/// </summary>
		/// <param name="timeItem">The <see cref="TimeItem"/> that changes row.</param>
		/// <param name="newgr">The new <see cref="GanttRow"/>.</param>
		protected bool CheckOnTimeItemChangeRow(TimeItem timeItem, GanttRow newgr)
		{
			if (OnTimeItem_ChangeRow!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.Allow=true;
				e.TimeItem=timeItem;
				e.NewGanttRow=newgr;
				OnTimeItem_ChangeRow(this,e);
				return e.Allow;
			}
			else
				return true;
		}

		/// <summary>
		/// Access to OnTimeItem_LinkCreate, which is used internally
		/// </summary>
		protected bool CheckOnTimeItemLink(TimeItem timeItem1, TimeItem timeItem2)
		{
			if (OnTimeItem_LinkCreate!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.Allow=true;
				e.TimeItem=timeItem1;
				e.LinkTargetTimeItem=timeItem2;
				OnTimeItem_LinkCreate (this,e);
				return e.Allow;
			}
			else
				return true;
		}
		/// <summary>
		/// Access to OnTimeItem_StartValueResize, which is used internally.
		/// </summary>
		protected TimeSpan CheckOnTimeItemStartValueResize(TimeItem timeItem, TimeSpan diff)
		{
			if (OnTimeItem_StartValueResize!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.Allow=true;
				e.TimeItem=timeItem;
				e.Diff=diff;
				OnTimeItem_StartValueResize(this,e);	
			// A veto turns the start change into zero rather than cancelling the resize, so the
			// snap step can still move the start.
			if (!e.Allow) e.Diff=TimeSpan.Zero;
			return e.Diff;
			}
			else return diff;
		}

		/// <summary>
		/// Access to OnTimeItem_StopValueResize, which is used internally.
		/// </summary>
		protected TimeSpan CheckOnTimeItemStopValueResize(TimeItem timeItem, TimeSpan diff)
		{
			if (OnTimeItem_StopValueResize!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.Allow=true;
				e.TimeItem=timeItem;
				e.Diff=diff;
				OnTimeItem_StopValueResize(this,e);
				// A veto turns the stop change into zero, but snapping can still move the stop
				// afterwards.
				if (!e.Allow) e.Diff=TimeSpan.Zero;
				return e.Diff;
			}
			else return diff;
		}

		/// <summary>
		/// Called by by the grid when a node is inserted.
		/// </summary>
		protected void OnNodeInsertedEvent(Grid aGrid, NodeEventArgs e)
		{
			if (e.EventKind==CollectionEventKind.insert)
			{
				// A GanttRow is only attached to a node that has no payload yet, so a payload that
				// is already set is kept.
				if (e.GridNode.IntegrationPayload==null)
					e.GridNode.IntegrationPayload = new GanttRow(this,e.GridNode);
			}
		}
		#endregion

		#region FishEye
		internal void TimeItemLayoutsHasChanged(object sender, System.EventArgs E)
		{
			TimeItemArea.Invalidate();
		}

		TimeItemLayouts timeItemLayouts;
		/// <summary>
		/// Access to TimeItemLayouts. 
		/// </summary>
		[Editor("CollectionEditor", "UITypeEditor")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TimeItemLayouts TimeItemLayouts{get{return timeItemLayouts;}}

		TimeItemLinks timeItemLinks;
		/// <summary>
		/// Links between time items. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
		public TimeItemLinks TimeItemLinks{get{return timeItemLinks;}}


		TimeItem focusedTimeItem =null;
		/// <summary>
		/// Last selected <see cref="TimeItem"/> or null if the last 
		/// selected <see cref="TimeItem"/> was deselected.
		/// </summary>
		[Browsable(false)]
		public TimeItem FocusedTimeItem{get{return focusedTimeItem;}set{focusedTimeItem=value;}}

		internal void UpdateFocused(TimeItem timeItem)
		{
			// Selecting an item makes it the focused one. Deselecting clears the focus only if
			// that same item held it.
			if (timeItem.Selected) FocusedTimeItem=timeItem;
			else if (FocusedTimeItem==timeItem) FocusedTimeItem=null;
		}
		#endregion



		#region Draw methods
		internal void DrawForegroundTimeItems(System.Drawing.Graphics G)
		{
			// The preview offset is the mouse movement since mouse down, in pixels. For example, a
			// press at (100,50) and a current point of (130,70) give (30,20).
			Point mouseMoveDiffPoint = new Point(this.mouseMovePoint.X-mouseDownPoint.X,this.mouseMovePoint.Y-mouseDownPoint.Y);

			if (MouseMoveKind==MouseMoveKind.move)
			{
				for (int i=0;i<rectsForMovingTimeItems.Length;i++)
				{
					rectsForMovingTimeItems[i].ti.Draw(G, mouseMoveDiffPoint, rectsForMovingTimeItems[i].rect);
				}
			}
			else if (MouseMoveKind==MouseMoveKind.linkCreate)
			{
				TimeItem ti1 = TimeItemFromPoint(mouseDownPoint.X,mouseDownPoint.Y);
				if (ti1!=null)
				{
					TimeItemLinks.Draw(G,ti1,mouseMovePoint);
				}
			}
			else if (FocusedTimeItem!=null)
			{
				// The resize preview changes only the dragged edge of the rectangle saved when the
				// resize started. The other edge stays fixed.
				System.Drawing.Rectangle rect = rectForResizeTimeItem;
				System.Drawing.Rectangle newRect = rect;
				if (MouseMoveKind==MouseMoveKind.resizew)
					newRect=Rectangle.FromLTRB(rect.Left+mouseMoveDiffPoint.X,rect.Top,rect.Right,rect.Bottom);
				else if (MouseMoveKind==MouseMoveKind.resizee)
					newRect=Rectangle.FromLTRB(rect.Left,rect.Top,rect.Right+mouseMoveDiffPoint.X,rect.Bottom);
				FocusedTimeItem.Draw(G,new Point(0,0),newRect);
			}
		}

		/// <summary>
		/// Draws what lies behind the time items: the row stripes, the day stripes, the vertical lines
		/// and the today line.
		/// </summary>
		internal void DrawTimeItemsBackground(System.Drawing.Graphics G, GridNode gridNode, GridNode stopBeforeRow)
		{				
			int i=0;
			
			// This loop only draws the alternating row background. The lines are drawn by the
			// blocks below, the items and links by DrawTimeItems.
			if (DrawPyjamas)
			while (gridNode!=null)
			{
				GanttRow gr = GanttRow.FromGridNode(gridNode);		

				System.Drawing.Rectangle fullRect = gr.Rect();
				// Drawing stops at the first row that is not shown, at the first row starting
				// below the visible area, or at the stop row. When printing, that stop row is the
				// first row of the next page.
				if (fullRect.Top==-1||fullRect.Top>=(TimeItemArea.CalcHeight+TimeItemArea.CalcTop)|| stopBeforeRow==gridNode)
				{
					break;
				}
				// The gradient is built from each row's own rectangle, so every shaded row runs
				// from left to right across its own width.
				LinearGradientBrush lgb = new LinearGradientBrush(fullRect,PyjamasColor,PyjamasGradientColor,LinearGradientMode.Horizontal);

				// Only every other row is filled, counting from the first row drawn, so the
				// pattern starts again with each page or scroll position.
				if (i%2==0) G.FillRectangle(lgb, fullRect);
				lgb.Dispose();
				gridNode=Grid.GridStructure.ForwardTree(gridNode);
				i++;
			}

			if (VerticalDayStripes)
			{
				HatchBrush hb = new HatchBrush(HatchStyle.Percent25, Color.LightGray, TimeItemArea.BackColor);
				// Each day marker's line ends that day's stripe, so the stripe is filled from the
				// previous marker's line to this one, and the first stripe starts at pixel 0.
				int lastPos=0;
				for (int j=0;j<DateScaler.ScaleMarkersLow.Count;j++)
				{
					DateScaleMark dsm = DateScaler.ScaleMarkersLow[j] as DateScaleMark;
					// DayOfWeek counts Sunday as 0, which matches the index order of
					// VerticalDayStripes_Days. The array must have 7 entries.
					if (dsm.Resolution==NonLinearTime.TimeResolution.days
						&& VerticalDayStripes_Days[(int)dsm.Date.DayOfWeek])
						G.FillRectangle(hb,Rectangle.FromLTRB(lastPos, TimeItemArea.CalcTop,dsm.LinePos, TimeItemArea.CalcTop+TimeItemArea.CalcHeight) );
					lastPos=dsm.LinePos;
				}
				hb.Dispose();
			}


			if (VerticalLines)
			{
				HatchBrush hb = new HatchBrush(HatchStyle.Percent50, Color.Black, TimeItemArea.BackColor);
				Pen pen = new Pen(hb,1.0f);
				for (int j=0;j<DateScaler.ScaleMarkersHigh.Count;j++)
				{
					DateScaleMark dsm = DateScaler.ScaleMarkersHigh[j] as DateScaleMark;
					// A line at pixel 0 would sit on the left border, so it is skipped.
					if (dsm.LinePos!=0)
						G.DrawLine(pen,dsm.LinePos,TimeItemArea.CalcTop,dsm.LinePos, TimeItemArea.CalcTop+TimeItemArea.CalcHeight);
				}
				pen.Dispose();
				hb.Dispose();

			}

			// The today line is drawn only when the present time lies strictly inside the visible
			// range.
			if (TodayLine && DateScaler.StartTime < DateTime.Now && DateScaler.StopTime > DateTime.Now)
			{
				HatchBrush hb = new HatchBrush(HatchStyle.Percent50, Color.Black, TimeItemArea.BackColor);
				Pen pen = new Pen(hb,1.0f);
				// The pixel position is cut to an int, so the line can be up to one pixel left of
				// the exact time.
				int i2 = DateScaler.TimeToPixel(DateTime.Now);
				G.DrawLine(pen,i2,TimeItemArea.CalcTop,i2, TimeItemArea.CalcTop+TimeItemArea.CalcHeight);
				pen.Dispose();
				hb.Dispose();
			}
		}

		internal void DrawTimeItems(System.Drawing.Graphics G, GridNode gridNode, GridNode stopBeforeRow)
		{				
			int i=0;
			
			while (gridNode!=null)
			{
				GanttRow gr = GanttRow.FromGridNode(gridNode);		

				System.Drawing.Rectangle fullRect = gr.Rect();
				if (fullRect.Top==-1||fullRect.Top>=(TimeItemArea.CalcHeight+TimeItemArea.CalcTop)|| stopBeforeRow==gridNode)
				{
					break;
				}
				gr.Draw(G);
				gridNode=Grid.GridStructure.ForwardTree(gridNode);
				i++;
			}
			// Links are drawn after all rows, so they lie on top of the time items.
			for (i=0;i<timeItemLinks.Count;i++) timeItemLinks.Draw(G,timeItemLinks[i]);
		}
		#endregion

		#region IntegrationLevel
		internal void SelectionChanged(TimeItem timeItem)
		{
			if(OnTimeItem_SelectionChanged!=null)
			{
				TimeItemEventArgs e = new TimeItemEventArgs();
				e.TimeItem=timeItem;
				OnTimeItem_SelectionChanged(this,e);
			}
		}
		public event CollisionDetectEvent OnCollisionDetect;

		internal void HandleCollisionDetect(GanttRow gr, TimeDistinctItem tdi)
		{
			if (OnCollisionDetect!=null)
			{
				CollisionDetectEventArgs e = new CollisionDetectEventArgs();
				e.GanttRow=gr;
				e.TimeDistinctItem=tdi;
				OnCollisionDetect(this,e);
			}
		}

		internal void DoUserDrawGanttTime(Graphics G, Rectangle rect, TimeItem aTimeItem)
		{
			if (OnTimeItem_UserDraw!=null)
			{
				TimeItemEventArgs eargs = new TimeItemEventArgs();
				eargs.TimeItem = aTimeItem;
				eargs.G=G;
				eargs.Rect = rect;
				// Diff is filled in only during a drag preview. In a normal paint it keeps its
				// default, so a user-draw handler can tell the two cases apart by it.
				if (TimeItemArea.currentlyDrawingForground && MouseMoveKind!=MouseMoveKind.none)
					eargs.Diff = DateScaler.PixelToTime(mouseMovePoint.X)-DateScaler.PixelToTime(mouseDownPoint.X);
				OnTimeItem_UserDraw(this,eargs);
			}
		}
		/// <summary>
		/// Use your own drawing for TimeItems by handling this event.
		/// </summary>
		public event TimeItemEvent OnTimeItem_UserDraw;
		/// <summary>
		/// Is called when the selection of a TimeItem has changed.</summary>
		public event TimeItemEvent OnTimeItem_SelectionChanged;
		#endregion

		#region Forwarded grid events

		/// <summary>
		/// This event handler is called by the grid when the selected cell changes.
		/// </summary>
		public event CellSelectChangedHandler OnGridCellSelectChanged
		{
			add{Grid.OnCellSelectChanged+=value;}
			remove{Grid.OnCellSelectChanged-=value;}
		}

		/// <summary>
		/// This event handler is called by the grid when a specific grid cell is 
		/// to display information different from plain strings. When the user is 
		/// editing a grid cell, the grid cell must be a plain string.
		/// </summary>
		public event CustomCellEventHandler OnGridCustomCellDraw
		{
			add{Grid.OnCustomCellDraw+=value;}
			remove{Grid.OnCustomCellDraw-=value;}
		}
		/// <summary>
		/// This event handler is called by the grid when specificing the height of a custom
		/// drawn cell. Implement this method to control the height of a grid cell 
		/// in scene when using OnCustomCellDraw.
		/// </summary>
		public event CustomCellEventHandler OnGridCustomCellHeight
		{
			add{Grid.OnCustomCellHeight+=value;}
			remove{Grid.OnCustomCellHeight-=value;}
		}
		/// <summary>
		/// This event handler is called by the grid when edit starts by mouse. 
		/// Handle EditStartByMouseEventArgs.EditType as required. If EditType=None
		/// then a textbox will be displayed for editing the information in the cell. 
		/// If STimeUpDown or DTimeUpDown the grid will display these for editing.
		/// </summary>
		public event CustomCellEventHandler OnGridCustomCellEditStartByMouse
		{
			add{Grid.OnCustomCellEditStartByMouse+=value;}
			remove{Grid.OnCustomCellEditStartByMouse-=value;}
		}
		/// <summary>
		/// This event handler is called by the grid when edit starts by key. Only needed
		/// when the cell is a customized cell (using <see cref="GridPlusString"/> or using
		/// drawSubItem).
		/// </summary>
		public event CustomCellEventHandler OnGridCustomCellEditStartByKey
		{
			add{Grid.OnCustomCellEditStartByKey+=value;}
			remove{Grid.OnCustomCellEditStartByKey-=value;}
		}
		/// <summary>
		/// This event handler is called by the grid when edit ends. 
		/// It is necessary to handle OnEditStartByX only when
		/// they are to be customized, and also to implement the CustomCellEndEdit method.
		/// Tip:When an item is edited through this event, make sure the the 
		/// e.GridNode.Column.OnDisplay does not return the edited 
		/// information as an invisible string. 
		/// </summary>
		public event CustomCellEventHandler OnGridCustomCellEndEdit
		{
			add{Grid.OnCustomCellEndEdit+=value;}
			remove{Grid.OnCustomCellEndEdit-=value;}
		}
		/// <summary>
		/// Returns the GanttRow of a GridNode
		/// </summary>
		public static GanttRow GanttRowFromGridNode(GridNode aNode)
		{return GanttRow.FromGridNode(aNode);}


		#region forwarded events
		/// <summary>
		/// Occurs when the control is double-clicked.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaDoubleClick
		{
			add{timeItemArea.DoubleClick+=value;}remove{timeItemArea.DoubleClick-=value;}
		}
		/// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaClick
		{
			add{timeItemArea.Click+=value;}remove{timeItemArea.Click-=value;}
		}
		/// <summary>
		/// Occurs when a drag-and-drop operation is completed.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnTimeItemAreaDragDrop
		{
			add{timeItemArea.DragDrop+=value;}remove{timeItemArea.DragDrop-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged into the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnTimeItemAreaDragEnter
		{
			add{timeItemArea.DragEnter+=value;}remove{timeItemArea.DragEnter-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged out of the control's bounds.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaDragLeave
		{
			add{timeItemArea.DragLeave+=value;}remove{timeItemArea.DragLeave-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged over the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnTimeItemAreaDragOver
		{
			add{timeItemArea.DragOver+=value;}remove{timeItemArea.DragOver-=value;}
		}
		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnTimeItemAreaKeyDown
		{
			add{timeItemArea.KeyDown+=value;}remove{timeItemArea.KeyDown-=value;}
		}
		/// <summary>
		/// Occurs when a key is released while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnTimeItemAreaKeyUp
		{
			add{timeItemArea.KeyUp+=value;}remove{timeItemArea.KeyUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is pressed.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnTimeItemAreaMouseDown
		{
			add{timeItemArea.MouseDown+=value;}remove{timeItemArea.MouseDown-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer enters the control.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaMouseEnter
		{
			add{timeItemArea.MouseEnter+=value;}remove{timeItemArea.MouseEnter-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer rests on a control.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaMouseHover
		{
			add{timeItemArea.MouseHover+=value;}remove{timeItemArea.MouseHover-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer leaves the control.
		/// </summary>
		public event System.EventHandler OnTimeItemAreaMouseLeave
		{
			add{timeItemArea.MouseLeave+=value;}remove{timeItemArea.MouseLeave-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is moved over the control.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnTimeItemAreaMouseMove
		{
			add{timeItemArea.MouseMove+=value;}remove{timeItemArea.MouseMove-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is released.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnTimeItemAreaMouseUp
		{
			add{timeItemArea.MouseUp+=value;}remove{timeItemArea.MouseUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse wheel moves while the control has focus.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnTimeItemAreaMouseWheel
		{
			add{timeItemArea.MouseWheel+=value;}remove{timeItemArea.MouseWheel-=value;}
		}
		/// <summary>
		/// Occurs when the control is double-clicked.
		/// </summary>
		public event System.EventHandler OnGridDoubleClick
		{
			add{grid.DoubleClick+=value;}remove{grid.DoubleClick-=value;}
		}
		/// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		public event System.EventHandler OnGridClick
		{
			add{grid.Click+=value;}remove{grid.Click-=value;}
		}
		/// <summary>
		/// Occurs when a drag-and-drop operation is completed.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnGridDragDrop
		{
			add{grid.DragDrop+=value;}remove{grid.DragDrop-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged into the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnGridDragEnter
		{
			add{grid.DragEnter+=value;}remove{grid.DragEnter-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged out of the control's bounds.
		/// </summary>
		public event System.EventHandler OnGridDragLeave
		{
			add{grid.DragLeave+=value;}remove{grid.DragLeave-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged over the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnGridDragOver
		{
			add{grid.DragOver+=value;}remove{grid.DragOver-=value;}
		}
		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnGridKeyDown
		{
			add{grid.KeyDown+=value;}remove{grid.KeyDown-=value;}
		}
		/// <summary>
		/// Occurs when a key is released while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnGridKeyUp
		{
			add{grid.KeyUp+=value;}remove{grid.KeyUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is pressed.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnGridMouseDown
		{
			add{grid.MouseDown+=value;}remove{grid.MouseDown -=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer enters the control.
		/// </summary>
		public event System.EventHandler OnGridMouseEnter
		{
			add{grid.MouseEnter+=value;}remove{grid.MouseEnter-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer rests on a control.
		/// </summary>
		public event System.EventHandler OnGridMouseHover
		{
			add{grid.MouseHover+=value;}remove{grid.MouseHover-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer leaves the control.
		/// </summary>
		public event System.EventHandler OnGridMouseLeave
		{
			add{grid.MouseLeave+=value;}remove{grid.MouseLeave-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is moved over the control.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnGridMouseMove
		{
			add{grid.MouseMove+=value;}remove{grid.MouseMove-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is released.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnGridMouseUp
		{
			add{grid.MouseUp+=value;}remove{grid.MouseUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse wheel moves while the control has focus.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnGridMouseWheel
		{
			add{grid.MouseWheel+=value;}remove{grid.MouseWheel-=value;}
		}
		/// <summary>
		/// Occurs when the control is double-clicked.
		/// </summary>
		public event System.EventHandler OnDateScalerDoubleClick
		{
			add{dateScaler.DoubleClick+=value;}remove{dateScaler.DoubleClick-=value;}
		}

		/// <summary>
		/// Occurs when the control is clicked.
		/// </summary>
		public event System.EventHandler OnDateScalerClick
		{
			add{dateScaler.Click+=value;}remove{dateScaler.Click-=value;}
		}
		/// <summary>
		/// Occurs when a drag-and-drop operation is completed.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnDateScalerDragDrop
		{
			add{dateScaler.DragDrop+=value;}remove{dateScaler.DragDrop-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged into the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnDateScalerDragEnter
		{
			add{dateScaler.DragEnter+=value;}remove{dateScaler.DragEnter-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged out of the control's bounds.
		/// </summary>
		public event System.EventHandler OnDateScalerDragLeave
		{
			add{dateScaler.DragLeave+=value;}remove{dateScaler.DragLeave-=value;}
		}
		/// <summary>
		/// Occurs when an object is dragged over the control's bounds.
		/// </summary>
		public event System.Windows.Forms.DragEventHandler OnDateScalerDragOver
		{
			add{dateScaler.DragOver+=value;}remove{dateScaler.DragOver-=value;}
		}
		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnDateScalerKeyDown
		{
			add{dateScaler.KeyDown+=value;}remove{dateScaler.KeyDown-=value;}
		}
		/// <summary>
		/// Occurs when a key is released while the control has focus.
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler OnDateScalerKeyUp
		{
			add{dateScaler.KeyUp+=value;}remove{dateScaler.KeyUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is pressed.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnDateScalerMouseDown
		{
			add{dateScaler.MouseDown+=value;}remove{dateScaler.MouseDown-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer enters the control.
		/// </summary>
		public event System.EventHandler OnDateScalerMouseEnter
		{
			add{dateScaler.MouseEnter+=value;}remove{dateScaler.MouseEnter-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer rests on a control.
		/// </summary>
		public event System.EventHandler OnDateScalerMouseHover
		{
			add{dateScaler.MouseHover+=value;}remove{dateScaler.MouseHover-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer leaves the control.
		/// </summary>
		public event System.EventHandler OnDateScalerMouseLeave
		{
			add{dateScaler.MouseLeave+=value;}remove{dateScaler.MouseLeave-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is moved over the control.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnDateScalerMouseMove
		{
			add{dateScaler.MouseMove+=value;}remove{dateScaler.MouseMove-=value;}
		}
		/// <summary>
		/// Occurs when the mouse pointer is over the control and a mouse button is released.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnDateScalerMouseUp
		{
			add{dateScaler.MouseUp+=value;}remove{dateScaler.MouseUp-=value;}
		}
		/// <summary>
		/// Occurs when the mouse wheel moves while the control has focus.
		/// </summary>
		public event System.Windows.Forms.MouseEventHandler OnDateScalerMouseWheel
		{
			add{dateScaler.MouseWheel+=value;}remove{dateScaler.MouseWheel-=value;}
		}

		/// <summary>
		/// Called when the view range of the date scaler is changed.
		/// </summary>
		public event EventHandler OnDateScalerScaleChangeEvent
		{
			add{DateScaler.OnScaleChangeEvent+=value;}
			remove{DateScaler.OnScaleChangeEvent-=value;}
		}

		/// <summary>
		/// Called by the date scaler when it draws a string.
		/// </summary>
		public event DateScalerDrawStringEventHandler OnDateScalerDrawString
		{
			add{DateScaler.OnDateScalerDrawString+=value;}
			remove{DateScaler.OnDateScalerDrawString-=value;}
		}

		/// <summary>
		/// Called by the date scaler when date information is to be viewed.
		/// </summary>
		public event ViewDateInformationEventHandler OnDateScalerViewDateInformation
		{
			add{DateScaler.OnViewDateInformation+=value;}
			remove{DateScaler.OnViewDateInformation-=value;}
		}

		/// <summary>
		/// Called by the date scaler when it draws its boxes.
		/// </summary>
		public event DateScalerDrawBoxesEventHandler OnDateScalerDrawBoxes
		{
			add{DateScaler.OnDateScalerDrawBoxes+=value;}
			remove{DateScaler.OnDateScalerDrawBoxes-=value;}
		}

		/// <summary>
		/// Event handler called by the grid when a node is inserted.
		/// </summary>
		public event NodeEventHandler OnNodeInserted
		{
			add{Grid.OnNodeInserted+=value;}
			remove{Grid.OnNodeInserted-=value;}
		}

		/// <summary>
		/// Event handler called by the grid when a node is removed.
		/// </summary>
		public event NodeEventHandler OnNodeRemove
		{
			add{Grid.OnNodeRemove+=value;}
			remove{Grid.OnNodeRemove-=value;}
		}

		/// <summary>
		/// Called when the view range is changed, from the Time Scaler.
		/// </summary>
		public event EventHandler OnScaleChangeEvent
		{
			add{DateScaler.OnScaleChangeEvent+=value;}
			remove{DateScaler.OnScaleChangeEvent-=value;}
		}

		/// <summary>
		/// Event is raised by the grid when top left cell of the grid has changes,
		/// either by row or column scroll.
		/// </summary>
		public event TopLeftChangedHandler OnGridTopLeftChanged{add{Grid.OnTopLeftChanged+=value;}remove{Grid.OnTopLeftChanged-=value;}}

		/// <summary>
		/// Offscreen painting event. Called by the grid when painting is needed.
		/// </summary>
		public event OffscreenDrawEvent OnGridPaintBackground{add{Grid.OnOffscreenPaintBackground+=value;}remove{Grid.OnOffscreenPaintBackground-=value;}}
		/// <summary>
		/// Offscreen painting event. Called by the grid when painting is needed.
		/// </summary>
		public event OffscreenDrawEvent OnGridPaintForeground{add{Grid.OnOffscreenPaintForeground+=value;}remove{Grid.OnOffscreenPaintForeground-=value;}}

		/// <summary>
		/// Offscreen painting event. Called by the Date scaler when painting is needed.
		/// </summary>
		/// <example>	
		/// <code>
		/// private void dateScaler1_OnOffscreenPaintBackground(MelriLia.GTP.OffscreenDrawing Offscr, object userData)
		/// {
		/// 	Graphics G = Offscr.GetGraphics;
		/// 	SolidBrush sb = new SolidBrush(Color.LightYellow);
		///  
		/// 	G.FillRectangle(sb,0,0,Offscr.GetSurfaceSize.Width,Offscr.GetSurfaceSize.Height);
		/// 	sb.Dispose();
		/// }
		/// </code>
		/// </example>
		public event OffscreenDrawEvent OnDateScalerPaintBackground{add{DateScaler.OnOffscreenPaintBackground+=value;}remove{DateScaler.OnOffscreenPaintBackground-=value;}}
		/// <summary>
		/// Offscreen painting event. Called by the Date scaler when painting is needed.
		/// </summary>
		/// <example>
		/// <code>
		/// private void dateScaler1_OnOffscreenPaintForeground(MelriLia.GTP.OffscreenDrawing Offscr, object userData)
		/// {
		/// 	ArrayList l = (ArrayList)userData;
		/// 	Graphics G = Offscr.GetGraphics;
		/// 	for (int i=0;i<l.Count;i++)
		/// 	{
		/// 		ScaleMark sm = (ScaleMark)l[i];
		/// 		using (Pen p = new Pen(Color.LightBlue,3))
		/// 		{
		/// 		G.DrawLine(p,sm.LinePos,0,sm.LinePos,Offscr.GetSurfaceSize.Height);
		/// 		}
		/// 	}
		/// }
		/// </code>
		/// </example>
		public event OffscreenDrawEvent OnDateScalerPaintForeground{add{DateScaler.OnOffscreenPaintForeground+=value;}remove{DateScaler.OnOffscreenPaintForeground-=value;}}
		/// <summary>
		/// Offscreen painting event. Called by the time item area when painting is needed.
		/// </summary>
		/// <example>
		/// <code>
		/// private void timeAreaOffscreenDraw1_OnOffscreenPaintBackground(MelriLia.GTP.OffscreenDrawing Offscr, object userData)
		/// {
		/// 	Graphics G = Offscr.GetGraphics;
		/// 	SolidBrush sb = new SolidBrush(Color.LightYellow);
		///  
		/// 	G.FillRectangle(sb,0,0,Offscr.GetSurfaceSize.Width,Offscr.GetSurfaceSize.Height);
		/// 	sb.Dispose();
		/// }
		/// </code>
		/// </example>
		public event OffscreenDrawEvent OnTimeItemAreaScalerPaintBackground{add{TimeItemArea.OnOffscreenPaintBackground+=value;}remove{TimeItemArea.OnOffscreenPaintBackground-=value;}}
		/// <summary>
		/// Offscreen painting event. Called by the time item area when painting of foreground is needed.
		/// </summary>
		public event OffscreenDrawEvent OnTimeItemAreaPaintForeground{add{TimeItemArea.OnOffscreenPaintForeground+=value;}remove{TimeItemArea.OnOffscreenPaintForeground-=value;}}
		#endregion

		#endregion
		#region TimeItemsRect
		private System.Drawing.Rectangle rectForResizeTimeItem;
		private TimeItemRect[] rectsForMovingTimeItems;
		MouseMoveKind mouseMoveKind=MouseMoveKind.none;
		System.Drawing.Point mouseDownPoint;
		System.Drawing.Point mouseMovePoint;
		System.DateTime mouseDownTime;
		#endregion
	}
}
