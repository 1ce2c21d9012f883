using System.Drawing;
using System.ComponentModel;

namespace MelriLia.GTP
{
  /// <summary>
  /// Groups grid settings for the property grid; values live on gantt.Grid or its GridStructure,
  /// never here.
  /// </summary>
  [ TypeConverter(typeof(ExpandableObjectConverter)) ]
	public class GridProperties
	{
		Gantt gantt;
		
		public GridProperties(Gantt aGantt)
		{
			gantt = aGantt;
		}
		
		public bool AutoCreateColumnsFromDataset
		{
			get
			{
				return gantt.Grid.AutoCreateColumnsFromDataset;
			}
			set
			{
				gantt.Grid.AutoCreateColumnsFromDataset = value;
			}
		}

		/// <summary>
		/// Set together with RootNodes_DataMember to pick the list that fills the root nodes.
		/// </summary>
		public System.ComponentModel.IListSource RootNodes_DataSource
		{
			get
			{
				return gantt.Grid.RootNodes_DataSource;
			}
			set
			{
				gantt.Grid.RootNodes_DataSource = value;
			}
		}
		
		public string RootNodes_DataMember
		{
			get
			{
				return gantt.Grid.RootNodes_DataMember;
			}
			set
			{
				gantt.Grid.RootNodes_DataMember = value;
			}
		}

    /// <summary>
    /// Content serialization makes the designer write out the nodes themselves, since the property
    /// has no setter to assign a new collection.
    /// </summary>
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Content) ]
		public GridNodes RootNodes
		{
			get
			{
        return gantt.Grid.RootNodes;
			}
		}
		
		/// <summary>
		/// PyjamasColor, PyjamasGradientColor and DrawPyjamas go to GridStructure rather than to
		/// Grid itself.
		/// </summary>
		public System.Drawing.Color PyjamasColor
		{
			get
			{
				return gantt.Grid.GridStructure.PyjamasColor;
			}
			set
			{
				gantt.Grid.GridStructure.PyjamasColor = value;
			}
		}
		
		public System.Drawing.Color PyjamasGradientColor
		{
			get
			{
				return gantt.Grid.GridStructure.PyjamasGradientColor;
			}
			set
			{
				gantt.Grid.GridStructure.PyjamasGradientColor = value;
			}
		}
		
		public bool DrawPyjamas
		{
			get
			{
				return gantt.Grid.GridStructure.DrawPyjamas;
			}
			set
			{
				gantt.Grid.GridStructure.DrawPyjamas = value;
			}
		}
		
		public bool HasHeader
		{
			get
			{
				return gantt.Grid.HasHeader;
			}
			set
			{
				gantt.Grid.HasHeader = value;
			}
		}
		
		 /// <summary>
		/// The Columns collection.
		/// </summary>
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Content) ]
		public GridColumns Columns
		{
			get
			{
    		return gantt.Grid.Columns;
			}
		}
		
		/// <summary>
		/// The CellLayouts collection.
		/// </summary>
    [ DesignerSerializationVisibility(DesignerSerializationVisibility.Content) ]
		public CellLayouts CellLayouts
		{
			get
			{
    		return gantt.Grid.CellLayouts;
			}
		}
	}
}
