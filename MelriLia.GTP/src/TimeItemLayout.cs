using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace MelriLia.GTP
{
   /// <summary>
   /// A named bar style; changes to the drawing properties are reported through the owning
   /// TimeItemLayouts.
   /// </summary>
   [Serializable]
   [TypeConverter(typeof(TimeItemLayout.Converter))]
   public class TimeItemLayout : ICloneable
   {
      #region FIELDS
      private Color color = Color.White;
      private Color gradientColor = Color.White;
      private Color shadowColor = Color.Gray;
      private Color frameColor = Color.Black;
      HatchStyle hatchStyle;
      BrushKind brushKind;
      private string name = "<new>";
      private int topInset = 0;
      private int bottomInset = 0;
      private int fixedSize = 16;
      private bool fixedSizeUse;
      private TimeItemStyle timeItemStyle;
      private bool shadow;
      private Color selectHandles;
      private int imageIndex;
      private TimeSpan snapStartTime;
      private TimeSpan snapStopTime;

      //TimeItemLayout Constraints
      private bool allowResizeWest = true;
      private bool allowResizeEast = true;
      private bool allowMove = true;
      private bool allowChangeRow = true;

    #endregion FIELDS

      #region PROPERTIES
      public HatchStyle HatchStyle
      {
         get { return hatchStyle;  }
         set { hatchStyle = value;  Changed();  }
      } //HatchStyle
      public BrushKind BrushKind
      {
         get { return brushKind;  }
         set { brushKind = value;  Changed();  }
      } //BrushKind
      /// <summary>
      /// Start
      /// </summary>
      public Color Color
      {
         get { return color;  }
         set { color = value;  Changed();  }
      } //Color
      /// <summary>
      /// Stop
      /// </summary>
      public Color GradientColor
      {
         get { return gradientColor;  }
         set { gradientColor = value;  Changed();  }
      } //GradientColor
      /// <summary>
      /// Color of the shadow drawn offset to the lower right
      /// </summary>
      public Color ShadowColor
      {
         get { return shadowColor;  }
         set { shadowColor = value;  Changed();  }
      } //ShadowColor
      /// <summary>
      /// Color of the outline
      /// </summary>
      public Color FrameColor
      {
         get { return frameColor;  }
         set { frameColor = value;  Changed();  }
      } //FrameColor
      public string Name
      {
         get { return name;  }
         set { name = value;  Changed();  }
      } //Name
      /// <summary>
      /// pixels
      /// </summary>
      public int TopInset
      {
         get { return topInset;   }
         set { topInset = value;  Changed(); }
      } //TopInset
      /// <summary>
      /// pixels
      /// </summary>
      public int BottomInset
      {
         get { return bottomInset;   }
         set { bottomInset = value;  Changed(); }
      } //BottomInset
      /// <summary>
      /// pixels
      /// </summary>
      public int FixedSize
      {
         get { return fixedSize; }
         set { fixedSize = value; Changed(); }
      } //FixedSize
      public bool FixedSizeUse
      {
         get { return fixedSizeUse;  }
         set { fixedSizeUse = value;  Changed(); }
      } //FixedSizeUse

      /// <summary>
      /// Determines if the time limits of the timeitem is allowed to be sized in the West (i.e. start time) way.
      /// </summary>
      public bool AllowResizeWest
      {
        get { return allowResizeWest; }
        set { allowResizeWest = value; }
      }
      /// <summary>
      /// Determines if the time limits of the timeitem is allowed to be sized in the East (i.e. stop time) way.
      /// </summary>
      public bool AllowResizeEast
      {
        get { return allowResizeEast; }
        set { allowResizeEast = value; }
      }
      /// <summary>
      /// Determines if the time limits of the timeitem is allowed to be moved.
      /// </summary>
      public bool AllowMove
      {
        get { return allowMove; }
        set { allowMove = value; }
      }
      /// <summary>
      /// Determines if the timeitem is allowed to be drag and dropped to another layer.
      /// </summary>
      public bool AllowChangeRow
      {
        get { return allowChangeRow; }
        set { allowChangeRow = value; }
      }
      public TimeItemStyle TimeItemStyle
      {
         get { return timeItemStyle; }
         set { timeItemStyle = value; Changed(); }
      } //TimeItemStyle
      public bool Shadow
      {
         get { return shadow; }
         set { shadow = value; Changed(); }
      } //Shadow
      public Color SelectHandles
      {
         get { return selectHandles; }
         set { selectHandles = value; Changed(); }
      } //SelectHandles
      /// <summary>
      /// Used if TimeItemStyle is set to Image
      /// </summary>
      public int ImageIndex
      {
         get { return imageIndex; }
         set { imageIndex = value; Changed(); }
      } //ImageIndex
      public TimeSpan SnapStartTime
      {
         get { return snapStartTime; } 
         set { snapStartTime = value; }
      } //SnapStartTime
      public TimeSpan SnapStopTime
      {
         get { return snapStopTime; } 
         set { snapStopTime = value; }
      } //SnapStopTime

    #endregion PROPERTIES

      #region METHODS
      /// <summary>
      /// Constructor
      /// </summary>
      public TimeItemLayout()
      {
      } //TimeItemLayout
      /// <summary>
      /// This function is called if something has changed.
      /// </summary>
      public void Changed()
      {
         // A layout not yet added to a collection reports nothing.
         if (timeItemLayouts != null) timeItemLayouts.Changed();
      } //Changed
      #endregion METHODS

      #region INTERNALS
      internal class Converter : CollectionContentConverter
      {
         public override Type ContentType() =>  typeof(TimeItemLayout); 
      } //Converter

      [Browsable(false)]
      public TimeItemLayouts TimeItemLayouts
      {
        get { return timeItemLayouts; }
        set { timeItemLayouts = value;  }
      } //TimeItemLayouts

      /// <summary>
      /// This is done so we can memberwiseclone the style. NEVER clone this object, clone the parent TimeItemLayouts instead!
      /// </summary>
      protected TimeItemLayouts timeItemLayouts;
      /// <summary>
      /// The clone is shallow and still points at the same TimeItemLayouts owner, so its changes
      /// are reported there too.
      /// </summary>
      public object Clone()
      {
        TimeItemLayout c = (TimeItemLayout)this.MemberwiseClone();
        return c;
      }//Clone
      #endregion INTERNALS
    }//TimeItemLayout
} //MelriLia.GTP
