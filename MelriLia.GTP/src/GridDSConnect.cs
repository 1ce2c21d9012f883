using System;

using System.ComponentModel;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Data;


namespace MelriLia.GTP
{



	#region NodeDataConnect GridStructure to NodeDataConnect
	/// <summary>This class is all that is needed to do the datasource to grid-cell mapping functionality
	/// It's part of the Grid object, that is GridControl.Grid.nodeDataConnect
	/// </summary>
	public class NodeDataConnect
	{
		/// Fields
		private System.Windows.Forms.CurrencyManager currencyManager;
		/// <summary>
		/// This is a counter, not a flag, so nested guarded sections unwind correctly; any value
		/// above zero blocks writes back to the source.
		/// </summary>
		private int updatingRowState = 0;
		private bool inListChangedHandler = false;

		private CellToDSEventHandler beforeCellToDS;
		private CellToDSEventHandler beforeDSToCell;

		System.ComponentModel.IListSource dataSource;
		String dataMember;

		GridStructure gridStructure;
		GridNodes gridNodes;


		#region De's n C'tors
		/// <summary>De- and Constructors
		/// </summary>
		public NodeDataConnect(GridStructure aGridStructure, GridNodes aGridNodes) 
		{ 
			this.gridStructure = aGridStructure;
			this.gridNodes = aGridNodes;
		}
		#endregion

		#region Events and Handlers

		/// <summary>Handle this if you want to provide your own DataConversion.  The Cell is present in the object given. 
		/// </summary>
		/// <remarks>This is a conversion of type Cell to DataSource
		/// </remarks>
		public event CellToDSEventHandler OnBeforeCellToDS
		{ 
			add {this.beforeCellToDS = (CellToDSEventHandler)System.Delegate.Combine(this.beforeCellToDS, value);}
			remove {this.beforeCellToDS = (CellToDSEventHandler)System.Delegate.Remove(this.beforeCellToDS, value);}
		}
        /// <summary>Handle this if you want to provide your own DataConversion.  The Cell is present in the object given.
        /// </summary>
        /// <remarks>This is a conversion of type DataSource to Cell.
        /// </remarks>
		public event CellToDSEventHandler OnBeforeDSToCell
		{ 
			add {this.beforeDSToCell = (CellToDSEventHandler)System.Delegate.Combine(this.beforeDSToCell, value);}
			remove {this.beforeDSToCell = (CellToDSEventHandler)System.Delegate.Remove(this.beforeDSToCell, value);}
		}
		#endregion
		#region Property Accessors for DataSource, DataMember, GridNodes and CurrencyManager
		/// <summary>The database source that the grid should attach to.
		/// </summary>
		public System.ComponentModel.IListSource DataSource
		{
			get { return this.dataSource; }
			set { UpdateDataSource(value, DataMember, gridNodes); }
		}
		/// <summary>Actually named this because Database tables are often "members" of a set, so I'm refering to the single Table or Set used.
		/// </summary>
		public string DataMember
		{
			get { return this.dataMember; }
			set { UpdateDataSource(DataSource, value, gridNodes); }
		}

		/// <summary>The nodes that are used in a GridStructure.
		/// </summary>
		public GridNodes GridNodes
		{
			get { return this.gridNodes; }
			set { UpdateDataSource(DataSource, DataMember, value); }
		}

		internal void UpdateDataSource(System.ComponentModel.IListSource aDataSource, string aDataMember, GridNodes aGridNodes)
		{
			// UnWire runs only when something changed, but Wire runs whenever both the nodes and
			// the source are non-null.
			if ((aDataSource != this.dataSource) || (aDataMember != this.dataMember) || (aGridNodes != this.gridNodes))
				UnWire();
			this.gridNodes = aGridNodes;
			this.dataSource = aDataSource;
			this.dataMember = aDataMember;
			if ((this.gridNodes != null) && (this.dataSource != null))
				Wire();
		}


		/// <summary>The underlying CurrencyManager to access Position and do any other tasks. 
		/// </summary>
		public System.Windows.Forms.CurrencyManager CurrencyManager
		{
			get { return this.currencyManager; }
		}
		#endregion

		#region Wire Functions UnWire and Wire
		internal void UnWire()
		{
			if (this.currencyManager != null)
			{
                // Pending edits are committed before the handlers are detached.
                this.currencyManager.EndCurrentEdit();
				this.currencyManager.CurrentChanged -= new System.EventHandler(this.CurrentChangedHandler);
				this.currencyManager.PositionChanged -= new System.EventHandler(this.PositionChangedHandler);
				this.currencyManager.ItemChanged -= new ItemChangedEventHandler(this.ItemChangedHandler);
				System.ComponentModel.IBindingList ibl = this.currencyManager.List as System.ComponentModel.IBindingList;
				if (ibl != null)
					ibl.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.ListChangedHandler);
				this.currencyManager = null;
			}
		}

		internal Grid Grid
		{
			get
			{ 
				return this.gridNodes.gridStructure.gridControl;
			}
		}

		internal void Wire()
		{
			// Reading BindingContext can make the form's context and raise BindingContextChanged, so
			// it is read before the handler is attached, or Wire would run twice.
			System.Windows.Forms.BindingContext bindingContext = this.Grid.BindingContext;
			// Removing before adding keeps exactly one subscription however often Wire runs.
			this.Grid.BindingContextChanged -= new System.EventHandler(this.GridBindingContextChanged);
			this.Grid.BindingContextChanged += new System.EventHandler(this.GridBindingContextChanged);
			// With no binding context nothing is wired; GridBindingContextChanged runs Wire again
			// once one is set.
			if ( bindingContext != null)
			{
				// A Wire run while the context was made, or an earlier one, may have wired already.
				UnWire();
				// The cast throws if the binding context returns a manager that is not a
				// CurrencyManager.
				if (this.dataMember != null)
				{	this.currencyManager = (System.Windows.Forms.CurrencyManager)(this.Grid.BindingContext[this.dataSource, this.dataMember]); }
				else
				{	this.currencyManager = (System.Windows.Forms.CurrencyManager)(this.Grid.BindingContext[this.dataSource]);}
			
				this.currencyManager.CurrentChanged += new System.EventHandler(this.CurrentChangedHandler);
				this.currencyManager.PositionChanged += new System.EventHandler(this.PositionChangedHandler);
				this.currencyManager.ItemChanged += new ItemChangedEventHandler(this.ItemChangedHandler);
				System.ComponentModel.IBindingList ibl = this.currencyManager.List as System.ComponentModel.IBindingList;
				if (ibl != null)
					ibl.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.ListChangedHandler);
				// The order matters: nodes are cleared before EnsureColumns, which returns early
				// if any remain, and Reset needs the final columns.
				this.gridNodes.Clear();
				this.EnsureColumns();		// very important.
				this.Reset();
			}
		}
		#endregion

		private void GridBindingContextChanged(object sender, System.EventArgs e)
		{
			UnWire();
			// The handler stays attached after the source is set to null, which wires nothing.
			if (this.dataSource != null)
				Wire();
		}

		private void CurrentChangedHandler(object sender, System.EventArgs e)
		{
		}
		private void PositionChangedHandler(object sender, System.EventArgs e)
		{
		}
		private void ItemChangedHandler(object sender, ItemChangedEventArgs e)
		{
		}
		private void UpdateRowContent(int index)
		{
			// While the counter is raised, UpdateValue and ListChangedHandler ignore the cell
			// changes made here.
			updatingRowState ++;		// Preventing cyclic update that will propagate the update back to the gridcell
			try
			{

				GridNode gn = gridNodes[index];
				object row = this.currencyManager.List[index];
				foreach (System.ComponentModel.PropertyDescriptor dp in this.currencyManager.GetItemProperties())
				{
					GridColumn gc = GetColumnFromPropDesc(dp);
					if (gc != null)
					{
						object val = dp.GetValue(row);
						if (this.beforeDSToCell != null) 
						{
							CellAndDSArgs temp=new CellAndDSArgs();
							temp.Cell = gn.GetCell(gc.Index);
							temp.PropertyDescriptorInDS = dp;
							temp.Value = val;
							beforeDSToCell(this, temp);
							val = temp.Value; 
						}
						// Whatever the handler left in Value is assigned with no type check.
						gn.GetCell(gc.Index).Content.Value = val;
					}
				}
				this.Grid.Invalidate();
			}
			finally
			{
				updatingRowState --;
			}
		}

		internal System.ComponentModel.PropertyDescriptor GetPropDesc(int x, int y)
		{
			if (this.currencyManager != null)
			{
				// Setting Position here has a side effect: it moves the current row of the bound
				// source.
				this.currencyManager.Position = y;
				return this.currencyManager.GetItemProperties()[x];
			}
			else return null;
		}

		internal void UpdateValue(Cell aCell, int x, int y, object value) 
		{
			// prevent from propagating updates back to grid during UpdateRowContent
			if (this.updatingRowState > 0) return;
			// A row index outside the list is ignored without error.
			if ((this.currencyManager != null) && (this.currencyManager.Count > y) && (y >= 0))
			{
				this.currencyManager.Position = y;
				// -1 marks a grid column that is not bound to any source property.
				if (this.gridStructure.Columns[x].DataSourceColumnIndex != -1)
				{
					System.ComponentModel.PropertyDescriptor prop = this.currencyManager.GetItemProperties()[this.gridStructure.Columns[x].DataSourceColumnIndex];
					// only do this if the object is editable - otherwise it'll fail!
                    if (this.currencyManager.List[y] is System.ComponentModel.IEditableObject)
                    {
						object val = value;
						if (this.beforeCellToDS != null) 
						{
							CellAndDSArgs temp = new CellAndDSArgs();
							temp.Cell = aCell;
							temp.PropertyDescriptorInDS = prop;
							temp.Value = val;
							beforeCellToDS(this, temp);
							val = temp.Value; 
						}
						// try to convert the value to the type of the data source property
						try 
						{
							// Only the listed types are converted. A failed conversion is
							// swallowed, the value keeps its old type, and the type check below
							// then skips the write.
							if ( (val != null ) && (val.GetType() != prop.PropertyType))
							{
								string s = prop.PropertyType.ToString();
								if (s=="System.Int16")
									val = Convert.ToInt16(val);
								else if (s=="System.Int32")
									val = Convert.ToInt32(val);
								else if (s=="System.Int64")
									val = Convert.ToInt64(val);
								else if (s=="System.Double")
									val = Convert.ToDouble(val);
								else if (s=="System.DateTime")
									val = Convert.ToDateTime(val);
								else if (s=="System.TimeSpan")
									val = Convert.ToDateTime(val).TimeOfDay;
							}
						} 
						catch {}
						// only do this if the value has the correct type
						if ((val == null ) || (val.GetType() == prop.PropertyType))
						{
							((System.ComponentModel.IEditableObject)this.currencyManager.List[y]).BeginEdit();
							try 
							{
                                prop.SetValue(this.currencyManager.List[y], val);
							}
							finally
							{
								// EndEdit raises ListChanged, so the counter is raised around it
								// to stop that change from being copied back into the cells.
								updatingRowState ++;	// prevent from propagating updates back to grid during UpdateRowContent
								try
								{
                                    ((System.ComponentModel.IEditableObject)this.currencyManager.List[y]).EndEdit();
								}
								finally
								{
									updatingRowState --;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>Returns a GridColumn if this property descriptor y corresponds to a grid column.
		/// Note if the grid has "Autocreate" properties set that any property not exhausted will be
		/// autocreated.  If you don't configure the grid and you also don't want your "invisible"
		/// properties to be created then this will force creation on any DataSouce that is >1Column.
		/// </summary>
		/// <param name="aPropDesc">The item not neccessarily existing within the grid columns.
		/// </param>
		public GridColumn GetColumnFromPropDesc(System.ComponentModel.PropertyDescriptor aPropDesc)
		{
			// IndexOf returns -1 for a property that is not in the list.
			int colInd = this.currencyManager.GetItemProperties().IndexOf(aPropDesc);
			for (int n=0; n<this.gridStructure.Columns.Count;n++)
			{
				if (this.gridStructure.Columns[n].DataSourceColumnIndex == colInd) 
					return this.gridStructure.Columns[n];
			}
			// With auto-create on, an unmatched property gets a new SingleText column appended and
			// bound by both index and name; ColumnDerivedFromDS lets EnsureColumns remove it on
			// the next attach.
			if (this.Grid.AutoCreateColumnsFromDataset) 
			{ 
				this.gridStructure.Columns.AddNew(CellType.SingleText);
				GridColumn gc = this.gridStructure.Columns[gridStructure.Columns.Count - 1];
				gc.DataSourceColumnIndex = colInd;
				gc.Title = aPropDesc.DisplayName;
				gc.DataSourceColumn = aPropDesc.Name;
				gc.ColumnDerivedFromDS = true;
				return gc;
			}
			else return null;
		}

		private void Reset()
		{
			// All column bindings are reset to -1 and then matched again by case-insensitive
			// property name, so columns keep their binding across schema changes.
			this.gridNodes.Clear();
			for (int q = 0; q < this.gridStructure.Columns.Count; q++)
				this.gridStructure.Columns[q].DataSourceColumnIndex = -1;

			foreach (System.ComponentModel.PropertyDescriptor propDesc in this.currencyManager.GetItemProperties())
			{
				int colInd = currencyManager.GetItemProperties().IndexOf(propDesc);

				for (int n=0; n < this.gridStructure.Columns.Count; n++)
				{
					if (String.Compare(this.gridStructure.Columns[n].DataSourceColumn, propDesc.Name, true) == 0)
					{
						GridColumn gc = this.gridStructure.Columns[n];
						gc.DataSourceColumnIndex = colInd;
						gc.Title = propDesc.DisplayName;
						break;
					}
				}
			}

			// Set up Columns and Nodes
			int rowCount = currencyManager.List.Count;
			// One node is created for each row, in list order, so node index equals row index.
			for (int n = 0; n < rowCount; n++)
			{
				GridNode gn = this.gridNodes.AddNode();
				UpdateRowContent(n);
			}

			// update the grid size if extra columns get added.
			gridStructure.GridChanged();
		}

		/// <summary>Do checks and insert missing columns if AutocreateColumns is true.  Does not create columns if existing columns have a purpose, you might need to
		/// ensure the grid dbset is up to date by statements like: GridCurrencyManagermyPC.Position=0; GridCurrencyManager.ListCount; GridCurrencyManager.Position=lastPosition;
		/// </summary>
		protected void EnsureColumns()
		{
			// Columns are rebuilt only while there are no nodes; Wire clears the nodes first so
			// this runs on every attach.
			if (gridNodes.Count > 0) return;

			// start by purging any old columns that were auto created. (ie in the case of a re-attachment)
			for (int i = gridStructure.Columns.Count - 1; i >= 0;i--)
			{
				GridColumn gc = this.gridStructure.Columns[i];
				if (gc.ColumnDerivedFromDS)
					this.gridStructure.Columns.Remove(this.gridStructure.Columns.IndexOf(gc));
			}
			foreach (System.ComponentModel.PropertyDescriptor propDesc in this.currencyManager.GetItemProperties())
			{
				GridColumn gc = GetColumnFromPropDesc(propDesc);
				if (gc != null)
				{
					gc.DataSourceColumnType = propDesc.PropertyType;
					// IsAssignableFrom(string) is true for string and object, so object-typed
					// properties also get a SingleText cell. Earlier branches win, so the order
					// decides the type.
					if (propDesc.PropertyType.IsAssignableFrom("".GetType()))
						gc.Type = CellType.SingleText;
					else if (propDesc.PropertyType.IsAssignableFrom(0.GetType()))
						gc.Type = CellType.SingleText; 
					else if (propDesc.PropertyType.IsAssignableFrom(0.0.GetType()))
						gc.Type = CellType.SingleText; 
					else if (propDesc.PropertyType.IsAssignableFrom(false.GetType()))
						gc.Type = CellType.BoolCheck; 
					else if (propDesc.PropertyType.IsAssignableFrom(System.TimeSpan.MinValue.GetType()))
						gc.Type = CellType.TimeSpan;
					else if (propDesc.PropertyType.IsAssignableFrom(System.DateTime.MinValue.GetType()))
						gc.Type = CellType.TimeDate;
				}
			}
		}

		private void ListChangedHandler(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// Changes caused by this class's own writes are skipped.
			if (updatingRowState > 0) return;	// do not proceed if this is a cyclic update
			if (inListChangedHandler) return;	// prevent recursive calls which may result from grow of GridColumn.Nodes
			// The flag is cleared in finally so that a throwing handler does not leave the grid
			// deaf to later changes.
			inListChangedHandler = true;
			try
			{
				switch (e.ListChangedType)
				{
					case System.ComponentModel.ListChangedType.ItemAdded:
						bool doAdd = true;
						// A DataRowView that is still new is a pending AddNew row and is not shown
						// until it is committed.
						if (this.currencyManager.List[e.NewIndex] is System.Data.DataRowView) 
							doAdd = !((System.Data.DataRowView)this.currencyManager.List[e.NewIndex]).IsNew;
						if (doAdd)
							if ( e.NewIndex > (gridNodes.Count - 1)) 
							{
								this.gridNodes.AddNode();
								UpdateRowContent(e.NewIndex); 
							}
							else 
							{
								GridNode gn2 = new GridNode();
								gridNodes.Insert(e.NewIndex, gn2);
								UpdateRowContent(e.NewIndex); 
							}
						break;
					case System.ComponentModel.ListChangedType.ItemChanged:
						UpdateRowContent(e.NewIndex);
						break;
					case System.ComponentModel.ListChangedType.ItemDeleted:
						// A delete whose index has no node is ignored.
						if (e.NewIndex < gridNodes.Count)
							gridNodes.Remove(e.NewIndex);
						break;
					case System.ComponentModel.ListChangedType.ItemMoved:
						gridNodes.Move(e.OldIndex, e.NewIndex);
						break;
					// Any schema change rebuilds the columns and then every row.
					case System.ComponentModel.ListChangedType.PropertyDescriptorAdded:
						EnsureColumns();
						Reset();
						break;
					case System.ComponentModel.ListChangedType.PropertyDescriptorDeleted:
						EnsureColumns();
						Reset();
						break;
					case System.ComponentModel.ListChangedType.PropertyDescriptorChanged:
						EnsureColumns();
						Reset();
						break;
					case System.ComponentModel.ListChangedType.Reset:
						Reset();
						break;
					default:
						break;
				}
			}
			finally
			{
				inListChangedHandler = false;
			}
		}
	}
	#endregion
}
