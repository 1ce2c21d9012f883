/*
 * Grid is a Windows Forms control that draws a hierarchical grid of nodes under a row of column
 * headers, with its own scrollbars, keyboard and mouse handling, printing and events that user
 * code can hook. SetUp builds the scrollbars, the GridStructure and the CellLayouts and wires the
 * control's input events. Most properties forward to the shared GridStructure. Drawing runs
 * through OffscreenDrawing into DrawAll; Draw calls InternalDraw to paint headers and then nodes,
 * and uses the result to decide which scrollbars to show and how to size them. Scroll, wheel and
 * key handlers change the top node or the column offset and then invalidate. Printing needs
 * PrintInit, then repeated PrintPage calls, then PrintEnd, all sharing printStart.
 */
namespace MelriLia.GTP {
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.ComponentModel.Design;
	using System.ComponentModel;
	
	[System.ComponentModel.LicenseProviderAttribute(typeof(LicenseProvider))]
	[ToolboxBitmap(typeof(Grid), "MelriLia.GTP.Grid.bmp")]
	public partial class Grid : OffscreenDraw {
		#region Variables
		/// <summary>
		/// Layouts that cells may refer to; created in SetUp and handed out through CellLayouts and
		/// AddCellLayoutProperty.
		/// </summary>
		CellLayouts cellLayouts;
		/// <summary>
		/// Holds the root nodes, columns, top node and focused cell; it is created in SetUp before
		/// any drawing or input handler can use it.
		/// </summary>
		GridStructure gridStructure;

		private HScrollBar columnScroll;
		private VScrollBar nodeScroll;

		int priorXPos;
		/// <summary>
		/// Index of the column taken by a header drag; UpdateForeground draws it and OnMouseUp
		/// moves it.
		/// </summary>
		int resizeColumn;
		int moveColumn;
		bool columnResizing = false;
		/// <summary>
		/// True while a column header is being dragged; UpdateForeground paints only in that state
		/// and OnMouseUp clears it for every button.
		/// </summary>
		bool columnMove = false;

		/// <summary>
		/// Set as the clipping region at the end of DrawFrame so that later drawing stays inside
		/// it.
		/// </summary>
		Rectangle gridLimit;
		/// <summary>
		/// Area for headers and cells; Draw takes 18 pixels off its width or height for each
		/// scrollbar it shows.
		/// </summary>
		Rectangle gridArea;

		Pen bottomPen = new Pen(Color.White, 1);
		SolidBrush bottomBrush = new SolidBrush(Color.White);

		SolidBrush gridBrush;

		/// <summary>
		/// Counts draw passes, screen and print alike; Draw and PrintPage each add one before
		/// painting.
		/// </summary>
		int drawGeneration = 0;

		Color bottomColor = Color.White;

		object currentEditor;

		/// <summary>
		/// True when the last drawn node ended above the bottom of the grid area; it stops downward
		/// scrolling and feeds ScrollBarNeeded.
		/// </summary>
		bool drawnToEnd;
		#endregion

		#region AutoCreateColumnsFromDataset
		bool autoCreateColumnsFromDataset = false;
		#endregion


		#region GridRedrawnEvent
		// Use this event to have your own method called after the grid
		// was redrawn
		public event EventHandler OnGridRedrawn;
		#endregion

		#region BeforeEditCellEvent
		public event EditCellHandler OnBeforeEditCell;
		#endregion

		#region BeforeEndEditCellEvent
		public event EndEditCellHandler OnBeforeEndEditCell;
		#endregion

		#region CellTypeChooseEvent
		public event CellTypeChooseHandler OnCellTypeChoose;
		#endregion

		#region TopLeftChangedEvent
		public event TopLeftChangedHandler OnTopLeftChanged;
		#endregion

		#region cellSelectChangedEvent
		public event CellSelectChangedHandler OnCellSelectChanged;
		#endregion

		#region nodeExpandStatusEvent
		// Use this event to have your own method called whenever a node is
		// collapsed or expanded
		public event NodeExpandStatusHandler OnNodeExpandStatus;
		#endregion

		#region RootNodes_DataSource
		public System.ComponentModel.IListSource RootNodes_DataSource
		{
			get {
				return(this.gridStructure.RootNodes.NodeDataConnect.DataSource);
			}
			set {
				// The current DataMember is passed along, so changing the source keeps the member
				// that was set.
				this.gridStructure.RootNodes.NodeDataConnect.UpdateDataSource(value,
					RootNodes_DataMember, this.gridStructure.RootNodes);
			}
		}
		#endregion

		#region AutoCreateColumnsFromDataset
		// This determines if columns of the grid should automatically
		// appear according to which columns the database contains
		// column 0 automatically appears, as this is used for expansion of
		// the hierarchy

		public bool AutoCreateColumnsFromDataset {
			get {
				return(autoCreateColumnsFromDataset);
			}
			set {
				autoCreateColumnsFromDataset = value;
			}
		}

		#endregion

		#region RootNodes_DataMember
		public string RootNodes_DataMember
		{
			get {
				return(this.gridStructure.RootNodes.NodeDataConnect.DataMember);
			}
			set {
				// Mirrors the DataSource setter: the current source is passed with the new member,
				// so either property can be changed on its own.
				this.gridStructure.RootNodes.NodeDataConnect.UpdateDataSource
					(RootNodes_DataSource, value, gridStructure.RootNodes);
			}
		}
		#endregion

		#region HasHeader
		public bool HasHeader {
			get {
				return(this.gridStructure.HasHeader);
			}
			set {
				this.gridStructure.HasHeader = value;
			}
		}
		#endregion

		#region EditingControlProperty
		[Browsable(false)]
		public object CurrentEditor {
			get {
				return(currentEditor);
			}
			set {
				currentEditor = value;
			}
		}
		#endregion

		public Color BottomColor {
			get {
				return(bottomColor);
			}
			set {
				this.bottomColor = value;
				// New pen and brush objects are made each time the colour is set; the earlier ones
				// are disposed.
				this.bottomPen.Dispose();
				this.bottomBrush.Dispose();
				this.bottomPen = new Pen(bottomColor, 1);
				this.bottomBrush = new SolidBrush(bottomColor);
				base.Invalidate();
			}
		}

		internal int DrawGeneration {
			get {
				return(drawGeneration);
			}
		}

		protected override void OnInvalidated(InvalidateEventArgs e) {
			base.OnInvalidated(e);
		}
		private ImageList imageList;

		public ImageList ImageList {
			get {
				return imageList;
			}
			set {
				imageList = value;
			}
		}


		[
			System.ComponentModel.Editor("CollectionEditor", "UITypeEditor"),
			System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Content)
		]
		public GridColumns Columns {
			get {
				return GridStructure.Columns;
			}
		}

		internal Rectangle GridArea {
			get {
				return(gridArea);
			}
		}
		internal Rectangle GridLimit {
			get {
				return gridLimit;
			}
		}

		#region PyjamasColor
		public Color PyjamasColor {
			get {
				return GridStructure.PyjamasColor;
			}
			set {
				GridStructure.PyjamasColor = value;
			}
		}
		#endregion

		#region PyjamasGradientColor
		public Color PyjamasGradientColor {
			get {
				return GridStructure.PyjamasGradientColor;
			}
			set {
				GridStructure.PyjamasGradientColor = value;
			}
		}
		#endregion

		#region DrawPyjamas
		public bool DrawPyjamas {
			get {
				return GridStructure.DrawPyjamas;
			}
			set {
				GridStructure.DrawPyjamas = value;
			}
		}
		#endregion

		[System.ComponentModel.Browsable(false)]
		public GridStructure GridStructure {
			get {
				return gridStructure;
			}
		}
		[
			System.ComponentModel.Editor("CollectionEditor", "UITypeEditor"),
			System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Content)
		]
		public GridNodes RootNodes {
			get {
				return gridStructure.RootNodes;
			}
		}

		[
			System.ComponentModel.DesignerSerializationVisibility
				(System.ComponentModel.DesignerSerializationVisibility.Content),
			System.ComponentModel.Editor("CollectionEditor", "UITypeEditor")
		]
		public CellLayouts CellLayouts {
			get {
				return cellLayouts;
			}
		}

		/// <summary>
		/// The new layout is already in the collection when returned, so the caller only has to
		/// configure it.
		/// </summary>
		public CellLayout AddCellLayoutProperty() {
			CellLayout newCellLayout = new CellLayout();
			cellLayouts.Add(newCellLayout);
			return(newCellLayout);
		}

		internal void UpdateScrollToReflectXOffset() {
			
			// In Windows Forms, assigning a scrollbar Value outside Minimum to Maximum throws, so
			// an offset out of range leaves the scrollbar as it is.
			if (Columns.XOffset > columnScroll.Maximum)
				// Hack, for the sake of reducing some flickering
				// while doing a delayed destruction in editing
				return;
			if (Columns.XOffset < columnScroll.Minimum)
				return;
			columnScroll.Value = Columns.XOffset;
		}

		bool lastKnownColumnScrollVisible = false;
		/// <summary>
		/// Reports true once for each change of the horizontal scrollbar's visibility and stores
		/// the new state, so a second call with no change in between returns false.
		/// </summary>
		bool ScrollbarVisibilyChanged() {
			if (columnScroll.Visible != lastKnownColumnScrollVisible) {
				lastKnownColumnScrollVisible = columnScroll.Visible;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// A vertical scrollbar is needed only with more than one visible node, and then only when
		/// the view is scrolled away from the first root node or the last node did not fit
		/// completely.
		/// </summary>
		internal bool ScrollBarNeeded() {
			if (GridStructure.VisibleNodes.Count > 1) {
				if(GridStructure.TopNode != GridStructure.RootNodes[0])
					return true;
				if (!drawnToEnd)
					return true;
			}
			return false;
		}

		protected override void OffscreenDrawing(Graphics G) {
			DrawAll(G);
		}

		protected override void UpdateForeground(Graphics G) {

			// The dragged header follows the mouse: with the button pressed at (100, 5) and now at
			// (140, 8), a header at left 80 and top 2 is drawn at left 120 and top 5. The two
			// empty rectangles only fill the ref parameters, whose results are not used.
			if (columnMove) {
				Rectangle r = columnMoveRect;
				Rectangle newRect = new Rectangle(
					r.Left + mouseMovePoint.X - mouseDownPoint.X,
					r.Top + mouseMovePoint.Y - mouseDownPoint.Y,
					r.Width,
					r.Height
					);

				Rectangle dummy1 = new Rectangle(0, 0, 0, 0);
				Rectangle dummy2 = new Rectangle(0, 0, 0, 0);
				Columns[moveColumn].ColumnCell.InternalDraw(G, newRect, ref dummy1, ref dummy2);
			}
		}

		public override void PrintInit() {
			base.PrintInit();
			printStart = null;
		}
		/// <summary>
		/// A null start with at least one root node begins at the first root; with no root nodes
		/// printStart stays null.
		/// </summary>
		public void PrintInit(GridNode start) {
			base.PrintInit();
			if (start == null && this.GridStructure.RootNodes.Count > 0)
				printStart = this.GridStructure.RootNodes[0];
			else
				printStart = start;
		}

		internal GridNode printStart;
		/// <summary>
		/// HasMorePages is only ever set to true, so the caller must pass false for the last page
		/// to end printing.
		/// </summary>
		public void PrintPage(Graphics G, Rectangle Margins, ref bool HasMorePages) {
			base.PrintPage(G, Margins);
			drawGeneration++;
			bool dummy;
			int dummy2;
			Rectangle gridArea = this.PrintRect;
			// InternalDraw replaces printStart with the first node that did not fit on this page,
			// so the next call continues from there and null means everything was printed.
			InternalDraw(G, ref gridArea, out dummy, out dummy2,
				printStart, this.Columns.LeftMost, out printStart);
			// printRect receives the area left after the header was taken off the top.
			printRect = Rectangle.FromLTRB(gridArea.Left, gridArea.Top,
				gridArea.Right, gridArea.Bottom);
			if (printStart != null)
				HasMorePages = true;
		}

		public override void PrintEnd() {
			base.PrintEnd();
			printStart = null;
			// Redraws the control on screen once printing is finished.
			base.Invalidate();
		}

		Rectangle columnMoveRect;
		Point mouseDownPoint, mouseMovePoint;

		/// <summary>
		/// Headers are drawn first and return their height; the area passed by ref is moved down by
		/// that height plus one pixel, so the caller gets back the node area. Example: Y 3 and
		/// height 200 with a 20 pixel header become Y 24 and height 179, bottom still 203, and a
		/// last pixel of 190 gives drawnToEnd true.
		/// </summary>
		private void InternalDraw(Graphics g, ref Rectangle gridArea, out
			bool drawnToEnd, out int lastpixel, GridNode StartNode, int
			StartColumn, out GridNode FirstNodeOnNextPage)
		{

			// Draw Column headers if they are activated

			int headerHeight = Columns.Draw(g, gridArea, StartColumn);
			Rectangle gridNodeArea = gridArea;
			gridNodeArea.Height = headerHeight;

			// Draw nodes below the column headers
			// Right now we are on the start of the cellarea.
			// Other cells (such as the nodeheaders) can use up to the
			// total width of the client area.

			gridArea.Y += headerHeight + 1;
			gridArea.Height -= headerHeight + 1;

			lastpixel = gridStructure.Draw(g, StartNode,  StartColumn, gridArea, out
				FirstNodeOnNextPage);

			drawnToEnd = lastpixel < gridArea.Bottom;
		}


		/// <summary>
		/// The cells are drawn once with the full area; only afterwards is it known whether
		/// scrollbars are needed, so those need the drawnToEnd and lastPixel results of that pass.
		/// </summary>
		private void Draw(Graphics g) {

			bool vScrollBarNeeded = false;
			bool hScrollBarNeeded = false;
			drawGeneration++;

			int lastPixel;
			GridNode firstNodeOnNextPage;

			// This draws the cells.
			// Immediately with a tentative assesment of the scrollbar needs.

			InternalDraw(g, ref gridArea, out drawnToEnd, out lastPixel,
				gridStructure.TopNode, this.Columns.LeftMost, out firstNodeOnNextPage);

			if (ScrollBarNeeded()) {
				vScrollBarNeeded = true;
				gridArea.Width -= 18;
			}

			if (Columns.ScrollBarNeeded()) {
				hScrollBarNeeded = true;
				gridArea.Height -= 18;
				// With the area 18 pixels shorter, the last node may no longer count as fully
				// visible, so drawnToEnd is checked again against the reduced bottom.
				drawnToEnd = lastPixel < GridArea.Bottom;
			}
			// Tells SlideDown whether the last row is in view.
			gridStructure.NodesAboveBottom(GridArea.Bottom);

			// Hack for when both a vertical and a horizontal scrollbar
			// might be needed, but the content of the gridarea is drawn
			// when only one of them is present.

			if (hScrollBarNeeded && !vScrollBarNeeded && ScrollBarNeeded()) {
				vScrollBarNeeded = true;
				gridArea.Width -= 18;
			}

			// Side scrollbars

			if (vScrollBarNeeded)
				nodeScroll.Visible = true;
			else
				nodeScroll.Visible = false;

			if (hScrollBarNeeded)
				columnScroll.Visible = true;
			else
				columnScroll.Visible = false;

			// Bottom corner.

			Rectangle bottomRect;

			// With both scrollbars shown, each is made 24 pixels shorter than the control instead
			// of 6, and the 18 pixel square where they meet is filled with the grid's back colour.
			if (columnScroll.Visible && nodeScroll.Visible) {
				columnScroll.Width = Width - 24;
				nodeScroll.Height = Height - 24;

				bottomRect = new Rectangle(columnScroll.Right, nodeScroll.Bottom, 18, 18);
				g.FillRectangle(gridBrush, bottomRect);
			}
			else {
				nodeScroll.Height = Height - 6;
				columnScroll.Width = Width - 6;
			}

			if (columnScroll.Visible) {
				// Windows Forms lets the user reach Maximum - LargeChange + 1 at most, so with
				// columns 900 wide in a control 400 wide the offset can go up to 501.
				columnScroll.Maximum = Columns.Width;
				columnScroll.LargeChange = base.Width;
				columnScroll.SmallChange = 2;
			} else
				Columns.XOffset = 0;

			if (nodeScroll.Visible) {
				// At least 2, so the scrollbar has a range even with very few nodes; ten visible
				// nodes give a maximum of 9.
				nodeScroll.Maximum = System.Math.Max(gridStructure.VisibleNodes.Count - 1, 2);

				int lmax = System.Math.Max(gridStructure.DrawnNodes.Count - 1, 1);

				// Add one when the last node was drawn completely

				if (drawnToEnd)
					lmax++;

				nodeScroll.Value = gridStructure.TopNodeInList;
				// LargeChange is the count of drawn nodes, one more if the last fitted, capped so
				// the thumb can reach the end. Example: maximum 9, top node 7, four nodes fully
				// drawn gives min(4, 3) = 3, and the highest reachable value is 9 - 3 + 1 = 7.
				nodeScroll.LargeChange = System.Math.Min(lmax, nodeScroll.Maximum -
					nodeScroll.Value + 1);
			}
		}

		#region SideScrollBarevents

		private void OnMouseUp(object sender,MouseEventArgs me) {
			if (me.Button == MouseButtons.Left) {
				columnResizing = false;
				if (columnMove) {
					// The drop position picks the target column; the move is done only for a valid
					// index that differs from the dragged column.
					int z = Columns.ColumnIndexFromXY(me.X, me.Y);
					if (z != moveColumn && z > -1 && z < Columns.Count) {
						Columns.Move(moveColumn, z);
					}
				}
			}
			columnMove = false;
			DrawForeground = false;
		}

		void OnMouseEnterScrollBar(object sender, System.EventArgs e) {
			nodeScroll.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Moves the top node by diffPos entries in the visible node list; positive moves down, and
		/// that direction is refused once the last node is fully in view. Any edit on the focused
		/// cell is ended before the redraw.
		/// </summary>
		private void ScrollNodeList(int diffPos) {

			int val;
			bool mustInvalidate = false;

			if (diffPos > 0 && drawnToEnd)
				return;

			val = this.GridStructure.TopNodeInList + diffPos;
			// Clamped to the list, because the scrollbar's maximum is at least 2 even with fewer
			// nodes.
			val = System.Math.Min(System.Math.Max(val, 0), this.GridStructure.VisibleNodes.Count - 1);
			// The target is compared with the scrollbar value, which Draw keeps equal to the top
			// node's index while the scrollbar is shown.
			if (val != nodeScroll.Value) {
				gridStructure.TopNode = this.GridStructure.VisibleNodes[val] as
					GridNode;
				mustInvalidate = true;
			}
			if (mustInvalidate) {
				if (gridStructure.FocusedCell != null)
					gridStructure.FocusedCell.Content.EndEdit();
				base.Invalidate();
			}
		}


		/// <summary>
		/// The scrollbar is used as a relative control: clicking the down arrow gives a new value
		/// one above the current one, so the list moves by one node.
		/// </summary>
		private void OnNodeScroll(object sender,ScrollEventArgs se) {
			// Get difference in value
			ScrollNodeList(se.NewValue - nodeScroll.Value);
		}

		/// <summary>
		/// Handles column scrolling
		/// </summary>
		/// <remarks>
		/// The column offset follows the scrollbar value and the grid is redrawn.
		/// </remarks>
		private void OnColumnScrollValueChanged(object sender, System.EventArgs er) {
			Columns.XOffset = columnScroll.Value;
			if (gridStructure.FocusedCell != null)
				gridStructure.FocusedCell.Content.EndEdit();
			base.Invalidate();

		}

		/// <summary>
		/// Negative values are ignored; otherwise the column offset follows the thumb at once and
		/// the grid is redrawn.
		/// </summary>
		private void OnColumnScroll(object sender, ScrollEventArgs se) {
			int newValue = se.NewValue;
			if (newValue >= 0 && newValue != columnScroll.Value) {
				Columns.XOffset = newValue;
				if (gridStructure.FocusedCell != null)
					gridStructure.FocusedCell.Content.EndEdit();
				base.Invalidate();
			}
			se.NewValue = newValue;
		}

		private void OnMouseWheel(object sender, MouseEventArgs me) {
			// Each wheel notch moves one node whatever the size of Delta; rolling forward gives a
			// positive Delta and so scrolls up.
			ScrollNodeList(-System.Math.Sign(me.Delta));
		}

		/// <summary>
		/// Draws a sunken border two pixels inside the control, dark on top and left and light on
		/// bottom and right, then fills the inner area in the bottom colour before limiting all
		/// later drawing to gridLimit.
		/// </summary>
		void DrawFrame(Graphics g) {
			/* Draw the frame around the grid */

			int rightPos = base.Width - 3;
			int downPos = base.Height - 3;
			g.DrawLine(SystemPens.ControlDark, 2, 2, rightPos, 2);
			g.DrawLine(SystemPens.ControlDark, 2, 2, 2, downPos);
			g.DrawLine(SystemPens.ControlLightLight, 2, downPos, rightPos, downPos);
			g.DrawLine(SystemPens.ControlLightLight, rightPos, 2, rightPos, downPos);

			Rectangle r = new Rectangle(3, 3, gridArea.Width + 1, gridArea.Height + 1);

			g.DrawRectangle(bottomPen, r);
			g.FillRectangle(bottomBrush, r);

			g.Clip = new Region(gridLimit);
		}
		#endregion

		#region InternalEvents

		internal void GenerateBeforeEditEvent(BeforeEditEventArgs beforeEdit) {
			if (OnBeforeEditCell != null)
				OnBeforeEditCell(this, beforeEdit);
		}

		internal void GenerateBeforeEndEditEvent(BeforeEndEditEventArgs beforeEndEdit) {
			if (OnBeforeEndEditCell != null)
				OnBeforeEndEditCell(this, beforeEndEdit);
		}

		internal void GenerateCellTypeChooseEvent(CellTypeChooseEventArgs cellTypeChoose) {
			// This is an event that is only thrown when a cell that needs CellLayout is edited
			// and no CellLayout has yet been set
			if (OnCellTypeChoose != null)
				OnCellTypeChoose(this, cellTypeChoose);
		}

		/// <summary>
		/// Unlike the other events, the sender passed to handlers is the cell, not the grid.
		/// </summary>
		internal void GenerateCellSelectChangedEvent(Cell cell, CellSelectChangedEventArgs cellSelectChanged) {
			if (OnCellSelectChanged != null)
				OnCellSelectChanged(cell, cellSelectChanged);
		}

		/// <summary>
		/// Passes the cell at the top node in the leftmost shown column, so a top node must exist
		/// whenever handlers are attached.
		/// </summary>
		internal void GenerateTopLeftChangedEvent() {
			if (OnTopLeftChanged != null) {
				GridNode node = gridStructure.TopNode;
				Cell c;
				c = node.GetCell(Columns.LeftMost);
				OnTopLeftChanged(c);
			}
		}

		internal void GenerateNodeExpandStatusEvent(GridNode node) {
			if (OnNodeExpandStatus != null)
				OnNodeExpandStatus(node);
		}
		#endregion

		#region keyHandling
		internal void OnKeyDown(object sender,KeyEventArgs ke) {
			// Masking with KeyCode removes the modifier bits, so Shift or Ctrl with an arrow key
			// still reaches ArrowKey.
			switch (ke.KeyData & Keys.KeyCode) {
				case Keys.Up:
				case Keys.Left:
				case Keys.Right:
				case Keys.Down:
					gridStructure.ArrowKey(ke);
					break;
			}
			switch (ke.KeyData & Keys.KeyCode) {
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
					gridStructure.HomeUpDownEndKey(ke);
					break;
			}
			// Ctrl+C and Ctrl+V copy and paste the focused cell's value where its content supports it;
			// on any cell the keystroke goes no further, so its character is not typed into the cell.
			IClipboardInteraction clipboardContent = gridStructure.FocusedCell == null ? null : gridStructure.FocusedCell.Content as IClipboardInteraction;
			if (clipboardContent != null && ke.Control && ke.KeyCode == Keys.C)
				clipboardContent.CopyToClipboard();
			if (clipboardContent != null && ke.Control && ke.KeyCode == Keys.V)
				clipboardContent.PasteValueFromClipboard();
			if (ke.Control && (ke.KeyCode == Keys.C || ke.KeyCode == Keys.V))
				ke.SuppressKeyPress = true;

		}

		private void OnKeyPressed(object sender,KeyPressEventArgs ke) {
			// A typed character first clears selections as the structure decides, then selects the
			// focused cell and hands it the character.
			gridStructure.DeselectAccordingToList();
			if (gridStructure.FocusedCell != null) {
				gridStructure.FocusedCell.Selected = true;
				gridStructure.FocusedCell.WrittenTo(ke.KeyChar);
			}
		}
		#endregion

		#region BackgroundImage

		// Must overide this - We cannot draw BackgroundImage...
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage {
			set {
				base.BackgroundImage = value;
			}
			get {
				return(base.BackgroundImage);
			}
		}
		#endregion

		internal void OnGotFocus(object sender, System.EventArgs cc) {
			base.Invalidate();
		}

		internal void OnLostFocus(object sender, System.EventArgs cc) {
			base.Invalidate();
		}

		#region IsInputKey
		protected override bool IsInputKey(Keys key) {
			// Arrow keys count as input keys, so Windows Forms delivers them to KeyDown instead of
			// using them to move focus between controls.
			switch (key & Keys.KeyCode) {
				case Keys.Up:
				case Keys.Left:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}
		#endregion

		#region CellLayoutsHasChanged
		internal void CellLayoutsHasChanged(object sender, System.EventArgs E) {
			base.Invalidate();
		}
		#endregion

		#region OnNodeManipulation

		// Remove or add a node at runtime

		public event NodeEventHandler OnNodeRemove;
		/// <summary>
		/// The event arguments are built only when a handler is attached, and they carry the node,
		/// its index and the delete kind.
		/// </summary>
		internal void NodeRemove(GridNodes aCollection, int index, GridNode aNode) {
			if (OnNodeRemove != null) {
				NodeEventArgs nodeArgs = new NodeEventArgs();
				nodeArgs.GridNode = aNode;
				nodeArgs.Index = index;
				nodeArgs.EventKind = CollectionEventKind.delete;
				OnNodeRemove(this, nodeArgs);
			}
		}

		public event NodeEventHandler OnNodeInserted;
		/// <summary>
		/// Same as NodeRemove, but marks the change as an insert.
		/// </summary>
		internal void NodeInserted(GridNodes aCollection, int index, GridNode aNode) {
			if (OnNodeInserted != null) {
				NodeEventArgs nodeArgs = new NodeEventArgs();
				nodeArgs.GridNode = aNode;
				nodeArgs.Index = index;
				nodeArgs.EventKind = CollectionEventKind.insert;
				OnNodeInserted(this, nodeArgs);
			}
		}
		#endregion

		#region CustomCellEventDefinitions

		// These events handle custom cells
		// There are 5 different events, when each event is called depends
		// upon how the custom cell is edited.

		public event CustomCellEventHandler OnCustomCellHeight;
		public event CustomCellEventHandler OnCustomCellDraw;
		public event CustomCellEventHandler OnCustomCellEditStartByMouse;
		public event CustomCellEventHandler OnCustomCellEditStartByKey;
		public event CustomCellEventHandler OnCustomCellEndEdit;

		/// <summary>
		/// Without a handler a custom cell gets height 0; with one, the height is whatever the
		/// handler leaves in ReturnHeight.
		/// </summary>
		internal int _CustomCellHeight(CustomCell cs, Graphics g) {
			if (OnCustomCellHeight != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				cs_args.G = g;
				OnCustomCellHeight(this, cs_args);
				return cs_args.ReturnHeight;
			}
			else
				return 0;
		}

		internal void _CustomCellDraw(CustomCell cs, Graphics g, Rectangle r) {
			if (OnCustomCellDraw != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				cs_args.G = g;
				cs_args.DrawRect = r;
				OnCustomCellDraw(this, cs_args);
			}
		}

		internal void _CustomCellEditStartByMouse(CustomCell cs,MouseEventArgs me) {
			if (OnCustomCellEditStartByMouse != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				cs_args.MouseEventThatStartedEdit = me;
				OnCustomCellEditStartByMouse(this, cs_args);
			}
		}

		internal void _CustomCellEditStartByKey(CustomCell cs,char c) {
			if (OnCustomCellEditStartByKey != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				cs_args.CharThatStartedEdit = c;
				OnCustomCellEditStartByKey(this, cs_args);
			}
		}

		internal void _CustomCellEndEdit(CustomCell cs) {
			if (OnCustomCellEndEdit != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				OnCustomCellEndEdit(this, cs_args);
			}
		}

		#endregion

		#region Consttruction and Constructor
		System.ComponentModel.License license = null;

		public Grid(System.ComponentModel.IContainer container) : base(container) {
		}

		public Grid() {
		}

		/// <summary>
		/// The order matters: the scrollbars exist before the structure and layouts are created,
		/// and all input handlers are attached only after gridStructure is set. UserMouse makes the
		/// control process mouse input itself, and Eval is set when the license check fails.
		/// </summary>
		protected override void SetUp() {
			base.SetUp();

			SetStyle(System.Windows.Forms.ControlStyles.UserMouse, true);
			this.Eval = !System.ComponentModel.LicenseManager.IsValid(typeof(
				Grid), this, out license);
			columnScroll = new HScrollBar();
			columnScroll.Name = "ColumnScroll";

			columnScroll.Height = 18;

			columnScroll.ValueChanged += new EventHandler(OnColumnScrollValueChanged);
			columnScroll.Scroll += new ScrollEventHandler(OnColumnScroll);
			base.Controls.Add(this.columnScroll);

			nodeScroll = new VScrollBar();
			nodeScroll.Name = "NodeScroll";

			nodeScroll.Width = 18;

			nodeScroll.Scroll += new ScrollEventHandler(OnNodeScroll);
			base.Controls.Add(this.nodeScroll);

			gridBrush = new SolidBrush(BackColor);

			gridStructure = new GridStructure(this);
			cellLayouts = new CellLayouts(this);

			nodeScroll.MouseEnter += new EventHandler(OnMouseEnterScrollBar);
			columnScroll.MouseEnter += new EventHandler(OnMouseEnterScrollBar);

			Resize += new EventHandler(OnResize);

			MouseMove += new MouseEventHandler(OnMouseMove);
			MouseWheel += new MouseEventHandler(OnMouseWheel);

			MouseUp += new MouseEventHandler(OnMouseUp);
			MouseDown += new MouseEventHandler(OnMouseDown);

			GotFocus += new EventHandler(OnGotFocus);
			LostFocus += new EventHandler(OnLostFocus);

			KeyPress += new KeyPressEventHandler(OnKeyPressed);
			KeyDown += new KeyEventHandler(OnKeyDown);
		}
		#endregion
	}
}
