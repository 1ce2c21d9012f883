/*
 * Holds a link between a start and a target TimeItem, together with its drawing settings. The
 * internal constructor sets start, target and the owning collection once, and nothing changes them
 * afterwards. Setting the draw style, width or color repaints the owner's Gantt time item area,
 * while the link style and user reference are only stored.
 */
using System.Drawing;

namespace MelriLia.GTP
{
	public class TimeItemLink
	{
		private TimeItemLinks timeItemLinks;
		private TimeItem start;
		private TimeItemLinkStyle timeItemLinkStyle;
		private TimeItem target;
		private int width=1;
		private Color color = Color.Black;
		private TimeItemLinkDrawStyle timeItemLinkDrawStyle;


		
		public TimeItemLinkStyle TimeItemLinkStyle
		{
			set{timeItemLinkStyle = value;}
			get {return timeItemLinkStyle;}
		}

		public TimeItem Start
		{
			get {return start;}
		}
		
		public TimeItem Target
		{
			get {return target;}
		}
		
		
		public TimeItemLinkDrawStyle TimeItemLinkDrawStyle
		{
			set
			{
				timeItemLinkDrawStyle = value;
				Invalidate();
			}
			get {return timeItemLinkDrawStyle;}
		}

		public int Width
		{
			set{width = value; Invalidate();} 
			get {return width;}
		}

		public Color Color
		{
			set{color = value; Invalidate();}
			get {return color;}
		}

		/// <summary>
		/// A link with no owner keeps its new values but asks for no repaint.
		/// </summary>
		private void Invalidate()
		{
			if (timeItemLinks != null) timeItemLinks.gantt.TimeItemArea.Invalidate();
		}


		private object userReference;
		public object UserReference
		{
			set{userReference = value;}
			get {return userReference;}
		}


		internal TimeItemLink(TimeItemLinks owner, TimeItem aStart, TimeItem aTarget) 
		{
			timeItemLinks = owner;
			start = aStart;
			target = aTarget;
		}
	}
}
