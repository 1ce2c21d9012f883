/*
 * Demo page that fills a Gantt_ASP control with a fixed tree of rows and time bars. Before Load
 * fires, InitializeComponent builds the settings object, with its date range, three grid columns,
 * cell layouts and colours, and binds it to Gantt_ASP1. Page_Load then clears the root rows and
 * rebuilds them on every request. AddDemoRow adds a grid node with three cell texts, and
 * AddDemoTimeItem places a bar on that node's row.
 */
#region

using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelriLia.GTP;
using MelriLia.GTP.WEB;

#endregion

namespace Sample2
{
    /// <summary>
    ///     Zusammenfassung für WebForm.
    /// </summary>
    public class WebForm1 : Page
    {
        /// <summary>
        /// Adds the node under parent, or as a new root node when parent is null. It then writes s1
        /// to s3 into cells 0 to 2, one for each of the three columns defined in
        /// InitializeComponent.
        /// </summary>
        private GridNode AddDemoRow(GridNode parent, string s1, string s2, string s3)
        {
            GridNode _gn;

            if (parent != null)
                _gn = parent.SubNodes.AddNode();
            else
                _gn = Gantt_ASP1.Gantt.Grid.GridStructure.RootNodes.AddNode();

            _gn.GetCell(0).Content.Value = s1;
            _gn.GetCell(1).Content.Value = s2;
            _gn.GetCell(2).Content.Value = s3;

            return _gn;
        }

        /// <summary>
        /// Adds a bar on the first layer of the node's row. start is a day offset from the date
        /// scaler's StartTime, while stop is the bar's length in days, not an end offset. For
        /// example, start 5 and stop 13 give a bar from StartTime plus 5 days to StartTime plus 18
        /// days.
        /// </summary>
        private TimeItem AddDemoTimeItem(GridNode gn, int start, int stop, Color c1, Color c2, TimeItemStyle ts)
        {
            var _gr = GanttRow.FromGridNode(gn);
            TimeItem _ti = _gr.Layers[0].AddNewTimeItem();

            _ti.Start = Gantt_ASP1.Gantt.DateScaler.StartTime.AddDays(start);
            _ti.Stop = _ti.Start.AddDays(stop);
            _ti.TimeItemLayout = new TimeItemLayout();
            _ti.TimeItemLayout.Color = c1;
            _ti.TimeItemLayout.GradientColor = c2;
            _ti.TimeItemLayout.BrushKind = BrushKind.GradientVertical;
            _ti.TimeItemLayout.TimeItemStyle = ts;
            _ti.TimeItemLayout.TopInset = 10;
            _ti.TimeItemLayout.BottomInset = 10;

            return _ti;
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
            }

            // The tree is rebuilt on every request, postbacks included, so clearing first stops a
            // second copy of the rows from being appended if the grid still holds earlier nodes.
            Gantt_ASP1.Gantt.Grid.RootNodes.Clear();
            GridNode _gn1 = AddDemoRow(null, "High", "x1", "");
            AddDemoTimeItem(_gn1, 1, 10, Color.Azure, Color.Aquamarine, TimeItemStyle.Square);
            GridNode _gn11 = AddDemoRow(_gn1, "High", "x11", "");
            AddDemoTimeItem(_gn11, 5, 13, Color.Brown, Color.BurlyWood, TimeItemStyle.Square);
            GridNode _gn12 = AddDemoRow(_gn1, "High", "x12", "");
            AddDemoTimeItem(_gn12, 5, 13, Color.Brown, Color.BurlyWood, TimeItemStyle.Square);
            GridNode _gn13 = AddDemoRow(_gn1, "High", "x13", "");
            AddDemoTimeItem(_gn13, 5, 5, Color.Brown, Color.BurlyWood, TimeItemStyle.Square);
            AddDemoTimeItem(_gn13, 11, 17, Color.Brown, Color.BurlyWood, TimeItemStyle.Square);
            GridNode _gn14 = AddDemoRow(_gn1, "High", "x14", "");
            // A length of 1 gives a one-day bar drawn in the Romb style, unlike the square bars
            // above.
            AddDemoTimeItem(_gn14, 11, 1, Color.Black, Color.DarkGray, TimeItemStyle.Romb);
            AddDemoRow(_gn1, "High", "x15", "");
            AddDemoRow(null, "High", "x2", "");
            AddDemoRow(null, "High", "x3", "");
            AddDemoRow(null, "High", "x4", "");
            AddDemoRow(null, "High", "x5", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
            AddDemoRow(null, "High", "x6", "");
        }

        #region Vom Web Form-Designer generierter Code

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Dieser Aufruf ist für den ASP.NET Web Form-Designer erforderlich.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Erforderliche Methode für die Designerunterstützung.
        ///     Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            var _CellLayout1 = new CellLayout();
            var _LineOption1 = new LineOption();
            var _LineOption2 = new LineOption();
            var _LineOption3 = new LineOption();
            var _LineOption4 = new LineOption();
            var _CellLayout2 = new CellLayout();
            var _LineOption5 = new LineOption();
            var _LineOption6 = new LineOption();
            var _LineOption7 = new LineOption();
            var _LineOption8 = new LineOption();
            var _CellLayout3 = new CellLayout();
            var _LineOption9 = new LineOption();
            var _LineOption10 = new LineOption();
            var _LineOption11 = new LineOption();
            var _LineOption12 = new LineOption();
            var _GridColumn1 = new GridColumn();
            var _GridColumn2 = new GridColumn();
            var _GridColumn3 = new GridColumn();
            gantt_ASPSettings1 = new Gantt_ASPSettings();
            gantt_ASPSettings1.Gantt.BackColor = Color.White;
            gantt_ASPSettings1.Gantt.CollisionDetectionSyncron = false;
            gantt_ASPSettings1.Gantt.DateScalerHeight = 48;
            gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeColor = Color.AliceBlue;
            gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeenabled = false;
            gantt_ASPSettings1.Gantt.DateScalerProperties.FishEyeMagnification = FishEyeMagnification.None;
            gantt_ASPSettings1.Gantt.DateScalerProperties.LowerBound = new DateTime(1000, 1, 1, 0, 0, 0, 0);
            gantt_ASPSettings1.Gantt.DateScalerProperties.MarkerTextColor = Color.Blue;
            gantt_ASPSettings1.Gantt.DateScalerProperties.ResizeType = ResizingType.TwoThirdsSpan;
            gantt_ASPSettings1.Gantt.DateScalerProperties.ScaleMarkerColor = Color.Black;
            gantt_ASPSettings1.Gantt.DateScalerProperties.ShowWeekNumbers = false;
            gantt_ASPSettings1.Gantt.DateScalerProperties.SpanTextColor = Color.SlateGray;
            gantt_ASPSettings1.Gantt.DateScalerProperties.StartOfWeek = DayOfWeek.Sunday;
            gantt_ASPSettings1.Gantt.DateScalerProperties.StartTime = new DateTime(2004, 3, 5, 0, 0, 0, 0);
            gantt_ASPSettings1.Gantt.DateScalerProperties.StopTime = new DateTime(2004, 4, 3, 0, 0, 0, 0);
            gantt_ASPSettings1.Gantt.DateScalerProperties.UpperBound = new DateTime(8000, 1, 1, 0, 0, 0, 0);
            gantt_ASPSettings1.Gantt.DrawPyjamas = true;
            gantt_ASPSettings1.Gantt.FocusedTimeItem = null;
            gantt_ASPSettings1.Gantt.GridProperties.AutoCreateColumnsFromDataset = false;
            gantt_ASPSettings1.Gantt.GridProperties.BackColor = Color.White;
            gantt_ASPSettings1.Gantt.GridProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            gantt_ASPSettings1.Gantt.GridProperties.BottomColor = Color.White;
            _CellLayout1.BackgroundColor = Color.BlanchedAlmond;
            _CellLayout1.BackgroundUse = true;
            _CellLayout1.DeSelectedColor = SystemColors.Highlight;
            _CellLayout1.EndEllipsis = false;
            _CellLayout1.Font = new Font("Times New Roman", 8F, FontStyle.Underline);
            _CellLayout1.FontColor = SystemColors.ControlText;
            _CellLayout1.HeaderBackgroundColor = Color.LightCoral;
            _CellLayout1.HeaderBackgroundGradiantColor = Color.FromArgb(255, 192, 128);
            _CellLayout1.HorzAlign = StringAlignment.Near;
            _CellLayout1.ImageIndex_Select = -1;
            _CellLayout1.ImageIndex_UnSelect = -1;
            _LineOption1.Color = Color.LightGray;
            _LineOption1.Use = true;
            _LineOption1.Width = 1;
            _CellLayout1.LineBottom = _LineOption1;
            _LineOption2.Color = Color.Brown;
            _LineOption2.Use = true;
            _LineOption2.Width = 1;
            _CellLayout1.LineLeft = _LineOption2;
            _LineOption3.Color = Color.Brown;
            _LineOption3.Use = false;
            _LineOption3.Width = 1;
            _CellLayout1.LineRight = _LineOption3;
            _LineOption4.Color = Color.LightGray;
            _LineOption4.Use = false;
            _LineOption4.Width = 1;
            _CellLayout1.LineTop = _LineOption4;
            _CellLayout1.MinHeight = 19;
            _CellLayout1.Name = "Default";
            _CellLayout1.Padding = new Rectangle(2, 2, 2, 2);
            _CellLayout1.SelectedColor = SystemColors.Highlight;
            _CellLayout1.Spacing = new Rectangle(2, 2, 2, 2);
            _CellLayout1.VertAlign = StringAlignment.Near;
            _CellLayout2.BackgroundColor = Color.White;
            _CellLayout2.BackgroundUse = false;
            _CellLayout2.DeSelectedColor = SystemColors.Highlight;
            _CellLayout2.EndEllipsis = false;
            _CellLayout2.Font = new Font("Times New Roman", 14F);
            _CellLayout2.FontColor = SystemColors.ControlText;
            _CellLayout2.HeaderBackgroundColor = Color.Purple;
            _CellLayout2.HeaderBackgroundGradiantColor = SystemColors.ControlLight;
            _CellLayout2.HorzAlign = StringAlignment.Near;
            _CellLayout2.ImageIndex_Select = -1;
            _CellLayout2.ImageIndex_UnSelect = -1;
            _LineOption5.Color = Color.LightGray;
            _LineOption5.Use = true;
            _LineOption5.Width = 1;
            _CellLayout2.LineBottom = _LineOption5;
            _LineOption6.Color = Color.LightGray;
            _LineOption6.Use = false;
            _LineOption6.Width = 1;
            _CellLayout2.LineLeft = _LineOption6;
            _LineOption7.Color = Color.LightGray;
            _LineOption7.Use = true;
            _LineOption7.Width = 1;
            _CellLayout2.LineRight = _LineOption7;
            _LineOption8.Color = Color.LightGray;
            _LineOption8.Use = false;
            _LineOption8.Width = 1;
            _CellLayout2.LineTop = _LineOption8;
            _CellLayout2.MinHeight = 19;
            _CellLayout2.Name = "Anotherone";
            _CellLayout2.Padding = new Rectangle(0, 0, 0, 0);
            _CellLayout2.SelectedColor = SystemColors.Highlight;
            _CellLayout2.Spacing = new Rectangle(0, 0, 0, 0);
            _CellLayout2.VertAlign = StringAlignment.Near;
            _CellLayout3.BackgroundColor = Color.White;
            _CellLayout3.BackgroundUse = false;
            _CellLayout3.DeSelectedColor = SystemColors.Highlight;
            _CellLayout3.EndEllipsis = false;
            _CellLayout3.Font = new Font("Times New Roman", 14F);
            _CellLayout3.FontColor = SystemColors.ControlText;
            _CellLayout3.HeaderBackgroundColor = SystemColors.ControlDark;
            _CellLayout3.HeaderBackgroundGradiantColor = SystemColors.ControlLight;
            _CellLayout3.HorzAlign = StringAlignment.Near;
            _CellLayout3.ImageIndex_Select = -1;
            _CellLayout3.ImageIndex_UnSelect = -1;
            _LineOption9.Color = Color.LightGray;
            _LineOption9.Use = true;
            _LineOption9.Width = 1;
            _CellLayout3.LineBottom = _LineOption9;
            _LineOption10.Color = Color.LightGray;
            _LineOption10.Use = false;
            _LineOption10.Width = 1;
            _CellLayout3.LineLeft = _LineOption10;
            _LineOption11.Color = Color.LightGray;
            _LineOption11.Use = true;
            _LineOption11.Width = 1;
            _CellLayout3.LineRight = _LineOption11;
            _LineOption12.Color = Color.LightGray;
            _LineOption12.Use = false;
            _LineOption12.Width = 1;
            _CellLayout3.LineTop = _LineOption12;
            _CellLayout3.MinHeight = 19;
            _CellLayout3.Name = "<new>";
            _CellLayout3.Padding = new Rectangle(0, 0, 0, 0);
            _CellLayout3.SelectedColor = SystemColors.Highlight;
            _CellLayout3.Spacing = new Rectangle(0, 0, 0, 0);
            _CellLayout3.VertAlign = StringAlignment.Near;
            gantt_ASPSettings1.Gantt.GridProperties.CellLayouts.Add(_CellLayout1);
            gantt_ASPSettings1.Gantt.GridProperties.CellLayouts.Add(_CellLayout2);
            gantt_ASPSettings1.Gantt.GridProperties.CellLayouts.Add(_CellLayout3);
            _GridColumn1.AllowMove = true;
            _GridColumn1.AllowResize = true;
            _GridColumn1.ColumnDerivedFromDS = false;
            _GridColumn1.DataSourceColumn = null;
            _GridColumn1.DataSourceColumnType = null;
            _GridColumn1.Hide = false;
            _GridColumn1.LayoutName = "Default";
            _GridColumn1.ReadOnly = false;
            _GridColumn1.SortEnable = false;
            _GridColumn1.Title = "Col1";
            _GridColumn1.Tree = false;
            _GridColumn1.Type = CellType.SingleText;
            _GridColumn1.Width = 50;
            _GridColumn2.AllowMove = true;
            _GridColumn2.AllowResize = true;
            _GridColumn2.ColumnDerivedFromDS = false;
            _GridColumn2.DataSourceColumn = null;
            _GridColumn2.DataSourceColumnType = null;
            _GridColumn2.Hide = false;
            _GridColumn2.LayoutName = "Default";
            _GridColumn2.ReadOnly = false;
            _GridColumn2.SortEnable = false;
            _GridColumn2.Title = "Tree";
            _GridColumn2.Tree = true;
            _GridColumn2.Type = CellType.SingleText;
            _GridColumn2.Width = 50;
            _GridColumn3.AllowMove = true;
            _GridColumn3.AllowResize = true;
            _GridColumn3.ColumnDerivedFromDS = false;
            _GridColumn3.DataSourceColumn = null;
            _GridColumn3.DataSourceColumnType = null;
            _GridColumn3.Hide = false;
            _GridColumn3.LayoutName = "Default";
            _GridColumn3.ReadOnly = false;
            _GridColumn3.SortEnable = false;
            _GridColumn3.Title = "Col3";
            _GridColumn3.Tree = false;
            _GridColumn3.Type = CellType.SingleText;
            _GridColumn3.Width = 50;
            gantt_ASPSettings1.Gantt.GridProperties.Columns.Add(_GridColumn1);
            gantt_ASPSettings1.Gantt.GridProperties.Columns.Add(_GridColumn2);
            gantt_ASPSettings1.Gantt.GridProperties.Columns.Add(_GridColumn3);
            gantt_ASPSettings1.Gantt.GridProperties.DrawPyjamas = true;
            gantt_ASPSettings1.Gantt.GridProperties.HasHeader = true;
            gantt_ASPSettings1.Gantt.GridProperties.ImageList = null;
            gantt_ASPSettings1.Gantt.GridProperties.PyjamasColor = SystemColors.ControlLight;
            gantt_ASPSettings1.Gantt.GridProperties.PyjamasGradientColor = SystemColors.ControlLightLight;
            gantt_ASPSettings1.Gantt.GridProperties.RootNodes_DataMember = null;
            gantt_ASPSettings1.Gantt.GridProperties.RootNodes_DataSource = null;
            gantt_ASPSettings1.Gantt.GridProperties.RootNodes_DataSourceList = null;
            gantt_ASPSettings1.Gantt.GridWidth = 150;
            gantt_ASPSettings1.Gantt.ImageList = null;
            gantt_ASPSettings1.Gantt.Location = new Point(0, 0);
            gantt_ASPSettings1.Gantt.Name = "Gantt";
            gantt_ASPSettings1.Gantt.PyjamasColor = Color.Snow;
            gantt_ASPSettings1.Gantt.PyjamasGradientColor = Color.FromArgb(255, 192, 128);
            gantt_ASPSettings1.Gantt.Size = new Size(432, 456);
            gantt_ASPSettings1.Gantt.TabIndex = 0;
            gantt_ASPSettings1.Gantt.TodayLine = true;
            gantt_ASPSettings1.Gantt.VerticalDayStripes = false;
            gantt_ASPSettings1.Gantt.VerticalDayStripes_Days = new[]
                                                                   {
                                                                       true, false, false, false, false, false,
                                                                       true
                                                                   };
            gantt_ASPSettings1.Gantt.VerticalLines = true;
            gantt_ASPSettings1.Gantt_ASP = Gantt_ASP1;
            Load += Page_Load;
        }

        #endregion

        #region ControlDefinition

        /// <summary>
        /// Bound to Gantt_ASP1 at the end of InitializeComponent, this object carries the look and
        /// layout that are applied to the control.
        /// </summary>
        protected Gantt_ASPSettings gantt_ASPSettings1;
        protected HyperLink HyperLink1;

        protected Gantt_ASP Gantt_ASP1;

        #endregion
    }
}
