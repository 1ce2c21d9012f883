/*
 * A designer type editor for DateScaler values: it reports a modal edit style, and when editing is
 * invoked it calls NaggerLogic.ActuallyNag and then returns the value.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace MelriLia.GTP
{
  /// <summary>
  /// UITypeEditor-Designer for DateScaler
  /// </summary>
  public class DateScalerDesigner : UITypeEditor 
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      NaggerLogic.ActuallyNag();
      // The incoming value is returned unchanged, so nothing is edited.
      return value;
    }   
  }
}
