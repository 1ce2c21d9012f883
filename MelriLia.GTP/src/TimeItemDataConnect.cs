using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace MelriLia.GTP
{
  /// <summary>
  /// Carries a value moving between a TimeItem and a field of the data source; handlers may replace
  /// Value.
  /// </summary>
  public class TimeItemAndDSArgs : EventArgs
  {
    public TimeItem TimeItem;
    public PropertyDescriptor PropertyDescriptorInDS;
    public object Value;
  }//TimeItemAndDSArgs

  /// <summary>
  /// Keeps one Layer's TimeItems in step with the rows of a bound list: row i of the list always
  /// maps to TimeItem i of the layer.
  /// </summary>
  public class TimeItemDataConnect
  {
    public event TimeItemToDSEventHandler OnBeforeTimeItemToDS;       //Gives the developer a chance to "update" the value before it is passed to the DS.
    public event TimeItemToDSEventHandler OnBeforeDSToTimeItem;       //Gives the developer a chance to "update" the value before it is passed to the TimeItem.
    private IListSource dataSource;                 //Keep in sync with DataMember.
    private string dataMember;                      //Keep in sync with DataSource. 
    private Layer layer;                            //The layer you want the DS to cantrol.
    private CurrencyManager currencyManager;        //The CurrencyManager that control the flow of data.
    /// <summary>
    /// Set while values are copied from the data source into a TimeItem, so that the resulting
    /// UpdateValue call does not write them straight back.
    /// </summary>
    private bool updatingTimeItemState = false;     //Used to handle the change events from the datasource.
    /// <summary>
    /// Guards against re-entry when changes made while handling ListChanged raise ListChanged
    /// again.
    /// </summary>
    private bool inListChangedHandler = false;      //Used to handle the change events from the datasource.

    internal TimeItemDataConnect(Layer aLayer)
    {
      layer = aLayer;
    }//TimeItemDataConnect

    /// <summary>
    /// This is the top object that lead down to the IBindingList. The top object MUST be an IListSource.
    /// </summary>
    public IListSource DataSource
    {
      get { return dataSource; }
      set { UpdateDataSource(value, DataMember, layer); }
    }//DataSource

    /// <summary>
    /// This define what Properity in the next level of the data branch.
    /// </summary>
    public string DataMember
    {
      get { return dataMember; }
      set { UpdateDataSource(DataSource, value, layer); }
    }//DataMember

    public Layer Layer
    {
      get { return layer; }
      set { UpdateDataSource(DataSource, DataMember, value); }
    }//Layer

    /// <summary>
    /// When a datasource is updated this procedure is called.
    /// </summary>
    /// <param name="aDataSource"></param>
    /// <param name="aDataMember"></param>
    /// <param name="aLayer"></param>
    internal void UpdateDataSource(IListSource aDataSource, string aDataMember, Layer aLayer)
    {
      // Any change detaches the old CurrencyManager first, so its handlers never keep firing after
      // the binding has moved.
      if (aDataSource != dataSource || aDataMember != dataMember || aLayer != layer) UnWire();
      layer = aLayer;
      dataSource = aDataSource;
      dataMember = aDataMember;
      // Without both a layer and a source nothing is wired, and the layer keeps its present items.
      if (layer != null && dataSource != null) Wire();
    }//UpdateDataSource

    /// <summary>
    /// This one is if you nedd to talk to the currencymanager in the DS to manipulate the data.
    /// </summary>
    public CurrencyManager CurrencyManager
    {
      get { return currencyManager; }
    }//CurrencyManager

    /// <summary>
    /// This function is used when removing a Data Connection.
    /// </summary>
    internal void UnWire()
    {
      if (currencyManager != null)
      {
        // Pending edits are committed before the handlers go, so they are not lost with the old
        // binding.
        currencyManager.EndCurrentEdit();
        currencyManager.CurrentChanged -= CurrentChangedHandler;
        currencyManager.PositionChanged -= PositionChangedHandler;
        currencyManager.ItemChanged -= ItemChangedHandler;
        if (currencyManager.List is IBindingList) ((IBindingList)currencyManager.List).ListChanged -= ListChangedHandler;
        currencyManager = null;
      }
    }//UnWire

    /// <summary>
    /// Return the Gantt component.
    /// </summary>
    internal Gantt Gantt
    {
      get { return layer.Layers.GanttRow.Gantt; }
    }//Gantt

    /// <summary>
    /// Called after a data connection has been made.
    /// </summary>
    internal void Wire()
    {
      BindingContext bindingContext = Gantt.BindingContext; //Read first: making the form's context raises BindingContextChanged.
      // Removing before adding keeps the handler attached only once when Wire runs repeatedly.
      Gantt.BindingContextChanged -= GanttBindingContextChanged; //To be sure that we remove the event if it is installed twice...
      Gantt.BindingContextChanged += GanttBindingContextChanged;
      // With no BindingContext yet, the connection waits for BindingContextChanged to call Wire
      // again.
      if (bindingContext != null)
      {
        UnWire(); //A Wire run while the context was made, or an earlier one, may have wired already.
        if (dataMember != null) currencyManager = (CurrencyManager)Gantt.BindingContext[dataSource, dataMember];
        else
          currencyManager = (CurrencyManager)Gantt.BindingContext[dataSource];
        currencyManager.CurrentChanged += CurrentChangedHandler;
        currencyManager.PositionChanged += PositionChangedHandler;
        currencyManager.ItemChanged += ItemChangedHandler;
        if (currencyManager.List is IBindingList) ((IBindingList)currencyManager.List).ListChanged += ListChangedHandler;
        // Rebuilds the whole layer from the list so the indexes line up from the start.
        Reset();
      }//if
    }//Wire

    /// <summary>
    /// This event is fired after the Gantt Control is binded to a new bindingcontext. And the old bindingcontext is diposed.
    /// </summary>
    private void GanttBindingContextChanged(object sender, EventArgs e)
    {
      // A new BindingContext hands out a different CurrencyManager, so handlers move over to it.
      UnWire();
      // The handler stays attached after the source or layer is set to null, which wires nothing.
      if (layer != null && dataSource != null) Wire();
    }//GanttBindingContextChanged

    /// <summary>
    /// The current item in the datasource has changed.
    /// </summary>
    private void CurrentChangedHandler(object sender, EventArgs e)
    {
      //do nothing...
    }//CurrentChangedHandler     

    /// <summary>
    /// The position in the datasource has change.
    /// </summary>
    private void PositionChangedHandler(object sender, EventArgs e)
    {
      //do nothing...
    }//PositionChangedHandler

    /// <summary>
    /// Fired if someone change a value thru special WinForm controls.
    /// </summary>
    private void ItemChangedHandler(object sender, ItemChangedEventArgs e)
    {
      //do nothing...
    }//ItemChangedHandler

    /// <summary>
    /// Responsible for reading value from DS to Gantt.
    /// </summary>
    private DateTime GetDSValue(PropertyDescriptor pd, object listitem, TimeItem ti)
    {
      var val = pd.GetValue(listitem);
      if (OnBeforeDSToTimeItem != null)
      {
        var args = new TimeItemAndDSArgs();
        args.TimeItem = ti;
        args.PropertyDescriptorInDS = pd;
        args.Value = val;
        OnBeforeDSToTimeItem(this, args);
        val = args.Value;
      }//if
      // The value, after any handler has changed it, must be a DateTime or the cast throws.
      return (DateTime)val;
    }//GetDSValue

    /// <summary>
    /// Update the visual content of an timeitem. By geting its start and stop value.
    /// </summary>
    private void UpdateTimeItemContent(int index)
    {
      updatingTimeItemState = true; //Handling events...
      try
      {
        TimeItem ti = layer[index];
        object listitem = currencyManager.List[index];
        PropertyDescriptor pd;
        // A missing field name gives a null descriptor, and that time is left as it is.
        pd = currencyManager.GetItemProperties()[layer.NameInDS_Start];
        if (pd != null) ti.Start = GetDSValue(pd, listitem, ti);
        pd = currencyManager.GetItemProperties()[layer.NameInDS_Stop];
        if (pd != null) ti.Stop = GetDSValue(pd, listitem, ti);
        Gantt.Invalidate();
      }
      finally
      {
        updatingTimeItemState = false;
      } //try
    } //UpdateTimeItemContent

    /// <summary>
    /// Writes a value from a TimeItem to the record in the DS.
    /// </summary>
    private void SetDsValue(PropertyDescriptor pd, int y, TimeItem ti, DateTime val)
    {
      // Rows that do not implement IEditableObject are silently not written.
      var ieo = currencyManager.List[y] as IEditableObject;
      if (ieo != null)
      {
        object val2 = val;
        if (OnBeforeTimeItemToDS != null)
        {
          var args = new TimeItemAndDSArgs();
          args.TimeItem = ti;
          args.PropertyDescriptorInDS = pd;
          args.Value = val2;
          OnBeforeTimeItemToDS(this, args);
          val2 = args.Value;
        }//if
        // EndEdit runs in finally so the row never stays in edit mode when SetValue throws.
        ieo.BeginEdit();
        try
        {
          pd.SetValue(currencyManager.List[y], val2);
        }
        finally
        {
          ieo.EndEdit();
        }//try
      } //if
    } //SetDsvalue

    /// <summary>
    /// A Timeitem has a new start and/or stop time, update the records in the DS.
    /// </summary>
    internal void UpdateValue(TimeItem aTimeItem, DateTime aStart, DateTime aStop)
    {
      // Skips the write back while the item is being filled from the data source.
      if (updatingTimeItemState) return;
      if (currencyManager != null)
      {
        int y = layer.IndexOf(aTimeItem);
        // Moving the position makes the edited row the current one for bound controls.
        currencyManager.Position = y;

        //Start
        if (!string.IsNullOrEmpty(layer.NameInDS_Start))
        {
          PropertyDescriptor pd = currencyManager.GetItemProperties()[layer.NameInDS_Start];
          if (pd != null) SetDsValue(pd, y, aTimeItem, aStart);
        }//if

        //Stop
        if (!string.IsNullOrEmpty(layer.NameInDS_Stop))
        {
          PropertyDescriptor pd = currencyManager.GetItemProperties()[layer.NameInDS_Stop];
          if (pd != null) SetDsValue(pd, y, aTimeItem, aStop);
        }//if
      } //if
    }//UpdateValue

    /// <summary>
    /// Read all datasource records and add as TimeItems after clearning the TimeItems.
    /// </summary>
    private void Reset()
    {
      // All items are dropped and recreated, so anything else held on an old TimeItem is lost.
      layer.Clear();
      int count = currencyManager.List.Count;
      for (int y = 0; y < count; y++)
      {
        layer.AddNewTimeItem();
        UpdateTimeItemContent(y);
      }//for
      Gantt.Invalidate();
    }//Reset

    /// <summary>
    /// This is the main responsible for the Gantt contents.
    /// </summary>
    private void ListChangedHandler(object sender, ListChangedEventArgs e)
    {
      if (inListChangedHandler) return;
      inListChangedHandler = true;
      try
      {
        switch (e.ListChangedType)
        {
          case ListChangedType.ItemAdded:
            // A row added at the end is appended; otherwise a new item is inserted at the same
            // index so later rows keep their mapping.
            if (e.NewIndex > layer.Count - 1)
            {
              layer.AddNewTimeItem();
              UpdateTimeItemContent(e.NewIndex);
            }
            else
            {
              var newTI = new TimeItem();
              newTI.layer = layer;
              layer.Insert(e.NewIndex, newTI);
              UpdateTimeItemContent(e.NewIndex);
            }//if
            break;
          case ListChangedType.ItemChanged:
            UpdateTimeItemContent(e.NewIndex);
            break;
          case ListChangedType.ItemDeleted:
            // The index is checked because the layer may already be shorter than the list claims.
            if (e.NewIndex < layer.Count)
              layer.RemoveAt(e.NewIndex);
            break;
          case ListChangedType.ItemMoved:
            layer.Move(e.OldIndex, e.NewIndex);
            break;
          // A change in the row's fields can change which properties exist, so everything is read
          // again.
          case ListChangedType.PropertyDescriptorAdded:
            Reset();
            break;
          case ListChangedType.PropertyDescriptorChanged:
            Reset();
            break;
          case ListChangedType.PropertyDescriptorDeleted:
            Reset();
            break;
          case ListChangedType.Reset:
            Reset();
            break;
        }//case
      } //try
      finally
      {
        inListChangedHandler = false;
      } //try
    } //ListChangedHandler
  }//TimeItemDataConnect

}//MelriLia.GTP
