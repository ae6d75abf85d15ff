/*
 * Shows the current license level read from the dongle and lets the user either activate a new
 * license string or drop back to the Basic level. The form has two states. setGuiNormal shows the
 * group of choice buttons, and setGuiEnteringNew shows the activation control with Back and
 * Activate, each toggling the same controls the opposite way. Activation validates the entered
 * text, writes it to license.lic and resets the stored agreement flag, so the disclaimer form's
 * check applies again. Using Basic deletes that file instead. Both paths ask for an application
 * restart and close the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using MultiLang;

using TaldaLia.Control;
using TaldaLia.Auxiliary;

namespace TaldaLia.UserInterface
{
    public class LicenseForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Source of ActiveDongle, read both when setting the normal state and when labelling the
        /// current level on Load.
        /// </summary>
        private MeltafenControl meltafenControl;
        private System.ComponentModel.IContainer components;
        private QLicense.Windows.Controls.LicenseActivateControl licActCtrl;
        private System.Windows.Forms.Label labelCurrentLicense;
        private System.Windows.Forms.ToolTip toolTipLicInfo;
        private System.Windows.Forms.PictureBox pictureBoxLicInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonUseBasic;
        private System.Windows.Forms.Button buttonActivateNew;
        private System.Windows.Forms.Button buttonBackToNormal;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonActivate;

        /// <summary>
        /// The caller must set this before the form loads, because LicenseForm_Load hands it to the
        /// activation control. The getter is private, so only this form reads it back.
        /// </summary>
        public byte[] CertificatePublicKeyData
        {
            private get; set;
        }

        public LicenseForm(MeltafenControl meltafenControl)
        {
            InitializeComponent();

            this.meltafenControl = meltafenControl;

            // The dongle is read here, so meltafenControl has to be assigned first.
            setGuiNormal();

            // Each text change re-evaluates isLicenceEntered, so Activate is enabled only while
            // the control reports a license entered.
            licActCtrl.txtLicense.TextChanged += TxtLicense_TextChanged;
        }

        private void TxtLicense_TextChanged(object sender, EventArgs e)
        {
            buttonActivate.Enabled = licActCtrl.isLicenceEntered();
        }

        private void setGuiNormal()
        {
            // Development, OrganizationPlus and Service may switch down to Basic. Organization and
            // any other value leave the Basic button disabled.
            switch (meltafenControl.ActiveDongle.LicenseFromLicFile)
            {
                case Device.Dongle.LicenceTypes.Development:
                case Device.Dongle.LicenceTypes.OrganizationPlus:
                case Device.Dongle.LicenceTypes.Service:
                    buttonUseBasic.Enabled = true;
                    break;
                default:
                    buttonUseBasic.Enabled = false;
                    break;
            }

            groupBox1.Visible = true;
            licActCtrl.Visible = false;
            licActCtrl.Enabled = false;
            buttonBackToNormal.Visible = false;
            buttonActivate.Visible = false;
        }
        /// <summary>
        /// Activate's Enabled state is computed right away because the text box may still hold text
        /// from an earlier visit, and TextChanged will not fire for it.
        /// </summary>
        private void setGuiEnteringNew()
        {
            groupBox1.Visible = false;
            licActCtrl.Visible = true;
            licActCtrl.Enabled = true;
            buttonBackToNormal.Visible = true;
            buttonActivate.Visible = true;

            buttonActivate.Enabled = licActCtrl.isLicenceEntered();
        }

        private void LicenseForm_Load(object sender, EventArgs e)
        {
            //.................................................(must be the same value in the HW-Dongle)
            licActCtrl.AppName = "TaldaLia";

            // Tells the activation control which license class to validate the entered string
            // against.
            licActCtrl.LicenseObjectType = typeof(SSWLicense.MyLicense);

            // Copies the caller's key data into the control before any validation can run.
            licActCtrl.CertificatePublicKeyData = CertificatePublicKeyData;

            licActCtrl.ShowUID();

            // Tooltip text for Basic level, looked up through MultiLang with id 1075 together with
            // this English text. Id 1076 below does the same for PRO.
            string exBasic = MultiLang.ml.ml_string(1075,
                "Who is this license level for?\r\n" +
                "Organization/ retailer with and without rental ﬂeet\r\n" +
                "\r\n" +
                "Usage\r\n" +
                "All functions accessible of the maintenance software, yet without access to safety related functions (e.g. removal of group test function) for advanced user groups (organizations, guided groups, etc.)." +
                "\r\n" +
                "\r\n" +
                "Modifications of the start screen, owner information, settings, configuration and menu structure can only be carried out in accordance with the software license agreement.\r\n" +
                "\r\n" +
                "Example of user \r\n" +
                "Rental of units to customers or employees accessing the backcountry without a guide on there own responsibility. \r\n");

            string exPro = MultiLang.ml.ml_string(1076,
                "Who is this license level for?\r\n" +
                "Organization with guided groups or in special application environments\r\n" +
                "\r\n" +
                "Usage\r\n" +
                "All functions accessible of the maintenance software including special functions (disable settings, dark and silent mode, etc.), which are particularly suitable for guided groups and military applications.." +
                "\r\n" +
                "\r\n" +
                "Modifications of the start screen, owner information, settings, configuration and menu structure can only be carried out in accordance with the software license agreement.\r\n" +
                "\r\n" +
                "The activation of certain special functions or settings may only be carried out if special precautions are taken. \r\n" +
                "\r\n" +
                "Example of user \r\n" +
                "All applications where guests or participants are guided by a professional, e.g. mountain guides, heliski companies, armed forces.\r\n" +
                "\r\n" +
                "Military applications that want to prevent visual or acoustic detection in the field by means of warning and status messages from the avalanche beacon.\r\n");

            // Appends the level name to the designer label text. Service hides the info icon
            // instead of setting a tooltip. Unknown values are labelled and explained as BASIC,
            // matching Organization.
            switch (meltafenControl.ActiveDongle.LicenseFromLicFile)
            {
                case Device.Dongle.LicenceTypes.Development:
                    labelCurrentLicense.Text += " Development";
                    toolTipLicInfo.SetToolTip(pictureBoxLicInfo, "Developers get very little and Service Center get no info here.");
                    break;
                case Device.Dongle.LicenceTypes.OrganizationPlus:
                    labelCurrentLicense.Text += " PRO";
                    toolTipLicInfo.SetToolTip(pictureBoxLicInfo, exPro);
                    break;
                case Device.Dongle.LicenceTypes.Organization:
                    labelCurrentLicense.Text += " BASIC";
                    toolTipLicInfo.SetToolTip(pictureBoxLicInfo, exBasic);
                    break;
                case Device.Dongle.LicenceTypes.Service:
                    labelCurrentLicense.Text += " Service Center";
                    pictureBoxLicInfo.Visible = false;
                    break;
                default:
                    labelCurrentLicense.Text += " BASIC";
                    toolTipLicInfo.SetToolTip(pictureBoxLicInfo, exBasic);
                    break;
            }

            // Resets to the normal state after the label and tooltip are configured, so the form
            // always opens showing the choice buttons.
            setGuiNormal();
        }

        private void licActCtrl_Load(object sender, EventArgs e)
        {

        }

        private void buttonUseBasic_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Activate BASIC Licence?\r\nPlease confirm to proceed.", "Activate",
              MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Uses the same folder as activation, so this removes exactly the file that
                // activation writes. If the file is absent but its folder exists, File.Delete
                // returns without error.
                string licFilenameFullPath = Path.Combine(getLicenceWorkingDirectory(), "license.lic");

                File.Delete(licFilenameFullPath);

                MessageBox.Show(ml.ml_string(969, "License accepted, please restart application."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);

                Close();
            }

        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            // When isLicenceEnteredDialogue returns true, the click stops here without validating.
            if (licActCtrl.isLicenceEnteredDialogue()) return;

            if (licActCtrl.ValidateLicense())
            {
                string licFilenameFullPath = Path.Combine(getLicenceWorkingDirectory(), "license.lic");

                // WriteAllText replaces any existing license file with the validated license text.
                File.WriteAllText(licFilenameFullPath, licActCtrl.LicenseBASE64String);

                MessageBox.Show(ml.ml_string(969, "License accepted, please restart application."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Clearing the flag means the disclaimer form's agreement check applies again for
                // the new license, per its license-type switch.
                Setup.Configuration.SetBool("/Configuration/License/Agreed", false);

                Close();
            }
            else
            {
                // On rejection the form stays open in the entry state, so the user can edit the
                // text and try again.
                MessageBox.Show(ml.ml_string(1039, "License not accepted, please contact support."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private string getLicenceWorkingDirectory()
        {
            // Appends a fixed folder name to the common documents path. Both activation and the
            // Basic fallback resolve license.lic through here.
            return DirectoryHelper.GetCommonDocumentsFolderPath() + @"\Barryvox Maintenance Software";
        }

        private void buttonActivateNew_Click(object sender, EventArgs e)
        {
            setGuiEnteringNew();
        }

        private void buttonBackToNormal_Click(object sender, EventArgs e)
        {
            setGuiNormal();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseForm));
            this.licActCtrl = new QLicense.Windows.Controls.LicenseActivateControl();
            this.labelCurrentLicense = new System.Windows.Forms.Label();
            this.toolTipLicInfo = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBoxLicInfo = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonUseBasic = new System.Windows.Forms.Button();
            this.buttonActivateNew = new System.Windows.Forms.Button();
            this.buttonBackToNormal = new System.Windows.Forms.Button();
            this.buttonActivate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLicInfo)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // licActCtrl
            // 
            this.licActCtrl.AppName = null;
            this.licActCtrl.LicenseObjectType = null;
            resources.ApplyResources(this.licActCtrl, "licActCtrl");
            this.licActCtrl.Name = "licActCtrl";
            this.licActCtrl.Load += new System.EventHandler(this.licActCtrl_Load);
            // 
            // labelCurrentLicense
            // 
            resources.ApplyResources(this.labelCurrentLicense, "labelCurrentLicense");
            this.labelCurrentLicense.Name = "labelCurrentLicense";
            // 
            // toolTipLicInfo
            // 
            this.toolTipLicInfo.AutomaticDelay = 100;
            this.toolTipLicInfo.AutoPopDelay = 30000;
            this.toolTipLicInfo.InitialDelay = 100;
            this.toolTipLicInfo.ReshowDelay = 20;
            // 
            // pictureBoxLicInfo
            // 
            this.pictureBoxLicInfo.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pictureBoxLicInfo.ForeColor = System.Drawing.Color.FromArgb(70, 130, 180);
            this.pictureBoxLicInfo.Image = TaldaLia.Properties.Resources.Info_Simple_bw_svg;
            resources.ApplyResources(this.pictureBoxLicInfo, "pictureBoxLicInfo");
            this.pictureBoxLicInfo.Name = "pictureBoxLicInfo";
            this.pictureBoxLicInfo.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.buttonClose);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonUseBasic);
            this.groupBox1.Controls.Add(this.buttonActivateNew);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonUseBasic
            // 
            resources.ApplyResources(this.buttonUseBasic, "buttonUseBasic");
            this.buttonUseBasic.Name = "buttonUseBasic";
            this.buttonUseBasic.UseVisualStyleBackColor = true;
            this.buttonUseBasic.Click += new System.EventHandler(this.buttonUseBasic_Click);
            // 
            // buttonActivateNew
            // 
            resources.ApplyResources(this.buttonActivateNew, "buttonActivateNew");
            this.buttonActivateNew.Name = "buttonActivateNew";
            this.buttonActivateNew.UseVisualStyleBackColor = true;
            this.buttonActivateNew.Click += new System.EventHandler(this.buttonActivateNew_Click);
            // 
            // buttonBackToNormal
            // 
            resources.ApplyResources(this.buttonBackToNormal, "buttonBackToNormal");
            this.buttonBackToNormal.Name = "buttonBackToNormal";
            this.buttonBackToNormal.UseVisualStyleBackColor = true;
            this.buttonBackToNormal.Click += new System.EventHandler(this.buttonBackToNormal_Click);
            // 
            // buttonActivate
            // 
            resources.ApplyResources(this.buttonActivate, "buttonActivate");
            this.buttonActivate.Name = "buttonActivate";
            this.buttonActivate.UseVisualStyleBackColor = true;
            this.buttonActivate.Click += new System.EventHandler(this.buttonActivate_Click);
            // 
            // LicenseForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBoxLicInfo);
            this.Controls.Add(this.labelCurrentLicense);
            this.Controls.Add(this.licActCtrl);
            this.Controls.Add(this.buttonBackToNormal);
            this.Controls.Add(this.buttonActivate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.LicenseForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLicInfo)).EndInit();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
