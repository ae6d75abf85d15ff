using System;
using System.Drawing;
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
	/// <summary>
	/// Tells the user that no valid limit file was found, so the function test cannot go on. The
	/// function test step forms show it, abort the test and close after it.
	/// </summary>
	public class NoValidLimitFileForm : System.Windows.Forms.Form
	{
		public NoValidLimitFileForm()
		{
			InitializeComponent();
		}

		#region Windows-Form-Designer support

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Controls are created here in code only; the form uses no resources.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo = new System.Windows.Forms.Label();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonOK = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelInfo.ForeColor = System.Drawing.Color.Red;
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Padding = new System.Windows.Forms.Padding(12);
			this.labelInfo.Text = MultiLang.ml.ml_string(1103, "No valid limit file was found, so the function test cannot be carried out.\r\n\r\nPlease install a valid limit file and try again.");
			this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(305, 10);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = MultiLang.ml.ml_string(95, "OK");
			this.buttonOK.UseVisualStyleBackColor = false;
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(392, 43);
			// 
			// NoValidLimitFileForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(392, 153);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NoValidLimitFileForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = MultiLang.ml.ml_string(128, "Error");
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private Label labelInfo;
		private Panel panelButtons;
		private Button buttonOK;
	}
}
