/*
 * Turns a Gantt built by the page into an image-mapped HTML table, and turns clicks on that table
 * back into changes to the same Gantt. Each request runs in order: OnLoad restores span, sort and
 * collapsed nodes on postbacks, RaisePostBackEvent handles a click, OnPreRender saves span and
 * expansion, and Render writes the HTML. Render and RowClick both go through DrawPage, which
 * prints the whole chart onto one bitmap and lists each placed row's rectangle. Render cuts the
 * scale and every row out of that bitmap with Store, and Area builds postback links whose
 * '|'-separated arguments RaisePostBackEvent splits again. Rows are addressed by NodeKey paths in
 * both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelriLiaAjax;

[assembly: WebResource(MelriLia.GTP.WEB.Gantt_ASP.DragScript, "text/javascript")]

namespace MelriLia.GTP.WEB
{
	/// <summary>
	/// The Gantt as an ASP.NET control. It draws the window-less WinForms Gantt of its
	/// Gantt_ASPSettings into PNG images (the date scale and one image per shown row), keeps them in the
	/// ASP.NET Cache (or, with StoreTemporaryImagesOnDisk, in temporary files) and writes the grid as
	/// HTML beside the row images. Clicks come back as postbacks, one kind for each AreaKind. What the
	/// page rebuilds on every request (span, collapsed nodes, sorting) is kept in ViewState and applied
	/// after the page's Load, so that items placed from DateScaler.StartTime in Page_Load keep their dates.
	/// </summary>
	[ToolboxData("<{0}:Gantt_ASP runat=server></{0}:Gantt_ASP>")]
	public class Gantt_ASP : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// Pixels of indent per SubLevel in the tree column's prefix; a node two levels down gets a
		/// 2 * 13 + 12 = 38 px box before its text.
		/// </summary>
		const int TreeInset = 13;
		/// <summary>The script that lets the user drag a time item to move or resize it (Gantt_ASP.js).</summary>
		internal const string DragScript = "MelriLia.GTP.WEB.Gantt_ASP.js";
		/// <summary>
		/// Set by SetGantt_ASPSettings and disposed in OnUnload; while it is null every stage
		/// returns early and Render writes only a placeholder div.
		/// </summary>
		Gantt_ASPSettings settings;

		/// <summary>
		/// The handler's Result is appended raw to the attributes of every clickable area and of
		/// each row image.
		/// </summary>
		public event AreaAttributeEvent AreaAttribute;
		/// <summary>
		/// A handler may replace a cell's text, which changes both what is written and how the
		/// built-in unbound sort orders rows.
		/// </summary>
		public event CellContentTuningEvent CellContentTuning;
		/// <summary>
		/// The handler's result is written unencoded inside each cell's div tag.
		/// </summary>
		public event CellDivAttributesStringEvent CellDivAttributesString;
		/// <summary>
		/// The handler sets a factor that multiplies the font size written in a cell's style.
		/// </summary>
		public event FontResizeEvent FontResize;
		/// <summary>
		/// Raised after a TimeItem or TimeItemRow postback, with any link found under the click.
		/// </summary>
		public event GanttRowClickEvent GanttRowClick;
		/// <summary>
		/// Lets a handler swap the URL of every image and of the drag script before it is written.
		/// </summary>
		public event GetResourceEvent GetResource;
		/// <summary>
		/// A handler's result replaces the TimeItemClientData text written in an item area's
		/// data-item attribute.
		/// </summary>
		public event TimeItemUserStringPrepareEvent TimeItemUserStringPrepare;
		/// <summary>
		/// Sorts the root nodes of a grid that has no data source; without a handler they are sorted
		/// by the text of the column's cells.
		/// </summary>
		public event EventHandler<UnBindedSortArgs> UnBindedSort;

		/// <summary>
		/// The Gantt of the settings, read each time because Gantt_ASPSettings.WrapGantt may replace it.
		/// </summary>
		[Browsable(false)]
		public Gantt Gantt
		{
			get { return settings == null ? null : settings.Gantt; }
		}

		/// <summary>
		/// Must be called before the control's Load; otherwise OnLoad finds no Gantt and the saved
		/// span, sort and collapsed state are not restored for this request.
		/// </summary>
		public void SetGantt_ASPSettings(Gantt_ASPSettings aSettings)
		{
			settings = aSettings;
		}

		/// <summary>
		/// Writes the images to temporary files, which the image page serves once and deletes, instead
		/// of keeping them in the Cache.
		/// </summary>
		public bool StoreTemporaryImagesOnDisk
		{
			// Unset ViewState reads as false, so images go to the Cache by default.
			get { return ViewState["OnDisk"] != null && (bool)ViewState["OnDisk"]; }
			set { ViewState["OnDisk"] = value; }
		}

		#region state kept across postbacks
		/// <summary>
		/// Runs on postbacks only, so a first request keeps the span and expansion the page set up.
		/// The span is restored first, so the sort and expansion steps see the saved scale.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Gantt gantt = Gantt;
			if (gantt == null || !Page.IsPostBack) return;
			if (ViewState["Start"] != null)
			{
				gantt.DateScaler.StartTime = new DateTime((long)ViewState["Start"]);
				gantt.DateScaler.StopTime = new DateTime((long)ViewState["Stop"]);
			}
			// The collapsed nodes' keys were saved after sorting, so they are applied after it too.
			if (ViewState["SortColumn"] != null)
				Sort(gantt, (int)ViewState["SortColumn"], (bool)ViewState["SortDescending"]);
			// Commas on both ends make the test match whole keys: with "0_1,2" saved the search
			// string is ",0_1,2,", which contains ",2," but not ",1,". With nothing saved it is
			// ",," and every node with sub nodes is expanded.
			string collapsed = "," + (ViewState["Collapsed"] as string) + ",";
			foreach (GridNode node in AllNodes(gantt.Grid.RootNodes))
				if (node.HasSubNodes) node.Expanded = !collapsed.Contains("," + NodeKey(node) + ",");
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Gantt gantt = Gantt;
			if (gantt == null) return;
			// Saved here, after postback events have run, so the next request starts from the span
			// and expansion this response shows. The sort column and direction are saved when a
			// Sort postback is handled.
			ViewState["Start"] = gantt.DateScaler.StartTime.Ticks;
			ViewState["Stop"] = gantt.DateScaler.StopTime.Ticks;
			List<string> collapsed = new List<string>();
			foreach (GridNode node in AllNodes(gantt.Grid.RootNodes))
				if (node.HasSubNodes && !node.Expanded) collapsed.Add(NodeKey(node));
			ViewState["Collapsed"] = string.Join(",", collapsed.ToArray());
			// The returned string is discarded; the call makes the page emit the __doPostBack
			// function that the area hrefs and the row images' onclick call.
			Page.ClientScript.GetPostBackEventReference(this, "");
			// The drag script's URL goes through the GetResource handler, as the image URLs do.
			Page.ClientScript.RegisterClientScriptInclude(typeof(Gantt_ASP), DragScript,
				ResourceUrl(DragScript, Page.ClientScript.GetWebResourceUrl(typeof(Gantt_ASP), DragScript)));
		}

		/// <summary>
		/// Depth first, each parent before its children, including the descendants of collapsed
		/// nodes, so their collapsed state is saved and restored too.
		/// </summary>
		static IEnumerable<GridNode> AllNodes(GridNodes nodes)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				yield return nodes[i];
				foreach (GridNode sub in AllNodes(nodes[i].SubNodes))
					yield return sub;
			}
		}

		/// <summary>
		/// A node's key is its path of indices ("0_2"), which stays the same as long as the page builds
		/// the same tree on each request.
		/// </summary>
		static string NodeKey(GridNode node)
		{
			string key = node.Index.ToString();
			for (GridNode p = node.ParentNode; p != null; p = p.ParentNode)
				key = p.Index + "_" + key;
			return key;
		}

		/// <summary>
		/// The inverse of NodeKey: walks from the root list one index per segment, so "0_2" is the
		/// third sub node of the first root node. A non-numeric segment makes int.Parse throw.
		/// </summary>
		static GridNode NodeFromKey(Gantt gantt, string key)
		{
			GridNodes nodes = gantt.Grid.RootNodes;
			GridNode node = null;
			foreach (string index in key.Split('_'))
			{
				node = nodes[int.Parse(index)];
				nodes = node.SubNodes;
			}
			return node;
		}
		#endregion

		#region postbacks
		/// <summary>
		/// The argument is the AreaKind, then the values that kind needs, separated by '|'.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			Gantt gantt = Gantt;
			// An empty argument or a missing Gantt is ignored. The first segment must be an
			// AreaKind name, as Area writes it, or Enum.Parse throws.
			if (gantt == null || string.IsNullOrEmpty(eventArgument)) return;
			string[] a = eventArgument.Split('|');
			DateScaler scaler = gantt.DateScaler;
			TimeSpan span = scaler.StopTime - scaler.StartTime;
			switch ((AreaKind)Enum.Parse(typeof(AreaKind), a[0]))
			{
				// Moves each end a quarter of the span inward, halving it: an 8 day span becomes 4
				// days around the same middle.
				case AreaKind.ScaleInc:
					scaler.StartTime += TimeSpan.FromTicks(span.Ticks / 4);
					scaler.StopTime -= TimeSpan.FromTicks(span.Ticks / 4);
					break;
				// Moves each end half the span outward, doubling it: 8 days become 16.
				case AreaKind.ScaleDec:
					scaler.StartTime -= TimeSpan.FromTicks(span.Ticks / 2);
					scaler.StopTime += TimeSpan.FromTicks(span.Ticks / 2);
					break;
				// With one step, AnimateScaleTransition sets the shifted span at once. DateAdd
				// moves the span a quarter later, DateSubstract the same amount earlier.
				case AreaKind.DateAdd:
					scaler.AnimateScaleTransition(scaler.StartTime.AddTicks(span.Ticks / 4), scaler.StopTime.AddTicks(span.Ticks / 4), 1);
					break;
				case AreaKind.DateSubstract:
					scaler.AnimateScaleTransition(scaler.StartTime.AddTicks(-span.Ticks / 4), scaler.StopTime.AddTicks(-span.Ticks / 4), 1);
					break;
				// The argument is the node's key; the toggled state is saved in OnPreRender.
				case AreaKind.GridNodeButton:
					GridNode node = NodeFromKey(gantt, a[1]);
					node.Expanded = !node.Expanded;
					break;
				case AreaKind.TimeItem:
				case AreaKind.TimeItemRow:
					RowClick(gantt, NodeFromKey(gantt, a[1]), int.Parse(a[2]), int.Parse(a[3]));
					break;
				case AreaKind.Sort:
					int column = int.Parse(a[1]);
					// A second click on the column that is sorted ascending turns it descending;
					// any other click sorts ascending. Repeated clicks on column 2 give ascending,
					// descending, ascending.
					bool descending = ViewState["SortColumn"] != null && (int)ViewState["SortColumn"] == column && !(bool)ViewState["SortDescending"];
					ViewState["SortColumn"] = column;
					ViewState["SortDescending"] = descending;
					Sort(gantt, column, descending);
					break;
				case AreaKind.TimeItemClientMove:
				case AreaKind.TimeItemClientResize:
					// The argument fields follow TimeItemClientData.ToString: row key, layer,
					// index, then start and stop ticks. A resize sets both ends, while a move
					// passes only the new start to MoveTo.
					TimeItem item = GanttRow.FromGridNode(NodeFromKey(gantt, a[1])).Layers[int.Parse(a[2])][int.Parse(a[3])];
					if (a[0] == AreaKind.TimeItemClientResize.ToString())
					{
						item.Stop = new DateTime(long.Parse(a[5]));
						item.Start = new DateTime(long.Parse(a[4]));
					}
					else
						item.MoveTo(new DateTime(long.Parse(a[4])));
					break;
			}
		}

		/// <summary>
		/// Raises GanttRowClick for a click at (x, y) in a row's image, with the link under it if any.
		/// </summary>
		void RowClick(Gantt gantt, GridNode node, int x, int y)
		{
			// The link test reuses DrawPage, so the whole chart is printed again to find where the
			// row lies.
			GanttRowClickEventArgs args = new GanttRowClickEventArgs();
			args.Row = GanttRow.FromGridNode(node);
			args.X = x;
			args.Y = y;
			DrawPage(gantt, delegate(Bitmap page, Dictionary<GridNode, GanttRowASP> byNode)
			{
				GanttRowASP row;
				if (!byNode.TryGetValue(node, out row)) return;
				// The click is relative to the row image, so the corner of the row's rectangle is
				// added to reach page coordinates.
				Point p = new Point(row.Rect.Left + x, row.Rect.Top + y);
				// Each link is drawn alone on a transparent bitmap of the page's size. The first
				// link with a painted pixel in the 5 by 5 square around the click is taken, and
				// the loop then stops.
				for (int i = 0; i < gantt.TimeItemLinks.Count && args.ThisClickSelectedLink == null; i++)
					using (Bitmap scratch = new Bitmap(page.Width, page.Height))
					using (Graphics g = Graphics.FromImage(scratch))
					{
						gantt.TimeItemLinks.Draw(g, gantt.TimeItemLinks[i]);
						// The bounds test keeps GetPixel inside the bitmap near its edges.
						for (int dx = -2; dx <= 2; dx++)
							for (int dy = -2; dy <= 2; dy++)
								if (p.X + dx >= 0 && p.Y + dy >= 0 && p.X + dx < page.Width && p.Y + dy < page.Height
									&& scratch.GetPixel(p.X + dx, p.Y + dy).A != 0)
									args.ThisClickSelectedLink = gantt.TimeItemLinks[i];
					}
			});
			// Raised even when the node has no rectangle on the page; in that case no link is set.
			if (GanttRowClick != null)
				GanttRowClick(this, args);
		}

		/// <summary>
		/// A bound, sortable IBindingList is sorted through the property named by the column's
		/// DataSourceColumn. Otherwise the UnBindedSort handler decides, and without a handler the
		/// root nodes are ordered here by cell text. Only the root list is sorted.
		/// </summary>
		void Sort(Gantt gantt, int column, bool descending)
		{
			GridColumn gridColumn = gantt.Grid.Columns[column];
			System.Windows.Forms.CurrencyManager manager = gantt.Grid.RootNodes.NodeDataConnect.CurrencyManager;
			if (gantt.Grid.RootNodes_DataSource != null && manager != null && manager.List is IBindingList
				&& ((IBindingList)manager.List).SupportsSorting)
			{
				PropertyDescriptor property = manager.GetItemProperties()[gridColumn.DataSourceColumn];
				if (property != null)
					((IBindingList)manager.List).ApplySort(property, descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
				// Returns even when no property has that name, which leaves the order unchanged.
				return;
			}
			UnBindedSortArgs args = new UnBindedSortArgs();
			args.aListToSort = gantt.Grid.RootNodes;
			args.aColumn = gridColumn;
			args.descending = descending;
			if (UnBindedSort != null)
			{
				UnBindedSort(this, args);
				return;
			}
			GridNodes nodes = args.aListToSort;
			// Selection sort: each pass finds the smallest (or largest) remaining text and moves
			// it to position i. For texts b, a, c sorted ascending, the first pass moves a to the
			// front and no other move is needed.
			for (int i = 0; i < nodes.Count; i++)
			{
				int best = i;
				for (int j = i + 1; j < nodes.Count; j++)
				{
					// Texts pass through CellText, so the CellContentTuning handlers and the date
					// and check-box formatting take part in the comparison, under the current
					// culture.
					int order = string.Compare(CellText(nodes[j].GetCell(column)), CellText(nodes[best].GetCell(column)), StringComparison.CurrentCulture);
					if (descending ? order > 0 : order < 0) best = j;
				}
				if (best != i) nodes.Move(best, i);
			}
		}
		#endregion

		#region drawing
		delegate void PageUse(Bitmap page, Dictionary<GridNode, GanttRowASP> byNode);

		/// <summary>
		/// Prints the whole Gantt (every shown row) onto one page bitmap through the Gantt's print path,
		/// and hands it on with each row's rectangle while the print layout is still in force.
		/// </summary>
		static void DrawPage(Gantt gantt, PageUse use)
		{
			// The page height is the scale plus every visible row, with 4 and 2 pixels of slack.
			// It is measured on a scratch 1 by 1 bitmap because the page does not exist yet.
			int height = gantt.DateScalerHeight + 4;
			using (Bitmap measure = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(measure))
				foreach (GridNode node in gantt.Grid.GridStructure.VisibleNodes)
					height += node.GetHeight(g) + 2;
			Dictionary<GridNode, GanttRowASP> byNode = new Dictionary<GridNode, GanttRowASP>();
			using (Bitmap page = new Bitmap(Math.Max(gantt.Width, 1), height))
			using (Graphics g = Graphics.FromImage(page))
			{
				g.Clear(gantt.BackColor);
				// PrintInit and PrintEnd bracket the print layout. PrintEnd runs in finally, so
				// the screen layout comes back even when the callback throws.
				gantt.PrintInit(null);
				try
				{
					bool more = false;
					gantt.PrintPage(g, new Rectangle(0, 0, page.Width, page.Height), gantt.GridWidth, gantt.DateScalerHeight, ref more);
					// Clears any clip left by printing, so the callback can draw on and read the
					// whole page.
					g.ResetClip();
					foreach (GridNode node in gantt.Grid.GridStructure.VisibleNodes)
					{
						Rectangle r = GanttRow.FromGridNode(node).Rect();
						// Row rectangles are read before PrintEnd, while they still describe the
						// printed page. The first row without a usable rectangle ends the list,
						// and Render and RowClick stop at the first node missing from byNode.
						if (r.Top == -1 || r.Height <= 0) break;
						GanttRowASP row = new GanttRowASP();
						row.Rect = r;
						byNode[node] = row;
					}
					use(page, byNode);
				}
				finally
				{
					gantt.PrintEnd();
				}
			}
		}

		/// <summary>
		/// Encodes part of the page as a PNG under a random name and returns that name. The name is
		/// a full temp-file path when StoreTemporaryImagesOnDisk is set, and a Cache key otherwise.
		/// </summary>
		string Store(Bitmap page, Rectangle part)
		{
			MemoryStream stream = new MemoryStream();
			using (Bitmap image = page.Clone(part, PixelFormat.Format32bppArgb))
				image.Save(stream, ImageFormat.Png);
			string name = "gtp" + Guid.NewGuid().ToString("N") + ".png";
			if (StoreTemporaryImagesOnDisk)
			{
				name = Path.Combine(Path.GetTempPath(), name);
				File.WriteAllBytes(name, stream.ToArray());
				return name;
			}
			Cache cache = HttpRuntime.Cache;
			if (cache[name] != null) CacheStats.imagesDuplicates++;
			try
			{
				// Cache entries expire ten minutes after insertion, however often they are used.
				// The removal callback and the counters only count.
				cache.Insert(name, stream, null, DateTime.Now.AddMinutes(10), Cache.NoSlidingExpiration, CacheItemPriority.Normal,
					delegate(string key, object value, CacheItemRemovedReason reason) { CacheStats.imagesRemovedFromCache++; });
				CacheStats.imagesSeen++;
			}
			catch (Exception)
			{
				// A failed insertion is counted, and the name is returned anyway.
				CacheStats.numberOfExceptionsOnCacheInsertions++;
			}
			return name;
		}

		string ResourceUrl(string id)
		{
			// The default URL is the image page, with the Cache key or file path as an encoded
			// query value.
			return ResourceUrl(id, "MelriLia/GTP/WEB/GTPImg.aspx?filename=" + HttpUtility.UrlEncode(id));
		}

		string ResourceUrl(string id, string url)
		{
			// The handler gets the URL by reference and may replace it.
			if (GetResource != null)
				GetResource(this, id, ref url);
			return url;
		}

		/// <summary>
		/// The attributes of one clickable area: the postback, and what the AreaAttribute handler adds.
		/// </summary>
		string Area(AreaKind kind, string key, string argument)
		{
			// The postback argument is the kind's name, '|', then the argument, which
			// RaisePostBackEvent splits again.
			return " href=\"javascript:__doPostBack('" + UniqueID + "','" + kind + "|" + argument + "')\" " + AreaResult(kind, key);
		}

		/// <summary>
		/// What the AreaAttribute handler adds to the attributes of an area.
		/// </summary>
		string AreaResult(AreaKind kind, string key)
		{
			// GroupName is the control's ClientID, and ItemKey identifies the area, such as a
			// column index or "key_layer_index" for a time item.
			AreaAttributeEventArgs e = new AreaAttributeEventArgs();
			e.AreaKind = kind;
			e.GroupName = ClientID;
			e.ItemKey = key;
			if (AreaAttribute != null)
				AreaAttribute(this, e);
			return e.Result;
		}

		string CellText(Cell cell)
		{
			object value = cell.Content.Value;
			// Dates use the short date pattern, booleans become a checked or empty ballot box
			// character, and null becomes an empty string.
			string text = value is DateTime ? ((DateTime)value).ToString("d") : value is bool ? ((bool)value ? "\u2611" : "\u2610") : Convert.ToString(value);
			CellContentTuningArgs e = new CellContentTuningArgs();
			e.Cell = cell;
			e.Content = text;
			if (CellContentTuning != null)
				CellContentTuning(this, e);
			return e.Content;
		}

		/// <summary>
		/// The style of a cell's div, drawn as the grid draws the cell: the spacing outside its lines,
		/// the padding inside them, the header's gradient or the cell's background.
		/// </summary>
		string CellStyle(Cell cell, int height)
		{
			CellLayout layout = cell.Layout;
			CalcFontDifferenceArgs e = new CalcFontDifferenceArgs();
			e.cellLayout = layout;
			e.fontResizeFactor = 1.0;
			if (FontResize != null)
				FontResize(this, e);
			Font font = layout.Font;
			Rectangle spacing = layout.Spacing, padding = layout.Padding;
			// The spacing and padding rectangles carry four sides: Left, Top, Width as the right
			// side and Height as the bottom, written in the CSS order top, right, bottom, left.
			// The div's width is the column's minus the spacing, so a 100 px column with spacing 2
			// left and 3 right gives 95 px. The invariant culture keeps decimal points as dots.
			string style = string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"box-sizing:border-box;width:{0}px;height:{1}px;margin:{2}px {3}px {4}px {5}px;padding:{6}px {7}px {8}px {9}px;"
				+ "font-family:'{10}';font-size:{11:0.#}pt;color:{12};overflow:hidden;white-space:nowrap;",
				cell.Column.Width - spacing.Left - spacing.Width, height - spacing.Top - spacing.Height, spacing.Top, spacing.Width,
				spacing.Height, spacing.Left, padding.Top, padding.Width, padding.Height, padding.Left, font.FontFamily.Name,
				font.SizeInPoints * e.fontResizeFactor, ColorTranslator.ToHtml(layout.FontColor));
			if (font.Bold) style += "font-weight:bold;";
			if (font.Italic) style += "font-style:italic;";
			if (font.Underline) style += "text-decoration:underline;";
			style += Border("left", layout.LineLeft) + Border("top", layout.LineTop) + Border("right", layout.LineRight) + Border("bottom", layout.LineBottom);
			// Header cells get a vertical gradient between the two header colours; other cells get
			// a background only when BackgroundUse is set.
			if (cell.IsColumnEntity)
				style += "background:linear-gradient(" + ColorTranslator.ToHtml(layout.HeaderBackgroundColor) + "," + ColorTranslator.ToHtml(layout.HeaderBackgroundGradiantColor) + ");";
			else if (layout.BackgroundUse)
				style += "background-color:" + ColorTranslator.ToHtml(layout.BackgroundColor) + ";";
			return style;
		}

		/// <summary>
		/// An unset or unused line adds no border.
		/// </summary>
		static string Border(string side, LineOption line)
		{
			return line == null || !line.Use ? "" : "border-" + side + ":" + line.Width + "px solid " + ColorTranslator.ToHtml(line.Color) + ";";
		}

		void WriteCell(HtmlTextWriter w, Cell cell, int height, string prefix)
		{
			CellDivArgs e = new CellDivArgs();
			e.Cell = cell;
			if (CellDivAttributesString != null)
				CellDivAttributesString(this, e);
			// The td fixes the slot's size with no padding. The handler's attributes and the
			// prefix go in raw, and only the cell text is HTML-encoded.
			w.Write("<td style=\"width:{0}px;height:{1}px;padding:0\"><div style=\"{2}\" {3}>{4}{5}</div></td>",
				cell.Column.Width, height, CellStyle(cell, height), e.result, prefix, HttpUtility.HtmlEncode(CellText(cell)));
		}

		protected override void Render(HtmlTextWriter w)
		{
			Gantt gantt = Gantt;
			if (gantt == null)
			{
				w.Write("<div id=\"" + ClientID + "\">Gantt_ASP: no Gantt_ASPSettings attached</div>");
				return;
			}
			// These entries are application-wide, not kept per control or per page.
			HttpRuntime.Cache["isRuntime"] = true;
			HttpRuntime.Cache["StoreTemporaryImagesOnDisk"] = StoreTemporaryImagesOnDisk;
			GridColumns columns = gantt.Grid.Columns;
			DrawPage(gantt, delegate(Bitmap page, Dictionary<GridNode, GanttRowASP> byNode)
			{
				// The grid is written as HTML, and only the part right of GridWidth is cut into
				// images, so the images hold the scale and the time item area.
				int left = gantt.GridWidth, width = page.Width - left, scaleHeight = gantt.DateScalerHeight;
				w.Write("<div id=\"{0}\" data-postback=\"{1}\"><table cellspacing=\"0\" cellpadding=\"0\" style=\"border-collapse:collapse;table-layout:fixed\">", ClientID, UniqueID);
				w.Write("<tr style=\"height:{0}px\">", scaleHeight);
				for (int c = 0; c < columns.Count; c++)
				{
					if (columns[c].Hide) continue;
					string sort = columns[c].SortEnable ? "<a" + Area(AreaKind.Sort, c.ToString(), c.ToString()) + ">&#8597;</a> " : "";
					w.Write("<td valign=\"bottom\" style=\"width:{0}px;padding:0\"><div style=\"{1}\">{2}{3}</div></td>",
						columns[c].Width, CellStyle(columns[c].ColumnCell, columns[c].ColumnCell.CellRect.Height), sort, HttpUtility.HtmlEncode(columns[c].Title));
				}
				w.Write("<td style=\"padding:0\"><img src=\"{0}\" usemap=\"#{1}_scale\" border=\"0\" width=\"{2}\" height=\"{3}\" alt=\"\" title=\"{4:g} - {5:g}\"/>",
					ResourceUrl(Store(page, new Rectangle(left, 0, width, scaleHeight))), ClientID, width, scaleHeight, gantt.DateScaler.StartTime, gantt.DateScaler.StopTime);
				w.Write("<map name=\"{0}_scale\">", ClientID);
				// The scale image is split into four click zones. With a width of 800: 0-80 goes
				// earlier, 80-400 zooms out, 400-720 zooms in and 720-800 goes later.
				int tenth = width / 10;
				w.Write("<area shape=\"rect\" coords=\"0,0,{0},{1}\" title=\"earlier\"{2}/>", tenth, scaleHeight, Area(AreaKind.DateSubstract, "", ""));
				w.Write("<area shape=\"rect\" coords=\"{0},0,{1},{2}\" title=\"zoom out\"{3}/>", tenth, width / 2, scaleHeight, Area(AreaKind.ScaleDec, "", ""));
				w.Write("<area shape=\"rect\" coords=\"{0},0,{1},{2}\" title=\"zoom in\"{3}/>", width / 2, width - tenth, scaleHeight, Area(AreaKind.ScaleInc, "", ""));
				w.Write("<area shape=\"rect\" coords=\"{0},0,{1},{2}\" title=\"later\"{3}/>", width - tenth, width, scaleHeight, Area(AreaKind.DateAdd, "", ""));
				w.Write("</map></td></tr>");

				foreach (GridNode node in gantt.Grid.GridStructure.VisibleNodes)
				{
					GanttRowASP row;
					// Rows that DrawPage could not place end the table here.
					if (!byNode.TryGetValue(node, out row)) break;
					string key = NodeKey(node);
					row.Filename = Store(page, new Rectangle(left, row.Rect.Top, width, row.Rect.Height));
					for (int c = 0; c < columns.Count; c++)
					{
						if (columns[c].Hide) continue;
						string prefix = "";
						if (columns[c].Tree)
						{
							// The indent box has a fixed width, so text lines up whether or not
							// the node has a button.
							prefix = "<span style=\"display:inline-block;width:" + (node.SubLevel * TreeInset + 12) + "px\">";
							if (node.HasSubNodes)
								prefix += "<a" + Area(AreaKind.GridNodeButton, key, key) + ">" + (node.Expanded ? "&#8863;" : "&#8862;") + "</a>";
							prefix += "</span>";
						}
						StringWriter cellHtml = new StringWriter();
						WriteCell(new HtmlTextWriter(cellHtml), node.GetCell(c), row.Rect.Height, prefix);
						row.PreStr.Append(cellHtml.ToString());
					}
					GanttRow ganttRow = GanttRow.FromGridNode(node);
					for (int l = 0; l < ganttRow.Layers.Count; l++)
						for (int i = 0; i < ganttRow.Layers[l].Count; i++)
						{
							TimeItem item = ganttRow.Layers[l][i];
							Rectangle r = item.DrawRect();
							// Item rectangles are moved from page coordinates to row-image
							// coordinates, and items wholly left or right of the image are
							// skipped.
							r.Offset(-left, -row.Rect.Top);
							if (r.Right < 0 || r.Left > width) continue;
							TimeItemUserStringPrepareArgs prepare = new TimeItemUserStringPrepareArgs();
							prepare.ti = item;
							prepare.ClientSideTimeItem = new TimeItemClientData(key, l, i, item.Start, item.Stop, r);
							if (TimeItemUserStringPrepare != null)
								TimeItemUserStringPrepare(this, prepare);
							// The area and its click point are the item's visible part.
							Rectangle shown = Rectangle.FromLTRB(Math.Max(r.Left, 0), r.Top, Math.Min(r.Right, width), r.Bottom);
							// The click point sent is the middle of the item's visible part, so a
							// TimeItem click reaches RowClick like a click on the image at that
							// point.
							row.PreStr2.AppendFormat("<area shape=\"rect\" coords=\"{0},{1},{2},{3}\" title=\"{4:g} - {5:g}\"{6} data-item=\"{7}\"/>",
								shown.Left, shown.Top, shown.Right, shown.Bottom, item.Start, item.Stop,
								Area(AreaKind.TimeItem, key + "_" + l + "_" + i, key + "|" + (shown.Left + shown.Width / 2) + "|" + (shown.Top + shown.Height / 2)),
								HttpUtility.HtmlAttributeEncode(prepare.result ?? prepare.ClientSideTimeItem.ToString()));
						}
					// The image's onclick posts TimeItemRow with the click's offset inside the
					// image, which RowClick reads as x and y.
					row.PostStr.AppendFormat("<td style=\"padding:0\"><img src=\"{0}\" usemap=\"#{1}_{2}\" border=\"0\" width=\"{3}\" height=\"{4}\" alt=\"\" "
						+ "onclick=\"__doPostBack('{5}','TimeItemRow|{2}|'+event.offsetX+'|'+event.offsetY)\" {6}/><map name=\"{1}_{2}\">",
						ResourceUrl(row.Filename), ClientID, key, width, row.Rect.Height, UniqueID, AreaResult(AreaKind.TimeItemRow, key));
					// The areas gathered in PreStr2 are written after PostStr, which opens the
					// map, so they land inside it.
					w.Write("<tr style=\"height:{0}px\">{1}{2}{3}</map></td></tr>", row.Rect.Height, row.PreStr, row.PostStr, row.PreStr2);
				}
				w.Write("</table></div>");
			});
		}
		#endregion

		/// <summary>
		/// The page makes a new Gantt for each request; it is disposed of when the page unloads.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			if (settings != null)
				settings.Dispose();
			base.OnUnload(e);
		}
	}
}
