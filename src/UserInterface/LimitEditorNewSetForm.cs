/*
 * Collects the four values that identify a new limit set: two fixed drop-down lists for the models
 * and two text boxes for the versions. The constructor fills the lists, and InitializeComponent
 * must run before it because that is where the combo boxes are created. OK runs buttonOK_Click,
 * which fills the properties only when parsing succeeds. Cancel closes the dialog through the
 * button's own DialogResult and leaves the properties unset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
	/// <summary>
	/// Asks for the device model, tester model, software version and hardware index of a new
	/// limit set. The values are read from the properties after ShowDialog returned OK; they are
	/// set only then. Unknown models are not offered, because the limit file stores only the
	/// known ones.
	/// </summary>
	public class LimitEditorNewSetForm : System.Windows.Forms.Form
	{
		public DeviceModel Model { get; private set; }

		public TesterModel TesterModel { get; private set; }

		public SwVersion SwVersion { get; private set; }

		public BeaconHwVersion HwVersion { get; private set; }

		public LimitEditorNewSetForm()
		{
			InitializeComponent();

			comboBoxModel.Items.AddRange(new object[] { DeviceModel.Pulse, DeviceModel.Element });
			// Selecting the first entry means SelectedItem is set from the start. The DropDownList
			// style then keeps it from being cleared, so the casts in buttonOK_Click never meet
			// null.
			comboBoxModel.SelectedIndex = 0;
			comboBoxTesterModel.Items.AddRange(new object[] { TesterModel.Tester_1_0, TesterModel.Tester_2_0 });
			comboBoxTesterModel.SelectedIndex = 0;
		}

		/// <summary>
		/// The software version is read as the limit file reads it: major and minor separated by
		/// '.' or ',', e.g. "3.02". The hardware version is the hardware index, e.g. "2". With an
		/// entry that does not parse, the dialog stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// For example, "3.02" gives the parts "3" and "02", so major is 3 and minor is 2,
			// which is the same result as "3.2". "3.0.1" gives three parts and is refused.
			string[] swStr = textBoxSwVersion.Text.Trim().Split(new char[] { '.', ',' });
			ushort swMajor = 0;
			ushort swMinor = 0;
			int hwIndex;

			if ((swStr.Length != 2) || !ushort.TryParse(swStr[0], out swMajor) || !ushort.TryParse(swStr[1], out swMinor) ||
				!int.TryParse(textBoxHwVersion.Text.Trim(), out hwIndex))
			{
				MessageBox.Show(MultiLang.ml.ml_string(361, "Some entered data is not valid. Please check all settings."), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Model = (DeviceModel)comboBoxModel.SelectedItem;
			TesterModel = (TesterModel)comboBoxTesterModel.SelectedItem;
			SwVersion = new SwVersion(swMajor, swMinor);
			HwVersion = new BeaconHwVersion(hwIndex);

			// buttonOK has no DialogResult of its own. The OK result is therefore set here, only
			// after every value parsed, and ShowDialog returns it.
			DialogResult = DialogResult.OK;
			Close();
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
			this.labelModel = new System.Windows.Forms.Label();
			this.comboBoxModel = new System.Windows.Forms.ComboBox();
			this.labelTesterModel = new System.Windows.Forms.Label();
			this.comboBoxTesterModel = new System.Windows.Forms.ComboBox();
			this.labelSwVersion = new System.Windows.Forms.Label();
			this.textBoxSwVersion = new System.Windows.Forms.TextBox();
			this.labelHwVersion = new System.Windows.Forms.Label();
			this.textBoxHwVersion = new System.Windows.Forms.TextBox();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelModel
			// 
			this.labelModel.Location = new System.Drawing.Point(12, 15);
			this.labelModel.Name = "labelModel";
			this.labelModel.Size = new System.Drawing.Size(120, 21);
			this.labelModel.Text = MultiLang.ml.ml_string(117, "Device type");
			this.labelModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxModel
			// 
			this.comboBoxModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxModel.Location = new System.Drawing.Point(140, 15);
			this.comboBoxModel.Name = "comboBoxModel";
			this.comboBoxModel.Size = new System.Drawing.Size(140, 21);
			this.comboBoxModel.TabIndex = 0;
			// 
			// labelTesterModel
			// 
			this.labelTesterModel.Location = new System.Drawing.Point(12, 45);
			this.labelTesterModel.Name = "labelTesterModel";
			this.labelTesterModel.Size = new System.Drawing.Size(120, 21);
			this.labelTesterModel.Text = MultiLang.ml.ml_string(1100, "Tester");
			this.labelTesterModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxTesterModel
			// 
			this.comboBoxTesterModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTesterModel.Location = new System.Drawing.Point(140, 45);
			this.comboBoxTesterModel.Name = "comboBoxTesterModel";
			this.comboBoxTesterModel.Size = new System.Drawing.Size(140, 21);
			this.comboBoxTesterModel.TabIndex = 1;
			// 
			// labelSwVersion
			// 
			this.labelSwVersion.Location = new System.Drawing.Point(12, 75);
			this.labelSwVersion.Name = "labelSwVersion";
			this.labelSwVersion.Size = new System.Drawing.Size(120, 21);
			this.labelSwVersion.Text = MultiLang.ml.ml_string(780, "Software version");
			this.labelSwVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxSwVersion
			// 
			this.textBoxSwVersion.Location = new System.Drawing.Point(140, 75);
			this.textBoxSwVersion.Name = "textBoxSwVersion";
			this.textBoxSwVersion.Size = new System.Drawing.Size(140, 20);
			this.textBoxSwVersion.TabIndex = 2;
			// 
			// labelHwVersion
			// 
			this.labelHwVersion.Location = new System.Drawing.Point(12, 105);
			this.labelHwVersion.Name = "labelHwVersion";
			this.labelHwVersion.Size = new System.Drawing.Size(120, 21);
			this.labelHwVersion.Text = MultiLang.ml.ml_string(773, "Hardware version");
			this.labelHwVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxHwVersion
			// 
			this.textBoxHwVersion.Location = new System.Drawing.Point(140, 105);
			this.textBoxHwVersion.Name = "textBoxHwVersion";
			this.textBoxHwVersion.Size = new System.Drawing.Size(140, 20);
			this.textBoxHwVersion.TabIndex = 3;
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.Location = new System.Drawing.Point(124, 10);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = MultiLang.ml.ml_string(95, "OK");
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(205, 10);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = MultiLang.ml.ml_string(1101, "Cancel");
			this.buttonCancel.UseVisualStyleBackColor = false;
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(292, 43);
			// 
			// LimitEditorNewSetForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 183);
			this.Controls.Add(this.labelModel);
			this.Controls.Add(this.comboBoxModel);
			this.Controls.Add(this.labelTesterModel);
			this.Controls.Add(this.comboBoxTesterModel);
			this.Controls.Add(this.labelSwVersion);
			this.Controls.Add(this.textBoxSwVersion);
			this.Controls.Add(this.labelHwVersion);
			this.Controls.Add(this.textBoxHwVersion);
			this.Controls.Add(this.panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LimitEditorNewSetForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = MultiLang.ml.ml_string(1102, "New limit set");
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Label labelModel;
		private ComboBox comboBoxModel;
		private Label labelTesterModel;
		private ComboBox comboBoxTesterModel;
		private Label labelSwVersion;
		private TextBox textBoxSwVersion;
		private Label labelHwVersion;
		private TextBox textBoxHwVersion;
		private Panel panelButtons;
		private Button buttonOK;
		private Button buttonCancel;
	}
}
