using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	/// <summary>
	/// The Gantt's mouse handling in the time item area (MouseUp is in Gantt.cs) and its collision
	/// detection switches.
	/// </summary>
	public partial class Gantt
	{
		bool turnOffAllCollisionDetect = false;
		bool collisionDetectionSyncron = false;

		/// <summary>
		/// When true no row runs collision detection.
		/// </summary>
		public bool TurnOffAllCollisionDetect
		{
			get{return turnOffAllCollisionDetect;}
			set{turnOffAllCollisionDetect=value;}
		}

		/// <summary>
		/// When true collision detection runs on the calling thread, so its results are there when the
		/// change that caused it returns; otherwise it runs in the background.
		/// </summary>
		public bool CollisionDetectionSyncron
		{
			get{return collisionDetectionSyncron;}
			set{collisionDetectionSyncron=value;}
		}

		/// <summary>
		/// Selects the time item under the mouse (Ctrl toggles it, empty space clears the selection)
		/// and starts a move, a resize at an item's edge, or in link-create mode a link.
		/// </summary>
		protected void TimeItemArea_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseDownPoint = new Point(e.X,e.Y);
			mouseMovePoint = mouseDownPoint;
			mouseDownTime = DateScaler.PixelToTime(e.X);
			if (e.Button!=MouseButtons.Left) return;
			TimeItemArea.Focus();
			TimeItem timeItem = TimeItemFromPoint(e.X,e.Y);
			if (linkCreateMode)
			{
				if (timeItem!=null)
				{
					SetMouseMoveKind(MouseMoveKind.linkCreate);
					TimeItemArea.DrawForeground=true;
				}
				return;
			}
			UpdateMultiSelect(timeItem);
			if (timeItem==null || !timeItem.Selected) return;
			FocusedTimeItem=timeItem;
			MouseMoveKind kind = MouseMoveKind.move;
			Cursor cursor = Cursors.Default;
			IsResize(e,timeItem.DrawRect(),ref kind,ref cursor,timeItem);
			if (!CheckOnBeforeMove(timeItem,e.X,e.Y)) return;
			SetMouseMoveKind(kind);
			TimeItemArea.DrawForeground=true;
		}

		/// <summary>
		/// During a drag it redraws the preview; otherwise it reports the hovered time item and shows
		/// the resize cursor at an item's resizable edges.
		/// </summary>
		protected void TimeItemArea_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseMovePoint = new Point(e.X,e.Y);
			if (MouseMoveKind!=MouseMoveKind.none)
			{
				TimeItemArea.Refresh();
				return;
			}
			TimeItem timeItem = TimeItemFromPoint(e.X,e.Y);
			Cursor cursor = Cursors.Default;
			if (timeItem!=null)
			{
				if (OnTimeItem_Hoover!=null)
				{
					TimeItemEventArgs args = new TimeItemEventArgs();
					args.TimeItem=timeItem;
					args.x=e.X;args.y=e.Y;
					OnTimeItem_Hoover(this,args);
				}
				MouseMoveKind kind = MouseMoveKind.none;
				if (linkCreateMode) cursor = Cursors.Cross;
				else IsResize(e,timeItem.DrawRect(),ref kind,ref cursor,timeItem);
			}
			if (TimeItemArea.Cursor!=cursor) TimeItemArea.Cursor=cursor;
		}

		/// <summary>
		/// Escape cancels a drag.
		/// </summary>
		void TimeItemArea_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode==Keys.Escape && MouseMoveKind!=MouseMoveKind.none)
			{
				MouseMoveCancel();
				TimeItemArea.DrawForeground=false;
			}
		}
	}
}
