using System;
using System.Windows;
using System.Windows.Forms;

namespace MelriLia.GTP
{
  /// <summary>
  /// Event funktion for call back when Conflict Area update
  /// </summary>
  public class ConflictArea_UpdateArgs : System.EventArgs
  {
    /// <summary>
    /// The ConflictArea, that is going to update
    /// </summary>
    public ConflictArea ConflictArea;

    /// <summary>
    /// what kind of update is going to occur
    /// </summary>
    public ConflictAreaUpdateKind ConflictAreaUpdateKind;
  }
}
