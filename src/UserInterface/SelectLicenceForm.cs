/*
 * Lets the user pick the licence type for the active dongle, accept its agreement and write the
 * choice back. The constructor sets DialogResult to Cancel, then checks the radio button that
 * matches ActiveDongle.Licence. InitializeComponent has already wired every radio button to
 * radioButtonLicence_CheckedChanged, so that check loads the matching agreement page at once. Each
 * later change of licence clears checkBoxAgree, whose handler enables buttonOK only while it is
 * ticked. buttonOK_Click turns the checked button and IsTestSystem into a LicenceTypes value,
 * stores it on ActiveDongle, writes it with WriteDongleInformation and closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TaldaLia.Control;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Provides a dialogue for selecting the licence.
    /// </summary>
    public class SelectLicenceForm : Form
    {
        /// <summary>
        /// This instance provides the access to the Barryvox Data Management.
        /// </summary>
        private MeltafenControl meltafenControl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Private UI elements of the form.
        /// </summary>
        private Panel panelButtons;
        private Button buttonOK;
        private Label labelInstruction;
        private GroupBox groupBoxLicence;
        private RadioButton radioButtonOrganizationPro;
        private RadioButton radioButtonOrganization;
        private RadioButton radioButtonDealer;
        private GroupBox groupBoxAgreement;
        /// <summary>
        /// Cleared on every licence change; its state drives buttonOK.Enabled and the guard in
        /// buttonOK_Click.
        /// </summary>
        private CheckBox checkBoxAgree;
        /// <summary>
        /// The development, production and service buttons are hidden in the constructor, but the
        /// constructor can still check them and buttonOK_Click still maps them.
        /// </summary>
        private RadioButton radioButtonDevelopment;
        private RadioButton radioButtonProduction;
        private RadioButton radioButtonService;
        /// <summary>
        /// Declared without a modifier, so private; shows the agreement page chosen in
        /// radioButtonLicence_CheckedChanged.
        /// </summary>
        WebBrowser webBrowserAgreement;


        /// <summary>
        /// Constructor of the SelectLicenceForm.
        /// </summary>
        /// <param name="meltafenControl">Instance of the Barryvox Data Management.</param>
        public SelectLicenceForm(MeltafenControl meltafenControl)
            : base()
        {
            InitializeComponent();

            // Save meltafen instances
            this.meltafenControl = meltafenControl;

            // Set before the switch so every close that does not pass through an OK path reports
            // Cancel, including the close in the catch below.
            DialogResult = DialogResult.Cancel;

            // Always hide service and production buttons
            radioButtonService.Visible = false;
            radioButtonProduction.Visible = false;
            // Development is hidden as well. A hidden button can still be checked below, and the
            // handler then finds no agreement and hides groupBoxAgreement.
            radioButtonDevelopment.Visible = false;

            // Any exception, whether from reading ActiveDongle or from the Uri built in the
            // handler, reaches the catch, which closes with DialogResult still Cancel.
            try
            {
                // The test-system and dongle variants of a licence map to the same button;
                // buttonOK_Click picks the variant again from IsTestSystem. Setting Checked raises
                // radioButtonLicence_CheckedChanged synchronously, so its Navigate call also runs
                // inside this try.
                switch (meltafenControl.ActiveDongle.Licence)
                {
                    case Dongle.LicenceTypes.DealerTestSystem:
                    case Dongle.LicenceTypes.DealerDongle:
                        // First set value, then register to eventhandler
                        radioButtonDealer.Checked = true;
                        break;
                    case Dongle.LicenceTypes.OrganizationTestSystem:
                    case Dongle.LicenceTypes.OrganizationDongle:
                        // First set value, then register to eventhandler
                        radioButtonOrganization.Checked = true;
                        break;
                    case Dongle.LicenceTypes.OrganizationPlusTestSystem:
                    case Dongle.LicenceTypes.OrganizationPlusDongle:
                        // First set value, then register to eventhandler
                        radioButtonOrganizationPro.Checked = true;
                        break;
                    case Dongle.LicenceTypes.ServiceTestSystem:
                    case Dongle.LicenceTypes.ServiceDongle:
                        // First set value, then register to eventhandler
                        radioButtonService.Checked = true;
                        break;
                    case Dongle.LicenceTypes.ProductionTestSystem:
                    case Dongle.LicenceTypes.ProductionDongle:
                        // First set value, then register to eventhandler
                        radioButtonProduction.Checked = true;
                        break;
                    case Dongle.LicenceTypes.DevelopmentTestSystem:
                    case Dongle.LicenceTypes.DevelopmentDongle:
                        // First set value, then register to eventhandler
                        radioButtonDevelopment.Checked = true;
                        break;
                    default:
                        // if no match was found, close without selecting a licence
                        // can only happen if somebody tries to run this software on a brandnew itemtool
                        DialogResult = DialogResult.OK;
                        Close();
                        break;
                }
            }
            catch
            {
                // hack: will never be thrown, except you try to run this software on a brandnew itemtool :-)
                Close();
            }
        }

        /// <summary>
        /// Writes the selected licence into the dongle.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Checked here regardless of buttonOK.Enabled, so no licence is written without the
            // agreement being ticked.
            if (!checkBoxAgree.Checked)
            {
                MessageBox.Show(MultiLang.ml.ml_string(713, "The licence contract has to be accepted to continue the installation!"),
                    MultiLang.ml.ml_string(714, "Remark"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Determine selected licence
            Dongle.LicenceTypes selectedLicence = meltafenControl.ActiveDongle.Licence;
            // Starts from the current licence, so with no radio button checked the existing value
            // is written back unchanged. Example: radioButtonOrganizationPro checked with
            // IsTestSystem true gives OrganizationPlusTestSystem; with IsTestSystem false it gives
            // OrganizationPlusDongle.
            if (radioButtonDealer.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.DealerTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.DealerDongle;
                }
            }
            else if (radioButtonOrganization.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.OrganizationTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.OrganizationDongle;
                }
            }
            else if (radioButtonOrganizationPro.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.OrganizationPlusTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.OrganizationPlusDongle;
                }
            }
            else if (radioButtonService.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.ServiceTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.ServiceDongle;
                }
            }
            else if (radioButtonProduction.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.ProductionTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.ProductionDongle;
                }
            }
            else if (radioButtonDevelopment.Checked)
            {
                if (meltafenControl.ActiveDongle.IsTestSystem)
                {
                    selectedLicence = Dongle.LicenceTypes.DevelopmentTestSystem;
                }
                else
                {
                    selectedLicence = Dongle.LicenceTypes.DevelopmentDongle;
                }
            }

            // Write license code to data layer
            meltafenControl.ActiveDongle.Licence = selectedLicence;

            // Write license code to dongle
            meltafenControl.WriteDongleInformation(selectedLicence);

            // Close this form
            DialogResult = DialogResult.OK;
            // The licence is stored on ActiveDongle before WriteDongleInformation runs; an
            // exception from either skips these last two steps and leaves the form open with
            // DialogResult still Cancel.
            Close();
        }

        /// <summary>
        /// Closing the form.
        /// </summary>
        private void SelectLicenceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Shows the agreement for the selected license type.
        /// </summary>
        private void radioButtonLicence_CheckedChanged(object sender, EventArgs e)
        {
            // Runs twice per switch, once for the button losing its check and once for the one
            // gaining it; both calls read the current state and load the same page. The path is
            // the data folder, the prefix, the ISO 639-3 language code and ".htm", for example
            // "AgreementDealer" plus "deu" gives "AgreementDealerdeu.htm". Uri needs the whole
            // path to be absolute or throws UriFormatException.
            if (radioButtonDealer.Checked)
            {
                // Show dealer agreement
                webBrowserAgreement.Navigate(
                    new Uri(Setup.ApplicationDataFolderPath + @"\AgreementDealer" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                groupBoxAgreement.Visible = true;
            }
            else if (radioButtonOrganization.Checked)
            {
                // Show user agreement
                webBrowserAgreement.Navigate(
                    new Uri(Setup.ApplicationDataFolderPath + @"\AgreementOrganization" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                groupBoxAgreement.Visible = true;
            }
            else if (radioButtonOrganizationPro.Checked)
            {
                // Show user pro agreement
                webBrowserAgreement.Navigate(
                    new Uri(Setup.ApplicationDataFolderPath + @"\AgreementOrganizationPro" + Setup.Configuration.LanguageIso639_3 + ".htm"));
                groupBoxAgreement.Visible = true;
            }
            else
            {
                // No agreement available
                groupBoxAgreement.Visible = false;
            }

            // Any change of licence, including the one made by the constructor, drops an earlier
            // acceptance, so the newly shown agreement must be ticked again.
            checkBoxAgree.Checked = false;
        }
        
        /// <summary>
        /// OK button shall be enabled if agreement is checked.
        /// </summary>
        private void checkBoxAgree_CheckedChanged(object sender, EventArgs e)
        {
            // This is the only code that sets buttonOK.Enabled, so its state before the first tick
            // comes from the form's resources.
            buttonOK.Enabled = checkBoxAgree.Checked;
        }

        /// <summary>
        /// Dispose all components of the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal; base.Dispose then
            // disposes the child controls.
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
        /// Instantiates all components in the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectLicenceForm));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.checkBoxAgree = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelInstruction = new System.Windows.Forms.Label();
            this.groupBoxLicence = new System.Windows.Forms.GroupBox();
            this.radioButtonService = new System.Windows.Forms.RadioButton();
            this.radioButtonProduction = new System.Windows.Forms.RadioButton();
            this.radioButtonDevelopment = new System.Windows.Forms.RadioButton();
            this.radioButtonDealer = new System.Windows.Forms.RadioButton();
            this.radioButtonOrganization = new System.Windows.Forms.RadioButton();
            this.radioButtonOrganizationPro = new System.Windows.Forms.RadioButton();
            this.groupBoxAgreement = new System.Windows.Forms.GroupBox();
            this.webBrowserAgreement = new System.Windows.Forms.WebBrowser();
            this.panelButtons.SuspendLayout();
            this.groupBoxLicence.SuspendLayout();
            this.groupBoxAgreement.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.checkBoxAgree);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Name = "panelButtons";
            // 
            // checkBoxAgree
            // 
            this.checkBoxAgree.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.checkBoxAgree, "checkBoxAgree");
            this.checkBoxAgree.ForeColor = System.Drawing.Color.White;
            this.checkBoxAgree.Name = "checkBoxAgree";
            this.checkBoxAgree.UseVisualStyleBackColor = false;
            this.checkBoxAgree.CheckedChanged += new System.EventHandler(this.checkBoxAgree_CheckedChanged);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelInstruction
            // 
            resources.ApplyResources(this.labelInstruction, "labelInstruction");
            this.labelInstruction.Name = "labelInstruction";
            // 
            // groupBoxLicence
            // 
            resources.ApplyResources(this.groupBoxLicence, "groupBoxLicence");
            this.groupBoxLicence.Controls.Add(this.radioButtonService);
            this.groupBoxLicence.Controls.Add(this.radioButtonProduction);
            this.groupBoxLicence.Controls.Add(this.radioButtonDevelopment);
            this.groupBoxLicence.Controls.Add(this.radioButtonDealer);
            this.groupBoxLicence.Controls.Add(this.radioButtonOrganization);
            this.groupBoxLicence.Controls.Add(this.radioButtonOrganizationPro);
            this.groupBoxLicence.Name = "groupBoxLicence";
            this.groupBoxLicence.TabStop = false;
            // 
            // radioButtonService
            // 
            resources.ApplyResources(this.radioButtonService, "radioButtonService");
            this.radioButtonService.Name = "radioButtonService";
            this.radioButtonService.TabStop = true;
            this.radioButtonService.UseVisualStyleBackColor = true;
            this.radioButtonService.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
            // 
            // radioButtonProduction
            // 
            resources.ApplyResources(this.radioButtonProduction, "radioButtonProduction");;
            this.radioButtonProduction.Name = "radioButtonProduction";
            this.radioButtonProduction.TabStop = true;
            this.radioButtonProduction.UseVisualStyleBackColor = true;
            this.radioButtonProduction.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
            // 
            // radioButtonDevelopment
            // 
            resources.ApplyResources(this.radioButtonDevelopment, "radioButtonDevelopment");;
            this.radioButtonDevelopment.Name = "radioButtonDevelopment";
            this.radioButtonDevelopment.TabStop = true;
            this.radioButtonDevelopment.UseVisualStyleBackColor = true;
            this.radioButtonDevelopment.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
            // 
            // radioButtonDealer
            // 
            resources.ApplyResources(this.radioButtonDealer, "radioButtonDealer");;
            this.radioButtonDealer.Name = "radioButtonDealer";
            this.radioButtonDealer.TabStop = true;
            this.radioButtonDealer.UseVisualStyleBackColor = true;
            this.radioButtonDealer.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
            // 
            // radioButtonOrganization
            // 
            resources.ApplyResources(this.radioButtonOrganization, "radioButtonOrganization");;
            this.radioButtonOrganization.Name = "radioButtonOrganization";
            this.radioButtonOrganization.TabStop = true;
            this.radioButtonOrganization.UseVisualStyleBackColor = true;
            this.radioButtonOrganization.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
            // 
            // radioButtonOrganizationPro
            // 
            resources.ApplyResources(this.radioButtonOrganizationPro, "radioButtonOrganizationPro");;
            this.radioButtonOrganizationPro.Name = "radioButtonOrganizationPro";
            this.radioButtonOrganizationPro.TabStop = true;
            this.radioButtonOrganizationPro.UseVisualStyleBackColor = true;
            this.radioButtonOrganizationPro.CheckedChanged += new System.EventHandler(this.radioButtonLicence_CheckedChanged);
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
            this.webBrowserAgreement.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserAgreement.Name = "webBrowserAgreement";
            this.webBrowserAgreement.ScriptErrorsSuppressed = true;
            this.webBrowserAgreement.WebBrowserShortcutsEnabled = false;
            // 
            // SelectLicenceForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.groupBoxAgreement);
            this.Controls.Add(this.groupBoxLicence);
            this.Controls.Add(this.labelInstruction);
            this.Controls.Add(this.panelButtons);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectLicenceForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectLicenceForm_FormClosing);
            this.panelButtons.ResumeLayout(false);
            this.groupBoxLicence.ResumeLayout(false);
            this.groupBoxAgreement.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
