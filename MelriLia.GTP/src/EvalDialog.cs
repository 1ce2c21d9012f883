/*
 * Shows a modal dialog that reports an evaluation state and collects a serial number and key,
 * which it keeps in static fields for the rest of the program to read. ShowIt builds the form,
 * puts the given text in the state label, blocks in ShowDialog, then copies both text boxes into
 * the statics after the form closes. A button and a link open web pages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace MelriLia.GTP
{
  public class EvalDialog : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private LinkLabel linkLabel1;
    private Timer timer1;
    private Label StateLabel;
    private Button CloseButton;
    private TextBox SerialNoText;
    private Button button1;
    private TextBox KeyText;
    private Label label3;
    private Label label2;
    
    /// <summary>
    /// These stay null until ShowIt has run once. Each call overwrites them, even with the
    /// placeholder text if the user typed nothing.
    /// </summary>
    private static string serial;
    private static string key;
    public static string Serial
    {
      get
      {
        return serial;
      }
    }
    public static string Key
    {
      get
      {
        return key;
      }
    }
    
    public static void ShowIt(string aCurrentState)
    {
      EvalDialog Dlg = new EvalDialog();
      Dlg.StateLabel.Text = aCurrentState;
      Dlg.ShowDialog();
      // Reading the text boxes after ShowDialog returns works because closing a modal form hides
      // it without disposing its controls.
      serial = Dlg.SerialNoText.Text;
      key = Dlg.KeyText.Text;
    }

    public EvalDialog()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

		#region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EvalDialog));
      this.linkLabel1 = new System.Windows.Forms.LinkLabel();
      this.StateLabel = new System.Windows.Forms.Label();
      this.CloseButton = new System.Windows.Forms.Button();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.SerialNoText = new System.Windows.Forms.TextBox();
      this.button1 = new System.Windows.Forms.Button();
      this.KeyText = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.SuspendLayout();

      this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
      this.linkLabel1.Location = new System.Drawing.Point(544, 136);
      this.linkLabel1.Name = "linkLabel1";
      this.linkLabel1.Size = new System.Drawing.Size(88, 16);
      this.linkLabel1.TabIndex = 8;
      this.linkLabel1.TabStop = true;
      this.linkLabel1.Text = "melriLia.com";
      this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);

      this.StateLabel.BackColor = System.Drawing.Color.Transparent;
      this.StateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.StateLabel.ForeColor = System.Drawing.Color.Maroon;
      this.StateLabel.Location = new System.Drawing.Point(8, 160);
      this.StateLabel.Name = "StateLabel";
      this.StateLabel.Size = new System.Drawing.Size(512, 24);
      this.StateLabel.TabIndex = 2;
      this.StateLabel.Text = "label1";

      this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.CloseButton.Location = new System.Drawing.Point(544, 160);
      this.CloseButton.Name = "CloseButton";
      this.CloseButton.Size = new System.Drawing.Size(88, 24);
      this.CloseButton.TabIndex = 0;
      this.CloseButton.Text = "Close";
      this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

      this.SerialNoText.Location = new System.Drawing.Point(432, 16);
      this.SerialNoText.Name = "SerialNoText";
      this.SerialNoText.Size = new System.Drawing.Size(200, 20);
      this.SerialNoText.TabIndex = 4;
      this.SerialNoText.Text = "<paste your serial number here>";
      this.SerialNoText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.button1.Location = new System.Drawing.Point(8, 112);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(120, 32);
      this.button1.TabIndex = 1;
      this.button1.Text = "Get now!";
      this.button1.Click += new System.EventHandler(this.button1_Click);

      this.KeyText.Location = new System.Drawing.Point(432, 40);
      this.KeyText.Name = "KeyText";
      this.KeyText.Size = new System.Drawing.Size(200, 20);
      this.KeyText.TabIndex = 10;
      this.KeyText.Text = "<paste your key here>";
      this.KeyText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(376, 40);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(48, 16);
      this.label3.TabIndex = 7;
      this.label3.Text = "Key:";
      this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Location = new System.Drawing.Point(368, 16);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(56, 16);
      this.label2.TabIndex = 6;
      this.label2.Text = "Serial no:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;

      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackgroundImage = ((System.Drawing.Bitmap)(resources.GetObject("$this.BackgroundImage")));
      this.ClientSize = new System.Drawing.Size(656, 190);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.label2,
                    this.label3,
                    this.KeyText,
                    this.button1,
                    this.SerialNoText,
                    this.CloseButton,
                    this.StateLabel,
                    this.linkLabel1});
      this.Name = "EvalDialog";
      this.Text = "EvalDialog";
      this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// CloseButton's DialogResult alone already ends the modal loop.
    /// </summary>
    private void CloseButton_Click(object sender, System.EventArgs e)
    {
      Close();
    }

    private void EvalDialog_Resize(object sender, System.EventArgs e)
    {
    }

    private void button1_Click(object sender, System.EventArgs e)
    {
      System.Diagnostics.Process.Start("http://www.melrilia.com/sales.htm");
    }

    private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start("http://www.melrilia.com");
    }

    private void timer1_Tick(object sender, System.EventArgs e)
    {
    }
  }
}
