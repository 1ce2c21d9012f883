using System;
using System.Drawing;

namespace MelriLiaAjax
{
	/// <summary>
	/// The client-side copy of a time item that Gantt_ASP writes with the item's area: its row's key,
	/// its layer and index in that row, its times and its rectangle in the row's image.
	/// </summary>
	public class TimeItemClientData
	{
		public string RowKey;
		public int Layer;
		public int Index;
		public DateTime Start;
		public DateTime Stop;
		public Rectangle Rect;

		public TimeItemClientData(string rowKey, int layer, int index, DateTime start, DateTime stop, Rectangle rect)
		{
			RowKey = rowKey;
			Layer = layer;
			Index = index;
			Start = start;
			Stop = stop;
			Rect = rect;
		}

		/// <summary>
		/// The form in which the page's script reads it: row key, layer, index, start and stop ticks,
		/// and the rectangle's left, top, right and bottom, separated by '|'.
		/// </summary>
		public override string ToString()
		{
			return string.Join("|", new object[] { RowKey, Layer, Index, Start.Ticks, Stop.Ticks, Rect.Left, Rect.Top, Rect.Right, Rect.Bottom });
		}
	}
}
