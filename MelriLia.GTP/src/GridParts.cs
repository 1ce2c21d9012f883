using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	/// <summary>
	/// The Grid's layout, drawing entry point, mouse handlers and editor bookkeeping.
	/// </summary>
	public partial class Grid
	{
		const int FrameWidth = 3;
		const int ScrollBarWidth = 18;
		IList rootNodesDataSourceList;
		BorderStyle borderStyle = BorderStyle.Fixed3D;
		EditPickValueWindow editPickValueWindow;

		/// <summary>
		/// Draws the frame and the grid, then raises OnGridRedrawn.
		/// </summary>
		void DrawAll(Graphics g)
		{
			UpdateAreas();
			DrawFrame(g);
			Draw(g);
			if (OnGridRedrawn != null)
				OnGridRedrawn(this, EventArgs.Empty);
		}

		/// <summary>
		/// gridLimit is the inside of the frame; gridArea starts equal to it, and Draw takes the header
		/// and the scrollbars off it.
		/// </summary>
		void UpdateAreas()
		{
			gridLimit = new Rectangle(FrameWidth, FrameWidth, Math.Max(Width - 2 * FrameWidth, 0), Math.Max(Height - 2 * FrameWidth, 0));
			gridArea = gridLimit;
		}

		private void OnResize(object sender, EventArgs e)
		{
			UpdateAreas();
			nodeScroll.Bounds = new Rectangle(Width - FrameWidth - ScrollBarWidth, FrameWidth, ScrollBarWidth, Math.Max(Height - 2 * FrameWidth, 0));
			columnScroll.Bounds = new Rectangle(FrameWidth, Height - FrameWidth - ScrollBarWidth, Math.Max(Width - 2 * FrameWidth, 0), ScrollBarWidth);
			base.Invalidate();
		}

		/// <summary>
		/// Starts a column resize at a header's right edge, a column move on a header, or else a cell
		/// click (select, tree box, edit).
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs me)
		{
			Focus();
			mouseDownPoint = new Point(me.X, me.Y);
			mouseMovePoint = mouseDownPoint;
			if (me.Button != MouseButtons.Left)
				return;
			int column = Columns.ResizePosition(me.X, me.Y);
			if (column > -1 && Columns[column].AllowResize)
			{
				columnResizing = true;
				resizeColumn = column;
				priorXPos = me.X;
				return;
			}
			column = Columns.ColumnIndexFromXY(me.X, me.Y);
			if (column > -1)
			{
				if (Columns[column].AllowMove)
				{
					columnMove = true;
					moveColumn = column;
					columnMoveRect = Columns[column].ColumnCell.CellRect;
					DrawForeground = true;
				}
				return;
			}
			gridStructure.Click(me);
		}

		private void OnMouseMove(object sender, MouseEventArgs me)
		{
			mouseMovePoint = new Point(me.X, me.Y);
			if (columnResizing)
			{
				Columns[resizeColumn].Width += me.X - priorXPos;
				priorXPos = me.X;
				base.Invalidate();
				return;
			}
			if (columnMove)
			{
				Refresh();
				return;
			}
			Cursor cursor = Columns.ResizePosition(me.X, me.Y) > -1 ? Cursors.VSplit : Cursors.Default;
			if (Cursor != cursor)
				Cursor = cursor;
		}

		/// <summary>
		/// A plain list as the root nodes' data source.
		/// </summary>
		public IList RootNodes_DataSourceList
		{
			get { return rootNodesDataSourceList; }
			set
			{
				rootNodesDataSourceList = value;
				RootNodes_DataSource = value == null ? null : new ListWrapper(value);
			}
		}

		/// <summary>
		/// The grid's border; the frame is drawn sunken.
		/// </summary>
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set { borderStyle = value; base.Invalidate(); }
		}

		/// <summary>
		/// Records the open editor and the cell it edits.
		/// </summary>
		internal void SetCurrentEditor(object editor, Cell owner)
		{
			CurrentEditor = editor;
			if (editor is TextBox && pickValueWindowWanted)
				((TextBox)editor).TextChanged += new EventHandler(EditorTextChanged);
			else if (editor == null && editPickValueWindow != null)
				editPickValueWindow.Hide();
		}

		/// <summary>
		/// Set by the BeforeEdit event (ShowEditPickValueWindow): the next editor offers the column's
		/// values that start with its text in the EditPickValueWindow.
		/// </summary>
		internal bool pickValueWindowWanted;

		void EditorTextChanged(object sender, EventArgs e)
		{
			if (CurrentEditor != sender)
				return;
			EditPickValueWindow.AutoPopulate(this);
			EditPickValueWindow.Visible = EditPickValueWindow.ContainsValues;
		}

		internal EditPickValueWindow EditPickValueWindow
		{
			get
			{
				if (editPickValueWindow == null)
					editPickValueWindow = new EditPickValueWindow();
				return editPickValueWindow;
			}
		}

		internal bool EditPickValueWindowVisible()
		{
			return editPickValueWindow != null && editPickValueWindow.Visible;
		}

		internal void _CustomCellEditStartByMouse(CustomCell cs, MouseEventArgs me, out bool startedEdit)
		{
			startedEdit = false;
			if (OnCustomCellEditStartByMouse != null) {
				CustomCellEventArgs cs_args = new CustomCellEventArgs();
				cs_args.Cell = cs.Cell;
				cs_args.MouseEventThatStartedEdit = me;
				OnCustomCellEditStartByMouse(this, cs_args);
				startedEdit = cs_args.StartedEdit;
			}
		}
	}
}
