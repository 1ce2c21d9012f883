/*
 * Declares delegate signatures whose handlers receive a Gantt_ASP and an argument object, plus
 * AreaKind, which lists kinds of areas such as time items, scale and date steps, grid node
 * buttons, client-side move and resize, and sorting.
 */
using MelriLia.GTP;
using System.Web.UI.WebControls;

namespace MelriLia.GTP.WEB
{
    public delegate void AreaAttributeEvent(Gantt_ASP aGantt, AreaAttributeEventArgs e);

    public enum AreaKind
    {
        TimeItem, TimeItemRow, ScaleInc, ScaleDec, DateAdd, DateSubstract, GridNodeButton, TimeItemClientMove,
        TimeItemClientResize, Sort
    }

    public delegate void CellContentTuningEvent(Gantt_ASP aGantt, CellContentTuningArgs e);

    public delegate void CellDivAttributesStringEvent(Gantt_ASP aGantt, CellDivArgs e);

    public delegate void FontResizeEvent(Gantt_ASP aGantt, CalcFontDifferenceArgs e);

    public delegate void GanttRowClickEvent(Gantt_ASP aGantt, GanttRowClickEventArgs e);

    /// <summary>
    /// The URL is passed by ref, so a handler can replace it with its own value.
    /// </summary>
    public delegate void GetResourceEvent(Gantt_ASP aGantt, string id, ref string theResourceUrl);

    public delegate void TimeItemUserStringPrepareEvent(Gantt_ASP aGantt, TimeItemUserStringPrepareArgs e);
}
