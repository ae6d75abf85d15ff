using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using log4net;

using TaldaLia.Control;
using TaldaLia.Device;
using TaldaLia.Scheduling;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Provides a dialogue for downloading a customized picture into a Barryvox beacon.
    /// </summary>
    public class PictureDownloadForm : Form
    {
        /// <summary>
        /// Private components of the form.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Private UI elements of the form.
        /// </summary>
        private Button buttonPictureFileBrowse;
        private TextBox textBoxPictureFile;
        private Label labelActualDevice;
        private Panel panelButtons;
        private Button buttonDownload;
        private Button buttonCancel;
        private ProgressBar progressBarPictureDownload;
        private PictureBox pictureBoxPreview;
        private Button buttonSetDefault;
        private GroupBox groupBoxProgress;
        private GroupBox groupBoxPicture;

        /// <summary>
        /// Text in the labels of the form.
        /// </summary>
        private string labelActualDeviceText = "";
        private string labelActualProgressText = "";

        /// <summary>
        /// The Barryvox device instance provides all means for the communication with a Barryvox beacon.
        /// </summary>
        private MeltafenControl meltafenControl;

        /// <summary>
        /// The list of beacon devices connected to the master.
        /// </summary>
        private BeaconList beaconList;

        /// <summary>
        /// Index of the beacon which picture is currently downloaded.
        /// </summary>
        private int actualBeacon;

        /// <summary>
        /// The picture to be downloaded into a beacon.
        /// </summary>
        private BeaconPicture beaconPicture = null;

        /// <summary>
        /// Flag which is set if any of the downloads was not successful.
        /// </summary>
        private bool notAllDownloadsSuccessful = false;

        /// <summary>
        /// The delegate which is called at the end of a task.
        /// </summary>
        private EventHandler<TaskCompletedEventArgs> taskCompletedDelegate;


        /// <summary>
        /// Constructor of the PictureDownloadForm.
        /// </summary>
        /// <param name="meltafenControl">Instance of the Barryvox device.</param>
        /// <param name="beaconList">The list of beacon devices.</param>
        public PictureDownloadForm(MeltafenControl meltafenControl, BeaconList beaconList)
            : base()
        {
            InitializeComponent();

            // Save text of labels
            labelActualDeviceText = labelActualDevice.Text;
            // The designer texts are kept so that later updates append to the original captions
            // instead of to the previous status.
            labelActualProgressText = groupBoxProgress.Text;

            // Set progress label
            progressBarPictureDownload.Value = 0;
            // Shows, for example, the original caption followed by ": 0%".
            groupBoxProgress.Text = labelActualProgressText + ": " + progressBarPictureDownload.Value.ToString() + "%";

            // Get the data layer instances
            this.meltafenControl = meltafenControl;
            this.beaconList = beaconList;

            // Register for task completed event of the Barryvox device
            taskCompletedDelegate = this.OnTaskCompletedHandler;
            // The delegate is stored so that the same instance can be removed in
            // PictureDownloadForm_Closing.
            this.meltafenControl.TaskCompletedEvent += taskCompletedDelegate;

            // Show beaconid in the title bar
            string title = this.Text + " (";
            // Produces, for example, "Title (12, 34)". An empty list gives "Title ()".
            for (int i = 0; i < beaconList.Count; i++)
            {
                if (i > 0) title = title + ", ";
                title = title + beaconList[i].BeaconID;
            }
            title = title + ")";
            this.Text = title;

            // Show last used picture file in text box
            if (Setup.Configuration.Exists("/Configuration/Files/PictureDownload") &&
                File.Exists(Setup.Configuration.GetString("/Configuration/Files/PictureDownload")))
            {
                textBoxPictureFile.Text = Setup.Configuration.GetString("/Configuration/Files/PictureDownload");
            }

            // Show and update picture
            pictureBoxPreview.Image = null;
            // Load errors are swallowed and leave the preview empty. The picture is validated
            // again when downloading.
            if (File.Exists(textBoxPictureFile.Text))
            {
                try
                {
                    pictureBoxPreview.Load(textBoxPictureFile.Text);
                }
                catch (Exception)
                {
                }
            }
            pictureBoxPreview.Invalidate();

            // Clear the index of the actual beacon
            actualBeacon = 0;
        }

        /// <summary>
        /// Invokes a dialogue for selecting a picture file.
        /// </summary>
        private void buttonPictureFileBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Setup.PictureFolderPath;
            dlg.DefaultExt = "";
            dlg.Filter = MultiLang.ml.ml_string(371, "Barryvox Picture Files") + " (*.jpg;*.bmp)|*.jpg;*.bmp";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Show picture file in text box
                textBoxPictureFile.Text = dlg.FileName;
                Setup.Configuration.SetString("/Configuration/Files/PictureDownload", textBoxPictureFile.Text);

                // Show and update picture
                pictureBoxPreview.Image = null;
                if (File.Exists(textBoxPictureFile.Text))
                {
                    try
                    {
                        pictureBoxPreview.Load(textBoxPictureFile.Text);
                    }
                    catch (Exception)
                    {
                    }
                }
                pictureBoxPreview.Invalidate();
            }
        }

        /// <summary>
        /// Download the selected picture into the connected beacons.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {
            // All downloads are done, the button only closes the form
            if (buttonDownload.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            // Check if the selected file is an existing one
            if (!File.Exists(textBoxPictureFile.Text))
            {
                MessageBox.Show(MultiLang.ml.ml_string(372, "Picture file does not exist."), MultiLang.ml.ml_string(128, "Error"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Check if the file has correct format
            BeaconPicture.Stati pictureStatus = BeaconPicture.Stati.Valid;
            // The file is reloaded from disk rather than taken from the preview, so the conversion
            // sees the file as it is now. Any exception is reported as ConversionFailed.
            try
            {
                // Load and convert picture
                pictureBoxPreview.Load(textBoxPictureFile.Text);
                beaconPicture = new BeaconPicture(pictureBoxPreview.Image);
                pictureStatus = beaconPicture.Status;
            }
            catch (Exception)
            {
                pictureBoxPreview.Image = null;
                pictureStatus = BeaconPicture.Stati.ConversionFailed;
            }
            pictureBoxPreview.Invalidate();

            // Only Valid proceeds. A status without a matching message below still aborts,
            // just silently.
            if (pictureStatus != BeaconPicture.Stati.Valid)
            {
                // Show error message
                if (pictureStatus == BeaconPicture.Stati.SizeInvalid)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(373, "The selected picture has wrong dimensions. It must be 100 pixels in width and 84 pixels in height!"), MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (pictureStatus == BeaconPicture.Stati.ColorsInvalid)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(374, "The selected picture contains color or grayscale. The picture must be in black and white only!"), MultiLang.ml.ml_string(128, "Error"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (pictureStatus == BeaconPicture.Stati.ConversionFailed)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(375, "The selected picture could not be converted for the device."), MultiLang.ml.ml_string(128, "Error"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Cleared so that a rejected picture is never passed to a later download.
                beaconPicture = null;

                // End download
                return;
            }


            // Disable some buttons
            notAllDownloadsSuccessful = false;
            buttonDownload.Enabled = false;
            buttonSetDefault.Enabled = false;
            buttonPictureFileBrowse.Enabled = false;
            textBoxPictureFile.Enabled = false;

            // Start downloading the picture
            meltafenControl.DownloadPicture(beaconList[actualBeacon], beaconPicture);
            labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID;
        }

        /// <summary>
        /// Download the default picture (no thank you) into the connected beacons.
        /// </summary>
        private void buttonSetDefault_Click(object sender, EventArgs e)
        {
            // Disable some buttons
            buttonDownload.Enabled = false;
            buttonSetDefault.Enabled = false;
            buttonPictureFileBrowse.Enabled = false;
            textBoxPictureFile.Enabled = false;

            // Start downloading the picture
            meltafenControl.DownloadPicture(beaconList[actualBeacon], null);
            labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID;
        }

        /// <summary>
        /// Catches a carriage return in the picture file.
        /// </summary>
        private void textBoxPictureFile_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the Enter key. It reloads the preview from the typed path, and
            // marking it handled stops the TextBox from processing it further.
            if (e.KeyChar == (char)13)
            {
                // Show picture file in text box
                Setup.Configuration.SetString("/Configuration/Files/PictureDownload", textBoxPictureFile.Text);

                // Show and update picture
                pictureBoxPreview.Image = null;
                if (File.Exists(textBoxPictureFile.Text))
                {
                    try
                    {
                        pictureBoxPreview.Load(textBoxPictureFile.Text);
                    }
                    catch (Exception)
                    {
                    }
                }
                pictureBoxPreview.Invalidate();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Closing the form.
        /// </summary>
        private void PictureDownloadForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unregister from TaskCompleted event of the Barryvox device
            meltafenControl.TaskCompletedEvent -= taskCompletedDelegate;
        }

        /// <summary>
        /// Handler for task completed event of the Barryvox device.
        /// </summary>
        /// <param name="source">The source of the event, i.e. the Barryvox device.</param>
        /// <param name="e">The task completed arguments.</param>
        private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e)
        {
            // The event may arrive on a non-UI thread. BeginInvoke re-posts this handler to the UI
            // thread, and every control access below relies on that.
            if (this.InvokeRequired)
            {
                // force synchronous handling on GUI thread
                this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(this.OnTaskCompletedHandler), new object[] { source, e });
                return;
            }

            // Only an exact TaskBeaconPictureDownload counts. Other task types raised by
            // meltafenControl, and subclasses, are ignored and do not advance the beacon index.
            if (e.Task.GetType() == typeof(TaskBeaconPictureDownload))
            {
                // Check if download was successful
                if (e.Result != 0)
                {
                    notAllDownloadsSuccessful = true;
                }

                lock (this)
                {
                    actualBeacon++;

                    // Update progress bar and label
                    try
                    {
                        // Integer percentage, e.g. 2 of 3 beacons gives 200 / 3 = 66. A division
                        // by zero on an empty list, or a value outside 0..100, falls back to 100.
                        progressBarPictureDownload.Value = 100 * actualBeacon / beaconList.Count;
                    }
                    catch
                    {
                        progressBarPictureDownload.Value = 100;
                    }
                    groupBoxProgress.Text = labelActualProgressText + ": " + progressBarPictureDownload.Value.ToString() + "%";

                    // Beacons are chained: the next download starts only when the previous one has
                    // completed, so only one download runs at a time.
                    if (actualBeacon < beaconList.Count)
                    {
                        // Download picture into actual beacon
                        meltafenControl.DownloadPicture(beaconList[actualBeacon], beaconPicture);
                        labelActualDevice.Text = labelActualDeviceText + ": " + beaconList[actualBeacon].BeaconID;
                    }
                    else
                    {
                        // All devices done
                        buttonDownload.Text = MultiLang.ml.ml_string(95, "OK");
                        // The button now closes the dialog, and buttonDownload_Click returns early
                        // on this value.
                        buttonDownload.DialogResult = DialogResult.Cancel;
                        buttonDownload.Enabled = true;

                        // Show done
                        if (notAllDownloadsSuccessful)
                        {
                            // Some errors have occured
                            labelActualDevice.Text = MultiLang.ml.ml_string(194, "Some errors have occured. Please check the device list.");
                        }
                        else
                        {
                            // Everything was successful
                            labelActualDevice.Text = labelActualDevice.Text = MultiLang.ml.ml_string(123, "Done");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dispose all components of the form.
        /// </summary>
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
        /// Instantiates all elements of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PictureDownloadForm));
            this.buttonPictureFileBrowse = new System.Windows.Forms.Button();
            this.textBoxPictureFile = new System.Windows.Forms.TextBox();
            this.labelActualDevice = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonSetDefault = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.progressBarPictureDownload = new System.Windows.Forms.ProgressBar();
            this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
            this.groupBoxProgress = new System.Windows.Forms.GroupBox();
            this.groupBoxPicture = new System.Windows.Forms.GroupBox();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
            this.groupBoxProgress.SuspendLayout();
            this.groupBoxPicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPictureFileBrowse
            // 
            resources.ApplyResources(this.buttonPictureFileBrowse, "buttonPictureFileBrowse");
            this.buttonPictureFileBrowse.Name = "buttonPictureFileBrowse";
            this.buttonPictureFileBrowse.Click += new System.EventHandler(this.buttonPictureFileBrowse_Click);
            // 
            // textBoxPictureFile
            // 
            this.textBoxPictureFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxPictureFile, "textBoxPictureFile");
            this.textBoxPictureFile.Name = "textBoxPictureFile";
            this.textBoxPictureFile.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPictureFile_KeyPress);
            // 
            // labelActualDevice
            // 
            resources.ApplyResources(this.labelActualDevice, "labelActualDevice");
            this.labelActualDevice.Name = "labelActualDevice";
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonSetDefault);
            this.panelButtons.Controls.Add(this.buttonDownload);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonSetDefault
            // 
            resources.ApplyResources(this.buttonSetDefault, "buttonSetDefault");
            this.buttonSetDefault.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSetDefault.Name = "buttonSetDefault";
            this.buttonSetDefault.UseVisualStyleBackColor = false;
            this.buttonSetDefault.Click += new System.EventHandler(this.buttonSetDefault_Click);
            // 
            // buttonDownload
            // 
            resources.ApplyResources(this.buttonDownload, "buttonDownload");
            this.buttonDownload.BackColor = System.Drawing.SystemColors.Control;
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.UseVisualStyleBackColor = false;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // progressBarPictureDownload
            // 
            resources.ApplyResources(this.progressBarPictureDownload, "progressBarPictureDownload");
            this.progressBarPictureDownload.Name = "progressBarPictureDownload";
            this.progressBarPictureDownload.Step = 1;
            // 
            // pictureBoxPreview
            // 
            this.pictureBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxPreview, "pictureBoxPreview");
            this.pictureBoxPreview.Name = "pictureBoxPreview";
            this.pictureBoxPreview.TabStop = false;
            // 
            // groupBoxProgress
            // 
            this.groupBoxProgress.Controls.Add(this.labelActualDevice);
            this.groupBoxProgress.Controls.Add(this.progressBarPictureDownload);
            resources.ApplyResources(this.groupBoxProgress, "groupBoxProgress");
            this.groupBoxProgress.Name = "groupBoxProgress";
            this.groupBoxProgress.TabStop = false;
            // 
            // groupBoxPicture
            // 
            this.groupBoxPicture.Controls.Add(this.pictureBoxPreview);
            this.groupBoxPicture.Controls.Add(this.buttonPictureFileBrowse);
            this.groupBoxPicture.Controls.Add(this.textBoxPictureFile);
            resources.ApplyResources(this.groupBoxPicture, "groupBoxPicture");
            this.groupBoxPicture.Name = "groupBoxPicture";
            this.groupBoxPicture.TabStop = false;
            // 
            // PictureDownloadForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.groupBoxPicture);
            this.Controls.Add(this.groupBoxProgress);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PictureDownloadForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PictureDownloadForm_Closing);
            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
            this.groupBoxProgress.ResumeLayout(false);
            this.groupBoxPicture.ResumeLayout(false);
            this.groupBoxPicture.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
