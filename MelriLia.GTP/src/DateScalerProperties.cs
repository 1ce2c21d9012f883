using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel;

namespace MelriLia.GTP
{
  /// <summary>
  /// specially designed class for settings in UI-Designer of properties
  /// of a DateScaler Object
  /// </summary>
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class DateScalerProperties
  {
    /// <summary>
    /// The Gantt whose DateScaler receives every property. This class keeps no values of its own.
    /// </summary>
    private Gantt gantt;

    /// <summary>
    /// for creating instances of this class
    /// </summary>
    /// <param name="aGantt"></param>
    public DateScalerProperties(Gantt aGantt)
    {
      // aGantt must have a DateScaler before any property here is read or written.
      gantt = aGantt;
    }

    /// <summary>
    /// gui support for SpanTextColor property
    /// </summary>
    public System.Drawing.Color SpanTextColor
    {
      // Every property in this class reads from and writes straight to gantt.DateScaler. Any
      // checks or side effects on assignment belong to DateScaler, not to this wrapper.
      // ExpandableObjectConverter lets the property grid show these settings as one expandable
      // group.
      get
      {
        return gantt.DateScaler.SpanTextColor;
      }
      set
      {
        gantt.DateScaler.SpanTextColor = value;
      }
    }

    /// <summary>
    /// gui support for UseDayNumbersNotWeeks property
    /// </summary>
    public bool UseDayNumbersNotWeeks
    {
      get
      {
        return gantt.DateScaler.UseDayNumbersNotWeeks;
      }
      set
      {
        gantt.DateScaler.UseDayNumbersNotWeeks = value;
      }
    }

    /// <summary>
    /// gui support for ScaleMarkerColor property
    /// </summary>
    public System.Drawing.Color ScaleMarkerColor
    {
      get
      {
        return gantt.DateScaler.ScaleMarkerColor;
      }
      set
      {
        gantt.DateScaler.ScaleMarkerColor = value;
      }
    }

    /// <summary>
    /// the context menu of the date scaler
    /// </summary>
    public ContextMenuStrip ContextMenuStrip
    {
      get
      {
        return gantt.DateScaler.ContextMenuStrip;
      }
      set
      {
        gantt.DateScaler.ContextMenuStrip = value;
      }
    }

    /// <summary>
    /// gui support for ResizeType property
    /// </summary>
    public ResizingType ResizeType
    {
      get
      {
        return gantt.DateScaler.ResizeType;
      }
      set
      {
        gantt.DateScaler.ResizeType = value;
      }
    }

    /// <summary>
    /// gui support for MarkerTextColor property
    /// </summary>
    public System.Drawing.Color MarkerTextColor
    {
      get
      {
        return gantt.DateScaler.MarkerTextColor;
      }
      set
      {
        gantt.DateScaler.MarkerTextColor = value;
      }
    }

    /// <summary>
    /// gui support for ShowWeekNumbers property
    /// </summary>
    public bool ShowWeekNumbers
    {
      get
      {
        return gantt.DateScaler.ShowWeekNumbers;
      }
      set
      {
        gantt.DateScaler.ShowWeekNumbers = value;
      }
    }

    /// <summary>
    /// gui support for LowerBound property
    /// </summary>
    public DateTime LowerBound
    {
      // LowerBound, UpperBound, StartTime and StopTime are forwarded separately, each without
      // cross-checking the others. Any ordering rule among them is left to DateScaler.
      get
      {
        return gantt.DateScaler.LowerBound;
      }
      set
      {
        gantt.DateScaler.LowerBound = value;
      }
    }

    /// <summary>
    /// gui support for UpperBound property
    /// </summary>
    public DateTime UpperBound
    {
      get
      {
        return gantt.DateScaler.UpperBound;
      }
      set
      {
        gantt.DateScaler.UpperBound = value;
      }
    }

    /// <summary>
    /// gui support for StartTime property
    /// </summary>
    public DateTime StartTime
    {
      get
      {
        return gantt.DateScaler.StartTime;
      }
      set
      {
        gantt.DateScaler.StartTime = value;
      }
    }

    /// <summary>
    /// gui support for FiscalYearStartMonth property
    /// </summary>
    public int FiscalYearStartMonth
    {
      // Passed through as given, with no range check here.
      get
      {
        return gantt.DateScaler.FiscalYearStartMonth;
      }
      set
      {
        gantt.DateScaler.FiscalYearStartMonth = value;
      }
    }

    /// <summary>
    /// gui support for StopTime property
    /// </summary>
    public DateTime StopTime
    {
      get
      {
        return gantt.DateScaler.StopTime;
      }
      set
      {
        gantt.DateScaler.StopTime = value;
      }
    }

    /// <summary>
    /// gui support for StartOfWeek property
    /// </summary>
    public DayOfWeek StartOfWeek
    {
      get
      {
        return gantt.DateScaler.StartOfWeek;
      }
      set
      {
        gantt.DateScaler.StartOfWeek = value;
      }
    }

    /// <summary>
    /// gui support for FishEyeColor property
    /// </summary>
    public System.Drawing.Color FishEyeColor
    {
      get
      {
        return gantt.DateScaler.FishEyeColor;
      }
      set
      {
        gantt.DateScaler.FishEyeColor = value;
      }
    }

    /// <summary>
    /// gui support for FishEyeenabled property
    /// </summary>
    public bool FishEyeenabled
    {
      // The property name is kept as it stands, because designer-serialized code refers to it by
      // this name.
      get
      {
        return gantt.DateScaler.FishEyeenabled;
      }
      set
      {
        gantt.DateScaler.FishEyeenabled = value;
      }
    }

    /// <summary>
    /// gui support for FishEyeMagnification property
    /// </summary>
    public FishEyeMagnification FishEyeMagnification
    {
      get
      {
        return gantt.DateScaler.FishEyeMagnification;
      }
      set
      {
        gantt.DateScaler.FishEyeMagnification = value;
      }
    }
  }
}
