/*
 * Dialog that records why a beacon function test could not be run: the user picks exactly one
 * failure cause and types the device serial number, and the OK button writes matching results into
 * the BeaconFunctionTestResult given to the constructor. The three causes map onto three test
 * stages in order: startup, then firmware, then W-LINK visibility. The form closes only after a
 * cause is selected and the serial is exactly 10 characters long. Otherwise it shows a localized
 * error and stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
    public class FunctionTestImpossibleForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Result object that buttonOK_Click fills in. It is set after InitializeComponent and is
        /// not checked for null.
        /// </summary>
        TaldaLia.Device.BeaconFunctionTestResult beaconFunctionTestResult;

        public FunctionTestImpossibleForm(TaldaLia.Device.BeaconFunctionTestResult beaconFunctionTestResult)
        {
            InitializeComponent();
            this.beaconFunctionTestResult = beaconFunctionTestResult;
        }

        private void labelSerialNumber_Click(object sender, EventArgs e)
        {

        }

        private void radioButtonNoFirmware_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Causes are checked in a fixed order, and the first checked one wins. The stage that
        /// failed is marked Failed, earlier stages Passed, and later ones None because they were
        /// never reached. For example, radioButtonNoFirmware gives DeviceStartup Passed, Firmware
        /// Failed and WlinkVisible None.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if(radioButtonCauseNoWlinkMenu.Checked)
            {
                beaconFunctionTestResult.DeviceStartup = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Passed;
                beaconFunctionTestResult.Firmware = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Passed;
                beaconFunctionTestResult.WlinkVisible = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Failed;
            }
            else if(radioButtonNoFirmware.Checked)
            {
                beaconFunctionTestResult.DeviceStartup = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Passed;
                beaconFunctionTestResult.Firmware = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Failed;
                beaconFunctionTestResult.WlinkVisible = TaldaLia.Device.BeaconFunctionTestResult.TestResults.None;
            }
            else if (radioButtonNoStartup.Checked)
            {
                beaconFunctionTestResult.DeviceStartup = TaldaLia.Device.BeaconFunctionTestResult.TestResults.Failed;
                beaconFunctionTestResult.Firmware = TaldaLia.Device.BeaconFunctionTestResult.TestResults.None;
                beaconFunctionTestResult.WlinkVisible = TaldaLia.Device.BeaconFunctionTestResult.TestResults.None;
            }
            else
            {
                // With no cause selected, nothing is written and the form stays open.
                MessageBox.Show(MultiLang.ml.ml_string(670, "No field selected!"), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Only the length is checked, so any 10 characters pass, spaces included. If this
            // fails, the three stage results above are already written but BeaconSerialNumber is
            // not, and the form stays open.
            if(textBoxSerial.Text.Length == 10)
            {
                beaconFunctionTestResult.BeaconSerialNumber = textBoxSerial.Text;
            }
            else
            {
                MessageBox.Show(MultiLang.ml.ml_string(671, "Invalid serial number!"), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }


            // Reached only when both a cause and a 10-character serial were accepted.
            Close();
        }

        #region Windows-Form-Designer support

        private System.ComponentModel.IContainer components;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionTestImpossibleForm));
            this.groupBoxCause = new System.Windows.Forms.GroupBox();
            this.radioButtonNoFirmware = new System.Windows.Forms.RadioButton();
            this.radioButtonNoStartup = new System.Windows.Forms.RadioButton();
            this.radioButtonCauseNoWlinkMenu = new System.Windows.Forms.RadioButton();
            this.groupBoxSerial = new System.Windows.Forms.GroupBox();
            this.pictureBoxSerial = new System.Windows.Forms.PictureBox();
            this.textBoxSerial = new System.Windows.Forms.TextBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.groupBoxCause.SuspendLayout();
            this.groupBoxSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSerial)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxCause
            // 
            resources.ApplyResources(this.groupBoxCause, "groupBoxCause");
            this.groupBoxCause.Controls.Add(this.radioButtonNoFirmware);
            this.groupBoxCause.Controls.Add(this.radioButtonNoStartup);
            this.groupBoxCause.Controls.Add(this.radioButtonCauseNoWlinkMenu);
            this.groupBoxCause.Name = "groupBoxCause";
            this.groupBoxCause.TabStop = false;
            // 
            // radioButtonNoFirmware
            // 
            resources.ApplyResources(this.radioButtonNoFirmware, "radioButtonNoFirmware");
            this.radioButtonNoFirmware.Name = "radioButtonNoFirmware";
            this.radioButtonNoFirmware.TabStop = true;
            this.radioButtonNoFirmware.UseVisualStyleBackColor = true;
            this.radioButtonNoFirmware.CheckedChanged += new System.EventHandler(this.radioButtonNoFirmware_CheckedChanged);
            // 
            // radioButtonNoStartup
            // 
            resources.ApplyResources(this.radioButtonNoStartup, "radioButtonNoStartup");
            this.radioButtonNoStartup.Name = "radioButtonNoStartup";
            this.radioButtonNoStartup.TabStop = true;
            this.radioButtonNoStartup.UseVisualStyleBackColor = true;
            // 
            // radioButtonCauseNoWlinkMenu
            // 
            resources.ApplyResources(this.radioButtonCauseNoWlinkMenu, "radioButtonCauseNoWlinkMenu");
            this.radioButtonCauseNoWlinkMenu.Name = "radioButtonCauseNoWlinkMenu";
            this.radioButtonCauseNoWlinkMenu.TabStop = true;
            this.radioButtonCauseNoWlinkMenu.UseVisualStyleBackColor = true;
            // 
            // groupBoxSerial
            // 
            resources.ApplyResources(this.groupBoxSerial, "groupBoxSerial");
            this.groupBoxSerial.Controls.Add(this.pictureBoxSerial);
            this.groupBoxSerial.Controls.Add(this.textBoxSerial);
            this.groupBoxSerial.Name = "groupBoxSerial";
            this.groupBoxSerial.TabStop = false;
            // 
            // pictureBoxSerial
            // 
            resources.ApplyResources(this.pictureBoxSerial, "pictureBoxSerial");
            this.pictureBoxSerial.Image = global::TaldaLia.Properties.Resources.sticker_serial;
            this.pictureBoxSerial.Name = "pictureBoxSerial";
            this.pictureBoxSerial.TabStop = false;
            // 
            // textBoxSerial
            // 
            resources.ApplyResources(this.textBoxSerial, "textBoxSerial");
            this.textBoxSerial.Name = "textBoxSerial";
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.ForeColor = System.Drawing.Color.Red;
            this.labelInfo.Name = "labelInfo";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Name = "panelButtons";
            // 
            // FunctionTestImpossibleForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.groupBoxSerial);
            this.Controls.Add(this.groupBoxCause);
            this.Controls.Add(this.panelButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FunctionTestImpossibleForm";
            this.groupBoxCause.ResumeLayout(false);
            this.groupBoxSerial.ResumeLayout(false);
            this.groupBoxSerial.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSerial)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox groupBoxCause;
        private RadioButton radioButtonCauseNoWlinkMenu;
        private RadioButton radioButtonNoFirmware;
        private RadioButton radioButtonNoStartup;
        private Panel panelButtons;
        private Button buttonOK;
        private GroupBox groupBoxSerial;
        private TextBox textBoxSerial;
        private Label labelInfo;
        private PictureBox pictureBoxSerial;


    }
}
