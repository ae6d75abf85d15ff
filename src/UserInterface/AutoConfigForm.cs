/*
 * Loads a list of per-beacon settings from a .bac file and applies each entry to a matching
 * connected beacon, one beacon at a time. The Start click reads the file, reports entries with no
 * connected match and asks whether to go on, then calls SearchNextMatchingBeacon. That method
 * moves actualBeacon forward until it starts one configuration task on a non-virtual match, then
 * returns. OnTaskCompletedHandler advances the index when that task completes and resumes the
 * search, so the list is worked through by completion events rather than by a loop. The event
 * subscription made in the constructor is removed when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using TaldaLia.Control;
using TaldaLia.Scheduling.Tasks;
using TaldaLia.Scheduling;
using TaldaLia.Device;


#pragma warning disable 1591

namespace TaldaLia.UserInterface
{
	/// <summary>
	/// Summary description for AutoConfigForm.
	/// </summary>
	public class AutoConfigForm : Form
	{
        private System.ComponentModel.Container components;
        private Button buttonAutoConfigFileBrowse;
        private TextBox textBoxAutoConfigFile;
        private Label labelActualDevice;
        private Panel panelButtons;
        private Button buttonStart;
        private Button buttonCancel;
        private ProgressBar progressBarAutoConfig;
        private MeltafenControl meltafenControl;
        /// <summary>
        /// Index into autoConfigurationList of the entry being handled, shared by the search and
        /// the completion handler; the foreach variables named actualBeacon inside those methods
        /// shadow this field, so the field is always reached through this.
        /// </summary>
        private int actualBeacon;
        private List<BeaconAutoConfiguration> autoConfigurationList;
        /// <summary>
        /// Base texts of the device label and progress group box, captured once so that ": value"
        /// suffixes can be rebuilt each time without piling up.
        /// </summary>
        private string labelActualDeviceText = "";
        private string labelActualProgressText = "";
        private GroupBox groupBoxProgress;
        private GroupBox groupBoxFile;
        /// <summary>
        /// Kept so that the very same delegate instance can be removed from TaskCompletedEvent on
        /// closing.
        /// </summary>
        private EventHandler<TaskCompletedEventArgs> taskCompletedDelegate;




		/// <summary>
		/// Constructor.
		/// </summary>
		public AutoConfigForm(MeltafenControl meltafenControl)
		{
            InitializeComponent();

            // Try to load labels
            this.labelActualDeviceText = this.labelActualDevice.Text;
            this.labelActualProgressText = this.groupBoxProgress.Text;
            progressBarAutoConfig.Value = 0;
            this.groupBoxProgress.Text = this.labelActualProgressText + ": " + this.progressBarAutoConfig.Value + "%";

            this.meltafenControl = meltafenControl;

            // Attach for events
            taskCompletedDelegate = new EventHandler<TaskCompletedEventArgs>(this.OnTaskCompletedHandler);
            // From here on, every task completed by this control reaches the form until
            // AutoConfigForm_Closing unsubscribes.
            this.meltafenControl.TaskCompletedEvent += taskCompletedDelegate;

            // Get the last used configuration
            if (Setup.Configuration.Exists("/Configuration/Files/AutoConfiguration", new object[] { }))
            {
                // Restores the path used last time, stored under the same key that the Browse and
                // Start handlers write.
                this.textBoxAutoConfigFile.Text = Setup.Configuration.GetString("/Configuration/Files/AutoConfiguration", new object[] { });
            }

            this.actualBeacon = 0;
        }

		#region ** UI logic **


        private void buttonAutoConfigFileBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = Setup.ConfigurationFolderPath;
            ofd.DefaultExt = "bac";
            // The filter alternates description|pattern pairs: .bac files first, all files second.
            ofd.Filter = MultiLang.ml.ml_string(129, "Barryvox configuration files") + " (*.bac)|*.bac|" + MultiLang.ml.ml_string(187, "All files") + " (*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.textBoxAutoConfigFile.Text = ofd.FileName;
                // Persists the chosen path right away so the next form opens with it.
                Setup.Configuration.SetString("/Configuration/Files/AutoConfiguration", this.textBoxAutoConfigFile.Text);
            }
        }


        private void buttonStart_Click(object sender, EventArgs e)
        {
            string path;
            List<BeaconAutoConfiguration> notAvailableBeacons;
            bool start;

            // After the run finishes, this button is relabelled with DialogResult Cancel, so a
            // click on it should only close the dialog and must not start a new run.
            if (this.buttonStart.DialogResult == DialogResult.Cancel)
                return;

            // Check the file path
            path = textBoxAutoConfigFile.Text;

            // Load and verify the settings-file
            if (File.Exists(path))
            {
                Setup.Configuration.SetString("/Configuration/Files/AutoConfiguration", this.textBoxAutoConfigFile.Text);

                string errorSetting;
                // On success autoConfigurationList is replaced by the file's entries; on failure
                // errorSetting names the setting that could not be read and is shown to the user.
                if (!BeaconConfig.ReadFromBacFile(path, this.meltafenControl.ActiveDongle, out this.autoConfigurationList, out errorSetting))
                {
                    MessageBox.Show(MultiLang.ml.ml_string(510, "The settings could not be loaded.") + " (" + MultiLang.ml.ml_string(379, "Setting") + ": " + errorSetting + ")", MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show(MultiLang.ml.ml_string(127, "Auto config file does not exist."), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }            

            // Lock UI for starting
            this.buttonStart.Enabled = false;
            // The UI stays locked for the rest of the run; only buttonStart is re-enabled, and
            // only when all entries are done.
            this.buttonAutoConfigFileBrowse.Enabled = false;
            this.textBoxAutoConfigFile.Enabled = false;

            // Check precondition to start the flashing
            notAvailableBeacons = new List<BeaconAutoConfiguration>();
            foreach (BeaconAutoConfiguration autoConfig in this.autoConfigurationList)
            {
                bool foundBeacon = false;

                foreach (Beacon actualBeacon in this.meltafenControl.ActiveBeaconList)
                {
                    // An identifier field filters only when set: MacAddress 0 or an empty serial
                    // or inventory number means any value. An entry with only a serial number
                    // matches the first listed beacon whose serial equals it, whatever its MAC; an
                    // entry with nothing set matches the first beacon in the list.
                    if (autoConfig.Identifier.MacAddress != 0 && actualBeacon.MacAddr != autoConfig.Identifier.MacAddress)
                        continue;
                    if (!string.IsNullOrEmpty(autoConfig.Identifier.SerialNumber) && actualBeacon.Information.SerialNumber != autoConfig.Identifier.SerialNumber)
                        continue;
                    if (!string.IsNullOrEmpty(autoConfig.Identifier.InventoryNumber) && actualBeacon.Information.InventoryNumber != autoConfig.Identifier.InventoryNumber)
                        continue;

                    // If we get here, the beacon was found
                    foundBeacon = true;
                    break;
                }

                // If beacon was not found: Add to list of not available beacons
                if (!foundBeacon)
                    notAvailableBeacons.Add(autoConfig);
            }

            // Check if some beacons were not found.
            start = true;
            if (notAvailableBeacons.Count > 0)
            {
                string message = MultiLang.ml.ml_string(126, "The following devices are not available:") + Environment.NewLine + Environment.NewLine;

                foreach (BeaconAutoConfiguration elem in notAvailableBeacons)
                {
                    // The null-conditional turns a null identifier into an empty line instead of
                    // throwing while building the message.
                    message = message + "  " + elem.Identifier?.ToString() + Environment.NewLine;
                }

                message = message + Environment.NewLine + Environment.NewLine + MultiLang.ml.ml_string(124, "Do you want to continue with the automatic configuration anyway?");
                // Answering No closes the form without configuring anything; Yes goes on, and
                // entries still unmatched are later skipped by SearchNextMatchingBeacon.
                if (MessageBox.Show(message, MultiLang.ml.ml_string(125, "Missing devices"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    start = false;
            }

            if (start == true)	// Start the configuration
            {
                this.SearchNextMatchingBeacon();
            }
            else	// Cancel
            {
                this.Close();
            }
        }



        private void SearchNextMatchingBeacon()
        {
            bool foundBeacon = false;
            bool startedConfig = false;

            // Each pass handles one entry: either a configuration task is started and the loop
            // breaks, or the entry is skipped and the index advances.
            while ( this.actualBeacon < this.autoConfigurationList.Count )
            {
                this.labelActualDevice.Text = this.labelActualDeviceText + ": " + this.autoConfigurationList[this.actualBeacon].Identifier?.ToString();

                // Check connected beacons
                foreach (Beacon actualBeacon in this.meltafenControl.ActiveBeaconList)
                {
                    // Same matching rule as in buttonStart_Click; a virtual beacon counts as found
                    // but is not configured, so its entry is skipped like a missing one.
                    if (this.autoConfigurationList[this.actualBeacon].Identifier.MacAddress != 0 && actualBeacon.MacAddr != this.autoConfigurationList[this.actualBeacon].Identifier.MacAddress)
                        continue;
                    if (!string.IsNullOrEmpty(this.autoConfigurationList[this.actualBeacon].Identifier.SerialNumber) && actualBeacon.Information.SerialNumber != this.autoConfigurationList[this.actualBeacon].Identifier.SerialNumber)
                        continue;
                    if (!string.IsNullOrEmpty(this.autoConfigurationList[this.actualBeacon].Identifier.InventoryNumber) && actualBeacon.Information.InventoryNumber != this.autoConfigurationList[this.actualBeacon].Identifier.InventoryNumber)
                        continue;

                    // If we get here, the beacon was found
                    foundBeacon = true;

                    // Check if this is not a virtual beacon
                    if (actualBeacon.IsVirtual == false)
                    {
                        // Starts the configuration; its end is reported through
                        // TaskCompletedEvent, which calls OnTaskCompletedHandler.
                        this.meltafenControl.BeaconAutoConfiguration(actualBeacon, this.autoConfigurationList[this.actualBeacon]);
                        startedConfig = true;
                    }
                    break;
                }

                // Leaving here keeps actualBeacon on the running entry; the completion handler
                // advances it.
                if (foundBeacon == true && startedConfig == true)
                {
                    break;
                }

                // If we get here, the beacon was not found, or it was a virtual one
                // Next beacon
                this.actualBeacon++;
                // Update progress bar
                try    { this.progressBarAutoConfig.Value = 100 * this.actualBeacon / this.autoConfigurationList.Count; }
                catch { this.progressBarAutoConfig.Value = 100; }
                // Progress is 100 * index / count with integer division, e.g. 3 of 8 entries gives
                // 37%; any exception from that computation or assignment sets the bar to 100.
                this.groupBoxProgress.Text = this.labelActualProgressText + ": " + this.progressBarAutoConfig.Value + "%";
            }

            // Finished
            if (foundBeacon == false || this.actualBeacon >= this.autoConfigurationList.Count)
            {
                // The break above is taken only with foundBeacon true, so this block in effect
                // runs only when the index has reached the end of the list.
                this.buttonStart.Text = MultiLang.ml.ml_string(122, "OK");
                // With DialogResult Cancel the same button now ends the dialog, and the guard at
                // the start of buttonStart_Click keeps it from starting another run.
                this.buttonStart.DialogResult = DialogResult.Cancel;
                this.buttonStart.Enabled = true;
                this.labelActualDevice.Text = MultiLang.ml.ml_string(123, "Done");
            }
        }



        /// <summary>
        /// Runs for every task completed by the control, not only for tasks started by this form,
        /// and may be raised on a thread other than the UI thread.
        /// </summary>
        private void OnTaskCompletedHandler(object source, TaskCompletedEventArgs e)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread ID of the creating thread
            if (this.InvokeRequired)
            {
                // Re-posts the same call onto the thread that created the form and returns, so the
                // body below always touches controls on the UI thread.
                this.BeginInvoke(new EventHandler<TaskCompletedEventArgs>(this.OnTaskCompletedHandler), new object[] { source, e });
                return;
            }

            // Config task
            if (e.Task.GetType() == typeof(TaskBeaconAutoConfiguration))
            {                
                // The index advance and the next search run as one step; completions of other task
                // types are ignored and do not move the index.
                lock (this)
                {
                    // Continue with the next beacon
                    this.actualBeacon++;
                    // Update progress bar
                    try    { this.progressBarAutoConfig.Value = 100 * this.actualBeacon / this.autoConfigurationList.Count; }
                    catch { this.progressBarAutoConfig.Value = 100; }
                    this.groupBoxProgress.Text = this.labelActualProgressText + ": " + this.progressBarAutoConfig.Value + "%";

                    this.SearchNextMatchingBeacon();
                }
            }
        }


        /// <summary>
        /// Unsubscribing stops completions from reaching a form that is closing.
        /// </summary>
        private void AutoConfigForm_Closing(object sender, CancelEventArgs e)
        {
            // Deregister events
            this.meltafenControl.TaskCompletedEvent -= taskCompletedDelegate;
        }
		#endregion


		#region ** Generic Windows Form code **

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components holds designer-created components; it is released only when disposing is
            // true, and the base class always cleans up after it.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoConfigForm));
            this.buttonAutoConfigFileBrowse = new System.Windows.Forms.Button();
            this.textBoxAutoConfigFile = new System.Windows.Forms.TextBox();
            this.labelActualDevice = new System.Windows.Forms.Label();
            this.progressBarAutoConfig = new System.Windows.Forms.ProgressBar();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxProgress = new System.Windows.Forms.GroupBox();
            this.groupBoxFile = new System.Windows.Forms.GroupBox();
            this.panelButtons.SuspendLayout();
            this.groupBoxProgress.SuspendLayout();
            this.groupBoxFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAutoConfigFileBrowse
            // 
            resources.ApplyResources(this.buttonAutoConfigFileBrowse, "buttonAutoConfigFileBrowse");
            this.buttonAutoConfigFileBrowse.Name = "buttonAutoConfigFileBrowse";
            this.buttonAutoConfigFileBrowse.Click += new System.EventHandler(this.buttonAutoConfigFileBrowse_Click);
            // 
            // textBoxAutoConfigFile
            // 
            this.textBoxAutoConfigFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxAutoConfigFile, "textBoxAutoConfigFile");
            this.textBoxAutoConfigFile.Name = "textBoxAutoConfigFile";
            // 
            // labelActualDevice
            // 
            resources.ApplyResources(this.labelActualDevice, "labelActualDevice");
            this.labelActualDevice.Name = "labelActualDevice";
            // 
            // progressBarAutoConfig
            // 
            resources.ApplyResources(this.progressBarAutoConfig, "progressBarAutoConfig");
            this.progressBarAutoConfig.Name = "progressBarAutoConfig";
            this.progressBarAutoConfig.Step = 1;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonStart);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonStart
            // 
            resources.ApplyResources(this.buttonStart, "buttonStart");
            this.buttonStart.BackColor = System.Drawing.SystemColors.Control;
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.UseVisualStyleBackColor = false;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // groupBoxProgress
            // 
            this.groupBoxProgress.Controls.Add(this.labelActualDevice);
            this.groupBoxProgress.Controls.Add(this.progressBarAutoConfig);
            resources.ApplyResources(this.groupBoxProgress, "groupBoxProgress");
            this.groupBoxProgress.Name = "groupBoxProgress";
            this.groupBoxProgress.TabStop = false;
            // 
            // groupBoxFile
            // 
            this.groupBoxFile.Controls.Add(this.buttonAutoConfigFileBrowse);
            this.groupBoxFile.Controls.Add(this.textBoxAutoConfigFile);
            resources.ApplyResources(this.groupBoxFile, "groupBoxFile");
            this.groupBoxFile.Name = "groupBoxFile";
            this.groupBoxFile.TabStop = false;
            // 
            // AutoConfigForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.groupBoxFile);
            this.Controls.Add(this.groupBoxProgress);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoConfigForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AutoConfigForm_Closing);
            this.panelButtons.ResumeLayout(false);
            this.groupBoxProgress.ResumeLayout(false);
            this.groupBoxFile.ResumeLayout(false);
            this.groupBoxFile.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
	}
}
