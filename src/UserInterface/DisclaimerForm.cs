/*
 * Shows a license agreement page in an embedded browser and records the user's acceptance. On
 * load, the form reads the stored agreement flag and the active dongle's license type, and from
 * these picks which localized agreement HTML page to load, if any. The CheckedChanged handler
 * keeps the OK button's Enabled state matched to the agree box. OK stores the flag as true and
 * closes the form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using log4net;

using MultiLang;
using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.UserInterface
{
    public class DisclaimerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Provides ActiveDongle, whose license type chooses the agreement page. It is assigned
        /// after InitializeComponent in the constructor and first read on Load.
        /// </summary>
        private MeltafenControl meltafenControl_;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.CheckBox checkBoxAgree;
        private System.Windows.Forms.GroupBox groupBoxAgreement;
        private System.Windows.Forms.WebBrowser webBrowserAgreement;

        public DisclaimerForm(MeltafenControl meltafenControl)
        {
            InitializeComponent();
            meltafenControl_= meltafenControl;
        }


        private void DisclaimerForm_Load(object sender, EventArgs e)
        {
            bool bAgreementAccepted;
            try
            {
                Setup.Configuration.GetBool("/Configuration/License/Agreed", out bAgreementAccepted);
            }
            catch (Exception)
            {
                Setup.Configuration.SetBool("/Configuration/License/Agreed", false);
                bAgreementAccepted = false;
            }

            // Organization, OrganizationPlus and Service load a page only while the flag is false.
            // Development loads none. Any other value always loads the Basic page, whatever the
            // flag says. For example, Service with the flag false loads AgreementPro plus the
            // language code plus ".htm".
            switch (meltafenControl_.ActiveDongle.LicenseFromLicFile)
            {
                case Dongle.LicenceTypes.Development:
                    break;
                case Dongle.LicenceTypes.Organization:
                    if (bAgreementAccepted)
                        break;
                    // The path joins the application data folder, a base name and the configured
                    // ISO 639-3 code. With code "eng", the file is "AgreementBasiceng.htm".
                    webBrowserAgreement.Navigate(new Uri(Setup.ApplicationDataFolderPath + @"\AgreementBasic" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                    break;
                case Dongle.LicenceTypes.OrganizationPlus:
                    if (bAgreementAccepted)
                        break;
                    webBrowserAgreement.Navigate(new Uri(Setup.ApplicationDataFolderPath + @"\AgreementPro" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                    break;
                case Dongle.LicenceTypes.Service:
                    if (bAgreementAccepted)
                        break;
                    webBrowserAgreement.Navigate(new Uri(Setup.ApplicationDataFolderPath + @"\AgreementPro" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                    break;
                default:
                    webBrowserAgreement.Navigate(new Uri(Setup.ApplicationDataFolderPath + @"\AgreementBasic" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                    break;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Once true is stored, later loads with an Organization, OrganizationPlus or Service
            // license skip loading a page.
            Setup.Configuration.SetBool("/Configuration/License/Agreed", true);
            Close();
        }

        private void checkBoxAgree_CheckedChanged(object sender, EventArgs e)
        {
            buttonOK.Enabled = checkBoxAgree.Checked;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisclaimerForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxAgree = new System.Windows.Forms.CheckBox();
            this.groupBoxAgreement = new System.Windows.Forms.GroupBox();
            this.webBrowserAgreement = new System.Windows.Forms.WebBrowser();
            this.panel1.SuspendLayout();
            this.groupBoxAgreement.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.checkBoxAgree);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxAgree
            // 
            this.checkBoxAgree.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxAgree, "checkBoxAgree");
            this.checkBoxAgree.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxAgree.Name = "checkBoxAgree";
            this.checkBoxAgree.UseVisualStyleBackColor = false;
            this.checkBoxAgree.CheckedChanged += new System.EventHandler(this.checkBoxAgree_CheckedChanged);
            // 
            // groupBoxAgreement
            // 
            this.groupBoxAgreement.Controls.Add(this.webBrowserAgreement);
            resources.ApplyResources(this.groupBoxAgreement, "groupBoxAgreement");
            this.groupBoxAgreement.Name = "groupBoxAgreement";
            this.groupBoxAgreement.TabStop = false;
            // 
            // webBrowserAgreement
            // 
            this.webBrowserAgreement.AllowWebBrowserDrop = false;
            resources.ApplyResources(this.webBrowserAgreement, "webBrowserAgreement");
            this.webBrowserAgreement.IsWebBrowserContextMenuEnabled = false;
            this.webBrowserAgreement.Name = "webBrowserAgreement";
            this.webBrowserAgreement.ScriptErrorsSuppressed = true;
            this.webBrowserAgreement.WebBrowserShortcutsEnabled = false;
            // 
            // DisclaimerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxAgreement);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DisclaimerForm";
            this.Load += new System.EventHandler(this.DisclaimerForm_Load);
            this.panel1.ResumeLayout(false);
            this.groupBoxAgreement.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
