/*
 * Fills a fixed-size About dialog with the PC build number, the active dongle and tester software
 * versions, the dongle licence type, the limit file version, and the reference device serial
 * number and last check date. The constructor builds the controls and then calls UpdateInfo once,
 * so the labels show a snapshot taken when the dialog is created. UpdateInfo reads the dongle and
 * tester through the given MeltafenControl, and reads the check date and limit file version from
 * Setup. Double-clicking the last-check title writes a fixed date back to the same configuration
 * key that UpdateInfo reads.
 */
using System;
using System.Windows.Forms;
using TaldaLia.Control;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Summary description for AboutForm.
    /// </summary>
    public class AboutForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Source of the active dongle and tester whose details UpdateInfo shows.
        /// </summary>
        private MeltafenControl meltafenControl;

        private System.Windows.Forms.Label labelPcSoftwareBuildTitle;
        private System.Windows.Forms.Label labelDongleSoftwareVersionTitle;
        private System.Windows.Forms.Label labelGoldenDeviceLastCheckTitle;
        private System.Windows.Forms.Label labelGoldenDeviceSerialNumberTitle;
        private System.Windows.Forms.Label labelPcSoftwareBuild;
        private System.Windows.Forms.Label labelDongleSoftwareVersion;
        private System.Windows.Forms.Label labelGoldenDeviceSerialNumber;
        private System.Windows.Forms.Label labelCopyrightTitle;
        private System.Windows.Forms.Label labelDongleLicence;
        private System.Windows.Forms.Label labelDongleLicenceTitle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBoxDongle;
        private System.Windows.Forms.GroupBox groupBoxSoftware;
        private System.Windows.Forms.GroupBox groupBoxReferenceDevice;
        private System.Windows.Forms.Label labelLimitFileVersion;
        private System.Windows.Forms.Label labelLimitFile;
        private System.Windows.Forms.Label labelGoldenDeviceLastCheck;

        /// <summary>
        /// InitializeComponent has to run before UpdateInfo because the labels it fills are only
        /// created there; any label UpdateInfo leaves untouched keeps its text from the form's
        /// resources.
        /// </summary>
        public AboutForm(MeltafenControl meltafenControl)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.meltafenControl = meltafenControl;

            UpdateInfo();
        }

        private void UpdateInfo()
        {
            // Only the first four dot-separated parts are shown, so ProductVersion must have at
            // least four; for example 1.2.3.4.5 is shown as 1.2.3.4. This step is outside the try
            // block, so a shorter version string throws out of the constructor.
            string[] version = Application.ProductVersion.Split('.');

            this.labelPcSoftwareBuild.Text = string.Format("{0}.{1}.{2}.{3}", version[0], version[1], version[2], version[3]);

            // Any exception from here on is caught and ignored, so the remaining labels keep their
            // resource text and the reference device group keeps the visibility set in its
            // resources.
            try
            {
                // A version whose text is only a dot counts as absent and leaves the label
                // unchanged; the tester version is appended after a slash only when the dongle
                // version was shown and the tester version is neither null nor just a dot.
                if (this.meltafenControl.ActiveDongle.DongleSwVersion.ToString() != ".")
                {
                    this.labelDongleSoftwareVersion.Text = this.meltafenControl.ActiveDongle.DongleSwVersion.ToString();
                    if ((this.meltafenControl.ActiveTester.TesterSwVersion != null) &&
                         (this.meltafenControl.ActiveTester.TesterSwVersion.ToString() != "."))
                    {
                        this.labelDongleSoftwareVersion.Text += " / " + this.meltafenControl.ActiveTester.TesterSwVersion.ToString();
                    }
                }

                // An empty serial number leaves the resource text in place.
                if (this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb != "")
                {
                    this.labelGoldenDeviceSerialNumber.Text = this.meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb;
                }

                long lastGoldenCheckTicks;
                // The setting holds DateTime ticks; when it cannot be read the label keeps its
                // resource text, otherwise it shows the date part in the current culture's short
                // format.
                if (Setup.Configuration.GetInt64("/Configuration/Dongle/TestAdapterCheckup", out lastGoldenCheckTicks ))
                {
                    DateTime lastGoldenCheck = new DateTime(lastGoldenCheckTicks);
                    this.labelGoldenDeviceLastCheck.Text = lastGoldenCheck.ToShortDateString();
                }

                this.labelLimitFileVersion.Text = Setup.LimitSetList.FileVersion.ToString();

                // Each licence type maps to a fixed English display name; any value not listed
                // here is shown as Unknown.
                switch (this.meltafenControl.ActiveDongle.Licence)
                {
                    case Dongle.LicenceTypes.OrganizationPlusTestSystem:
                        this.labelDongleLicence.Text = "Test System Organization Plus";
                        break;
                        
                    case Dongle.LicenceTypes.DevelopmentDongle:
                        this.labelDongleLicence.Text = "Development";
                        break;
                        
                    case Dongle.LicenceTypes.DevelopmentTestSystem:
                        this.labelDongleLicence.Text = "Test System Development";
                        break;

                    case Dongle.LicenceTypes.ProductionDongle:
                        this.labelDongleLicence.Text = "Production";
                        break;

                    case Dongle.LicenceTypes.ProductionTestSystem:
                        this.labelDongleLicence.Text = "Test System Production";
                        break;

                    case Dongle.LicenceTypes.ServiceDongle:
                        this.labelDongleLicence.Text = "Service Center";
                        break;

                    case Dongle.LicenceTypes.ServiceTestSystem:
                        this.labelDongleLicence.Text = "Test System Service Center";
                        break;

                    case Dongle.LicenceTypes.DealerDongle:
                        this.labelDongleLicence.Text = "Shop";
                        break;

                    case Dongle.LicenceTypes.DealerTestSystem:
                        this.labelDongleLicence.Text = "Test System Shop";
                        break;

                    case Dongle.LicenceTypes.OrganizationDongle:
                        this.labelDongleLicence.Text = "Organization";
                        break;

                    case Dongle.LicenceTypes.OrganizationTestSystem:
                        this.labelDongleLicence.Text = "Test System Organization";
                        break;

                    case Dongle.LicenceTypes.OrganizationPlusDongle:
                        this.labelDongleLicence.Text = "Organization Plus";
                        break;

                    default:
                        this.labelDongleLicence.Text = "Unknown";
                        break;
                }

                // When a tester software version is present the reference device group is hidden;
                // without one it is shown only for a test-system dongle.
                if (this.meltafenControl.ActiveTester.TesterSwVersion != null)
                {
                    this.groupBoxReferenceDevice.Visible = false;
                }
                else
                {
                    this.groupBoxReferenceDevice.Visible = this.meltafenControl.ActiveDongle.IsTestSystem;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, while base.Dispose runs in both
            // cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.labelPcSoftwareBuildTitle = new System.Windows.Forms.Label();
            this.labelDongleSoftwareVersionTitle = new System.Windows.Forms.Label();
            this.labelGoldenDeviceLastCheckTitle = new System.Windows.Forms.Label();
            this.labelGoldenDeviceSerialNumberTitle = new System.Windows.Forms.Label();
            this.labelPcSoftwareBuild = new System.Windows.Forms.Label();
            this.labelDongleSoftwareVersion = new System.Windows.Forms.Label();
            this.labelGoldenDeviceSerialNumber = new System.Windows.Forms.Label();
            this.labelGoldenDeviceLastCheck = new System.Windows.Forms.Label();
            this.labelCopyrightTitle = new System.Windows.Forms.Label();
            this.labelDongleLicence = new System.Windows.Forms.Label();
            this.labelDongleLicenceTitle = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBoxDongle = new System.Windows.Forms.GroupBox();
            this.labelLimitFileVersion = new System.Windows.Forms.Label();
            this.labelLimitFile = new System.Windows.Forms.Label();
            this.groupBoxSoftware = new System.Windows.Forms.GroupBox();
            this.groupBoxReferenceDevice = new System.Windows.Forms.GroupBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxDongle.SuspendLayout();
            this.groupBoxSoftware.SuspendLayout();
            this.groupBoxReferenceDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPcSoftwareBuildTitle
            // 
            resources.ApplyResources(this.labelPcSoftwareBuildTitle, "labelPcSoftwareBuildTitle");
            this.labelPcSoftwareBuildTitle.Name = "labelPcSoftwareBuildTitle";
            // 
            // labelDongleSoftwareVersionTitle
            // 
            resources.ApplyResources(this.labelDongleSoftwareVersionTitle, "labelDongleSoftwareVersionTitle");
            this.labelDongleSoftwareVersionTitle.Name = "labelDongleSoftwareVersionTitle";
            // 
            // labelGoldenDeviceLastCheckTitle
            // 
            resources.ApplyResources(this.labelGoldenDeviceLastCheckTitle, "labelGoldenDeviceLastCheckTitle");
            this.labelGoldenDeviceLastCheckTitle.Name = "labelGoldenDeviceLastCheckTitle";
            this.labelGoldenDeviceLastCheckTitle.DoubleClick += new System.EventHandler(this.labelGoldenDeviceLastCheckTitle_DoubleClick);
            // 
            // labelGoldenDeviceSerialNumberTitle
            // 
            resources.ApplyResources(this.labelGoldenDeviceSerialNumberTitle, "labelGoldenDeviceSerialNumberTitle");
            this.labelGoldenDeviceSerialNumberTitle.Name = "labelGoldenDeviceSerialNumberTitle";
            // 
            // labelPcSoftwareBuild
            // 
            resources.ApplyResources(this.labelPcSoftwareBuild, "labelPcSoftwareBuild");
            this.labelPcSoftwareBuild.Name = "labelPcSoftwareBuild";
            // 
            // labelDongleSoftwareVersion
            // 
            resources.ApplyResources(this.labelDongleSoftwareVersion, "labelDongleSoftwareVersion");
            this.labelDongleSoftwareVersion.Name = "labelDongleSoftwareVersion";
            // 
            // labelGoldenDeviceSerialNumber
            // 
            resources.ApplyResources(this.labelGoldenDeviceSerialNumber, "labelGoldenDeviceSerialNumber");
            this.labelGoldenDeviceSerialNumber.Name = "labelGoldenDeviceSerialNumber";
            // 
            // labelGoldenDeviceLastCheck
            // 
            resources.ApplyResources(this.labelGoldenDeviceLastCheck, "labelGoldenDeviceLastCheck");
            this.labelGoldenDeviceLastCheck.Name = "labelGoldenDeviceLastCheck";
            // 
            // labelCopyrightTitle
            // 
            resources.ApplyResources(this.labelCopyrightTitle, "labelCopyrightTitle");
            this.labelCopyrightTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelCopyrightTitle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelCopyrightTitle.Name = "labelCopyrightTitle";
            // 
            // labelDongleLicence
            // 
            resources.ApplyResources(this.labelDongleLicence, "labelDongleLicence");
            this.labelDongleLicence.Name = "labelDongleLicence";
            // 
            // labelDongleLicenceTitle
            // 
            resources.ApplyResources(this.labelDongleLicenceTitle, "labelDongleLicenceTitle");
            this.labelDongleLicenceTitle.Name = "labelDongleLicenceTitle";
            this.labelDongleLicenceTitle.DoubleClick += new System.EventHandler(this.labelDongleLicenceTitle_DoubleClick);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labelCopyrightTitle);
            this.panel1.Name = "panel1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::TaldaLia.Properties.Resources.zennebex_logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBoxDongle
            // 
            this.groupBoxDongle.Controls.Add(this.labelLimitFileVersion);
            this.groupBoxDongle.Controls.Add(this.labelDongleLicence);
            this.groupBoxDongle.Controls.Add(this.labelLimitFile);
            this.groupBoxDongle.Controls.Add(this.labelDongleLicenceTitle);
            this.groupBoxDongle.Controls.Add(this.labelDongleSoftwareVersion);
            this.groupBoxDongle.Controls.Add(this.labelDongleSoftwareVersionTitle);
            resources.ApplyResources(this.groupBoxDongle, "groupBoxDongle");
            this.groupBoxDongle.Name = "groupBoxDongle";
            this.groupBoxDongle.TabStop = false;
            // 
            // labelLimitFileVersion
            // 
            resources.ApplyResources(this.labelLimitFileVersion, "labelLimitFileVersion");
            this.labelLimitFileVersion.Name = "labelLimitFileVersion";
            // 
            // labelLimitFile
            // 
            resources.ApplyResources(this.labelLimitFile, "labelLimitFile");
            this.labelLimitFile.Name = "labelLimitFile";
            // 
            // groupBoxSoftware
            // 
            this.groupBoxSoftware.Controls.Add(this.labelPcSoftwareBuild);
            this.groupBoxSoftware.Controls.Add(this.labelPcSoftwareBuildTitle);
            resources.ApplyResources(this.groupBoxSoftware, "groupBoxSoftware");
            this.groupBoxSoftware.Name = "groupBoxSoftware";
            this.groupBoxSoftware.TabStop = false;
            // 
            // groupBoxReferenceDevice
            // 
            this.groupBoxReferenceDevice.Controls.Add(this.labelGoldenDeviceLastCheck);
            this.groupBoxReferenceDevice.Controls.Add(this.labelGoldenDeviceSerialNumber);
            this.groupBoxReferenceDevice.Controls.Add(this.labelGoldenDeviceLastCheckTitle);
            this.groupBoxReferenceDevice.Controls.Add(this.labelGoldenDeviceSerialNumberTitle);
            resources.ApplyResources(this.groupBoxReferenceDevice, "groupBoxReferenceDevice");
            this.groupBoxReferenceDevice.Name = "groupBoxReferenceDevice";
            this.groupBoxReferenceDevice.TabStop = false;
            // 
            // AboutForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.groupBoxReferenceDevice);
            this.Controls.Add(this.groupBoxSoftware);
            this.Controls.Add(this.groupBoxDongle);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AboutForm";
            this.Load += new System.EventHandler(this.AboutForm_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxDongle.ResumeLayout(false);
            this.groupBoxSoftware.ResumeLayout(false);
            this.groupBoxReferenceDevice.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void AboutForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Resets the stored last-check ticks to the date parsed here, using the current culture's
        /// rules, and shows that date at once without reopening the dialog.
        /// </summary>
        private void labelGoldenDeviceLastCheckTitle_DoubleClick(object sender, EventArgs e)
        {
            DateTime lastGoldenCheck = DateTime.Parse("1.1.2000");
            Setup.Configuration.SetInt64("/Configuration/Dongle/TestAdapterCheckup", lastGoldenCheck.Ticks);
            this.labelGoldenDeviceLastCheck.Text = lastGoldenCheck.ToShortDateString();
        }

        private void labelDongleLicenceTitle_DoubleClick(object sender, EventArgs e)
        {

        }
    }
}
