/*
 * A borderless, topmost popup that suggests completions for the grid's text editor. AutoPopulate
 * collects the distinct cell values in the focused column that extend the typed text, and it
 * stores the grid it was given. Step moves the selection with the arrow keys, and CurrentValue
 * reads the selection. While the popup is visible, a 500 ms timer keeps it under the focused cell
 * and hands focus back to the editor. Hiding the popup drops the stored grid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace MelriLia.GTP
{
  // *****************************************************************
  /// <summary>
  /// List of values in Combobox
  /// </summary>
  public class EditPickValueWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.ListBox listBox;
		private bool containsValues;
		private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Holds the matches from the last AutoPopulate. It is null until that first call, which is why
    /// Step checks it.
    /// </summary>
    private ArrayList aList = null;
    private Grid gridMemory = null;

    internal EditPickValueWindow()
		{
			InitializeComponent();
 		}

    	/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.listBox = new System.Windows.Forms.ListBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// listBox
			// 
			this.listBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBox.Location = new System.Drawing.Point(0, 0);
			this.listBox.Name = "listBox";
			this.listBox.ScrollAlwaysVisible = true;
			this.listBox.Size = new System.Drawing.Size(307, 299);
			this.listBox.TabIndex = 0;
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// EditPickValueWindow
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(307, 301);
			this.ControlBox = false;
			this.Controls.Add(this.listBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditPickValueWindow";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "EditPickValue";
			this.TopMost = true;
			this.VisibleChanged += new System.EventHandler(this.EditPickValueWindow_VisibleChanged);
			this.GotFocus += new System.EventHandler(this.EditPickValueWindow_GotFocus);
			this.Activated += new System.EventHandler(this.EditPickValueWindow_Activated);
			this.ResumeLayout(false);
		}

    /// <summary>
    /// checks, which strings in the grid fit to actual what the user has typed 
    /// so far into editbox and displays this in a listbox where the entry
    /// can be selcted
    /// </summary>
    /// <param name="aGrid">the Grid object whose current editor is inspected</param>
    public void AutoPopulate(Grid aGrid)
    {      
      this.listBox.BeginUpdate();      
      gridMemory = aGrid;
      try 
      {
        // Saved so the same position can be reselected after the list is rebound.
        int iStored = listBox.SelectedIndex;
        aList = new ArrayList();  
       
        if (aGrid.CurrentEditor is System.Windows.Forms.TextBox)
        {
          string selText = (aGrid.CurrentEditor as System.Windows.Forms.TextBox).Text;
          // Blank or whitespace-only text leaves the list empty, so ContainsValues becomes false.
          if (selText.Trim() != "")
          {
            int ColumnIndex = aGrid.GridStructure.FocusedCell.Column.Index;
            // Walks every node in NextNode order, starting from the first root node, until
            // NextNode returns null.
            for (GridNode gridNode = aGrid.GridStructure.RootNodes[0] ; gridNode != null ; gridNode = aGrid.GridStructure.NextNode(gridNode))
            {
              object objContent = gridNode.GetCell(ColumnIndex).Content.Value;
              if (objContent != null)             
              {
                string cellText  = gridNode.GetCell(ColumnIndex).Content.Value.ToString();
                // Matching is case-sensitive. For example, typing "Ma" against cells "Ma", "Max",
                // "Max" and "Mark" yields ["Max", "Mark"]: the exact match and the duplicate are
                // skipped.
                if (cellText.StartsWith(selText)) 
                {                
                  if (cellText != selText && aList.IndexOf(cellText) == -1)
                    aList.Add(cellText);
                }
                          
              }        
            }        
          }      

          listBox.DataSource = aList;

          // reselect previous entry, if possible
          if (aList.Count > iStored)
            listBox.SelectedIndex = iStored;


          // Updated only when the editor is a TextBox. Otherwise the previous value and the old
          // list stay in place.
          containsValues = aList.Count != 0;
        }
      }
      finally 
      {
        // Placed in finally so it always pairs with BeginUpdate, even if reading a cell throws.
        listBox.EndUpdate();
      }
    }
    
    /// <summary>
    /// returns true, when this Editor contains at minimum one Entry
    /// </summary>
    public bool ContainsValues
    {
      get { return containsValues; }
    }

    /// <summary>
    /// returns the current value as string
    /// </summary>
    /// <returns></returns>
    internal string CurrentValue()
    {
      return listBox.SelectedItem as string;
    }

    /// <summary>
    /// moves the entry one entry up/down depending on the KeyCode
    /// </summary>
    /// <param name="aKeyCode"></param>
    internal void Step(Keys aKeyCode)
    {
      if (aKeyCode == Keys.Up)
      {
        // Up stops at the first entry.
        if (listBox.SelectedIndex > 0)
          listBox.SelectedIndex -= 1;
      }
      if (aKeyCode == Keys.Down)
      {
        // Down stops at the last match.
        if (aList != null && listBox.SelectedIndex < aList.Count - 1)
          listBox.SelectedIndex += 1;
      }
    }

    private void timer1_Tick(object sender, System.EventArgs e)
    {
      if (gridMemory != null && gridMemory.GridStructure.FocusedCell != null)
      {
        // Converts the bottom-left corner of the focused cell to screen coordinates, so the popup
        // sits directly below the cell.
        this.Location = gridMemory.PointToScreen(new Point(gridMemory.GridStructure.FocusedCell.Content.LimitRect.Left, 
                                                           gridMemory.GridStructure.FocusedCell.Content.LimitRect.Bottom));
        // Returns focus to the editor so that keystrokes keep going there and not into the popup.
        if (gridMemory.CurrentEditor is System.Windows.Forms.Control)
        {
          (gridMemory.CurrentEditor as System.Windows.Forms.Control).Focus();        
        }
      }

    }

    private void EditPickValueWindow_VisibleChanged(object sender, System.EventArgs e)
    {
      // The timer runs only while the popup is shown. Clearing the grid on hide keeps later ticks
      // from repositioning against a stale grid.
      timer1.Enabled = this.Visible;
      if (!this.Visible) 
        gridMemory = null;
    }

    private void EditPickValueWindow_GotFocus(object sender, System.EventArgs e)
    {
    
    }

    private void EditPickValueWindow_Activated(object sender, System.EventArgs e)
    {
    
    }
	}
}
