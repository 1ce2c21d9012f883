using System;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event Arguments 
  /// </summary>
  public class ErrorEventArgs: System.EventArgs
  {
    /// <summary>
    /// Execption, that had occurred
    /// </summary>
    public Exception Exception;

    /// <summary>
    /// set to true, if the event was handled
    /// </summary>
    public bool Handled = false;
  }
}
