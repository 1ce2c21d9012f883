/*
 * A cell content whose height, drawing and editing are all handed to hooks on the owner's
 * GridControl, while it tracks whether an edit is running. Keyboard edits start only when
 * DoBeforeEditEvent allows them. Mouse edits let the grid control set the edit flag through its
 * out parameter.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MelriLia.GTP
{
	public class CustomCell : ContentEntity
	{
		internal CustomCell(Cell owner)
		{
			this.owner=owner;
		}

		internal override int GetDesiredSize(Graphics g,Rectangle cellContentRect)
		{
			return cellContentRect.Width;
		}

		internal override int Height(Graphics g)
		{
			return owner.GridControl._CustomCellHeight(this, g);
		}

		private bool inEdit=false;
		public bool InEdit{get{return inEdit;}}

		internal override void Draw(Graphics g, Rectangle r)
		{
			owner.GridControl._CustomCellDraw(this,g,r);
		}

		internal override void Edit(MouseEventArgs me)
		{
			owner.GridControl._CustomCellEditStartByMouse(this, me, out inEdit);
		}

		internal override void Edit(char c)
		{
			if (DoBeforeEditEvent())
			{
				inEdit=true;
				owner.GridControl._CustomCellEditStartByKey(this, c);
			}
		}

		/// <summary>
		/// The InEndEdit guard blocks reentry while an end edit is in progress. The finally block
		/// clears the edit state even when the before-end-edit event declines or the hook throws.
		/// </summary>
		internal override void EndEdit()
		{
			if (InEndEdit() == false)
				if (InEdit)
				{
					EnterEndEdit();
					try
					{
						if (DoBeforeEndEditEvent())
						{
							owner.GridControl._CustomCellEndEdit(this);
						}
					}
					finally
					{
						inEdit=false;
						LeaveEndEdit();
					}
				}
		}
	}




}
