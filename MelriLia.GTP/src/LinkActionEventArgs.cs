using System;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for link action
  /// </summary>
  public class LinkActionEventArgs : System.EventArgs
  {

    /// <summary>
    /// The link that the link action concerns.
    /// </summary>
    public TimeItemLink  TimeItemLink;

  }
}
