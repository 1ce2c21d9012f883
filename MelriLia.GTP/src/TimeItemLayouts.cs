using System;
using System.Collections;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  public class TimeItemLayouts : CollectionBase
  {

    public TimeItemLayouts()
    {
    } //TimeItemLayouts

    /// <summary>
    /// Just a reference to posible parent Gantt control
    /// </summary>
    internal Gantt ganttControl;
    /// <summary>
    /// This is fired if something in a layout has changed.
    /// </summary>
    public event EventHandler OnChanged;
    protected override void OnInsertComplete(int index, Object value)
    {
      (value as TimeItemLayout).TimeItemLayouts = this;
      base.OnInsertComplete(index, value);
    } //OnInsertComplete
    public void Changed()
    {
      EventArgs args = new EventArgs();
      if (OnChanged != null) OnChanged(this, args);
    }//Changed

    /// <summary>
    /// 
    /// </summary>
    /// <param name="aGanttControl"></param>
    public TimeItemLayouts(Gantt aGanttControl)
    {
      ganttControl = aGanttControl;
      // The Gantt repaints whenever any layout in this collection changes.
      OnChanged += aGanttControl.TimeItemLayoutsHasChanged;
    } //TimeItemLayouts

    public TimeItemLayout this[int Index]
    {
      get { return (TimeItemLayout)List[Index]; }
    } //this[]
    /// <summary>
    /// Never returns null: an unknown name adds a new default layout under that name. When names
    /// repeat, the first match wins.
    /// </summary>
    public TimeItemLayout GetFromName(string aName)
    {
      for (int i = 0; i < Count; i++) if (this[i].Name == aName) return this[i];
      var til = new TimeItemLayout();
      til.Name = aName;
      Add(til);
      return til;
    }//GetFromName
    public void Add(TimeItemLayout aTimeItemLayout)
    {
      List.Add(aTimeItemLayout);
    } //Add
    public int IndexOf(Object value)
    {
      return List.IndexOf(value);
    } //IndexOf
    public void Remove(int index)
    {
      // A bad index shows a message box instead of throwing, and nothing is removed.
      if (index > Count - 1 || index < 0)
         MessageBox.Show("Index not valid!");
      else
         List.RemoveAt(index);
    }//Remove

  }//TimeItemLayouts
}//MelriLia.GTP
