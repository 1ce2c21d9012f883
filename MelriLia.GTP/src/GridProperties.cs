using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace MelriLia.GTP
{
  /// <summary>
  /// specially designed class for settings in UI-Designer of properties
  /// of a Grid Object (GridComponent)
  /// </summary>
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class GridProperties
  {
    /// <summary>
    /// The Gantt whose Grid, or the Grid's GridStructure, receives every property. This class keeps
    /// no values of its own.
    /// </summary>
    private Gantt gantt;

    /// <summary>
    /// for creating instances of this class
    /// </summary>
    /// <param name="aGantt"></param>
    public GridProperties(Gantt aGantt)
    {
      // aGantt must have a Grid with a GridStructure before any property here is used.
      gantt = aGantt;
    }

    /// <summary>
    /// the context menu of the grid
    /// </summary>
    public ContextMenuStrip ContextMenuStrip
    {
      // Most properties forward to gantt.Grid. The pyjamas properties forward to
      // gantt.Grid.GridStructure instead. Validation and redraw on assignment are left to those
      // objects.
      get
      {
        return gantt.Grid.ContextMenuStrip;
      }
      set
      {
        gantt.Grid.ContextMenuStrip = value;
      }
    }

    /// <summary>
    /// when Grid.RootNodes_DataSource is assigned
    /// this boolean controls, if columns could be created automatically 
    /// from the datasource
    /// </summary>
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
    /// the datasource for the RootNodes collection.
    /// thje Grid draws one root node for each entry in the datasource
    /// the datasource may be a datatable, dataview, collection (IEnumerable) of objects
    /// </summary>
    [AttributeProvider(typeof(System.ComponentModel.IListSource))]
    public Object RootNodes_DataSource
    {
      // AttributeProvider borrows the IListSource attributes, so the designer offers its data
      // source picker for this object-typed property.
      get
      {
        return gantt.Grid.RootNodes_DataSource;
      }
      set
      {
        gantt.Grid.RootNodes_DataSource = value as IListSource;
      }
    }

    /// <summary>
    /// the datasource for the RootNodes collection.
    /// thje Grid draws one root node for each entry in the datasource
    /// Assign a ilist object to this property. the grid support a wide range on data sources
    /// but it is an ilist type
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public System.Collections.IList RootNodes_DataSourceList
    {
      // Hidden from the property grid and never written by designer serialization. It can only be
      // set in code, at run time.
      get
      {
        return gantt.Grid.RootNodes_DataSourceList;
      }
      set
      {
        gantt.Grid.RootNodes_DataSourceList = value;
      }
    }

    /// <summary>
    /// gui support for BackColor property
    /// </summary>
    public System.Drawing.Color BackColor
    {
      get
      {
        return gantt.Grid.BackColor;
      }
      set
      {
        gantt.Grid.BackColor = value;
      }
    }

    /// <summary>
    /// gui support for BottomColor property
    /// </summary>
    public System.Drawing.Color BottomColor
    {
      get
      {
        return gantt.Grid.BottomColor;
      }
      set
      {
        gantt.Grid.BottomColor = value;
      }
    }

    /// <summary>
    /// used with RootNodes_DataSource
    /// the DataMember, property may contain the name of a table, that
    /// is contained in a "DataSet"
    /// </summary>
    public string RootNodes_DataMember
    {
      get
      {
        return gantt.Grid.RootNodes_DataMember;
      }
      // Only meaningful together with RootNodes_DataSource, for example to pick one table out of a
      // DataSet.
      set
      {
        gantt.Grid.RootNodes_DataMember = value;
      }
    }

    /// <summary>
    /// root nodes of the grid
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public GridNodes RootNodes
    {
      // Read-only, with Content serialization. The designer therefore writes code that fills the
      // existing collection rather than assigning a new one.
      get
      {
        return gantt.Grid.RootNodes;
      }
    }


    /// <summary>
    /// border of grid control
    /// </summary>
    public BorderStyle BorderStyle
    {
      get
      {
        return gantt.Grid.BorderStyle;
      }
      set
      {
        gantt.Grid.BorderStyle = value;
      }
    }

    /// <summary>
    /// the pyjama color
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


    /// <summary>
    /// we are using a gradiated filling mode for the alternating row fillings
    /// which is called PyjamasColor (nickname), this property defines a new common end color for all 
    /// row fillings filled using PyjamasColor property.
    /// This property works only, when the DrawPyjamas property is set to true
    /// </summary>
    public System.Drawing.Color PyjamasGradientColor
    {
      get
      {
        // Only has an effect while DrawPyjamas is true.
        return gantt.Grid.GridStructure.PyjamasGradientColor;
      }
      set
      {
        gantt.Grid.GridStructure.PyjamasGradientColor = value;
      }
    }

    /// <summary>
    /// draw or dont draw pyjamas in main tree view
    /// </summary>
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

    /// <summary>
    /// true, if grid is to draw a header in tree area
    /// in header you may see the names of columns and the content of HeaderCell
    /// (wich belongs to each column - default AlternativeText)
    /// </summary>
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
    /// reference to the ImageList object wich is linked as image
    /// with grid control
    /// </summary>
    public ImageList ImageList
    {
      get
      {
        return gantt.Grid.ImageList;
      }
      set
      {
        gantt.Grid.ImageList = value;
      }
    }

    /// <summary>
    /// access to the grid columns collection
    /// columns are being drawn from left bottom in order of index
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public GridColumns Columns
    {
      // Read-only for the same reason as RootNodes. The designer serializes the columns into the
      // existing collection.
      get
      {
        return gantt.Grid.Columns;
      }
    }

    /// <summary>
    /// access to the grid cell layouts collection
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CellLayouts CellLayouts
    {
      // Read-only, with its contents serialized by the designer in the same way as Columns.
      get
      {
        return gantt.Grid.CellLayouts;
      }
    }
  }
}
