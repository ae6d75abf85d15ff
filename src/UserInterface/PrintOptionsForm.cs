/*
 * Dialog that lets the user choose which device-list columns appear in a printout. The constructor
 * builds an ordered list of configuration-key and localized-label pairs. Some columns are left out
 * depending on the active beacon list filter and the dongle's licence flags. The labels are shown
 * in a checked list box in the same order, so item i always corresponds to columnsList[i]. Check
 * states are loaded from Setup.Configuration on open, and OK writes them back. Cancel only closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
    public class PrintOptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies the beacon list filter and the dongle licence flags that decide which columns
        /// are offered.
        /// </summary>
        TaldaLia.Control.MeltafenControl meltafenControl;
        /// <summary>
        /// Key is the configuration path suffix and Value is the label shown. The list order must
        /// match the checked list box item order.
        /// </summary>
        List<KeyValuePair<String, String>> columnsList;

        public PrintOptionsForm(TaldaLia.Control.MeltafenControl meltafenControl)
        {
            InitializeComponent();
            this.meltafenControl = meltafenControl;
            columnsList = new List<KeyValuePair<String, String>>();
            columnsList.Add(new KeyValuePair<String, String>("SerialNumber", MultiLang.ml.ml_string(248, "Serial number")));
            columnsList.Add(new KeyValuePair<String, String>("MacAddr", MultiLang.ml.ml_string(250, "W-LINK address")));
            // When the list is filtered to the Element model, the inventory number, battery type
            // and settings columns are not offered.
            if (meltafenControl.ActiveBeaconList.Filter != TaldaLia.Device.DeviceModel.Element)
            {
                columnsList.Add(new KeyValuePair<String, String>("InventoryNumber", MultiLang.ml.ml_string(252, "Inventory number")));
            }
            columnsList.Add(new KeyValuePair<String, String>("SelfTestResult", MultiLang.ml.ml_string(83, "Self test")));
            columnsList.Add(new KeyValuePair<String, String>("BatteryLevel", MultiLang.ml.ml_string(84, "Battery")));
            if (meltafenControl.ActiveBeaconList.Filter != TaldaLia.Device.DeviceModel.Element)
            {
                columnsList.Add(new KeyValuePair<String, String>("BatteryType", MultiLang.ml.ml_string(846, "Battery Type")));
                columnsList.Add(new KeyValuePair<String, String>("Configuration", MultiLang.ml.ml_string(274, "Settings")));
            }
            // Each licence flag adds its columns only when set.
            if (meltafenControl.ActiveDongle.LicenceCheckShowOperatingDuration)
            {
                columnsList.Add(new KeyValuePair<String, String>("DeviceLifeTime", MultiLang.ml.ml_string(842, "Total operating duration (d:hh:mm)")));
                columnsList.Add(new KeyValuePair<String, String>("DeviceRxTime", MultiLang.ml.ml_string(843, "Time in SEARCH")));
            }
            if (meltafenControl.ActiveDongle.LicenceCheckShowBootloaderInfo)
            {
                columnsList.Add(new KeyValuePair<String, String>("BootloaderVersion", MultiLang.ml.ml_string(839, "Bootloader")));
            }
            if (meltafenControl.ActiveDongle.LicenceCheckShowControllerInfo)
            {
                columnsList.Add(new KeyValuePair<String, String>("ControllerChip", MultiLang.ml.ml_string(840, "Controller")));
            }
            columnsList.Add(new KeyValuePair<String, String>("SwVersion", MultiLang.ml.ml_string(191, "FW version")));
            columnsList.Add(new KeyValuePair<String, String>("HwVersion", MultiLang.ml.ml_string(192, "HW version")));
            columnsList.Add(new KeyValuePair<String, String>("WarrantyDate", MultiLang.ml.ml_string(188, "Warranty expires")));
            if (meltafenControl.ActiveDongle.LicenceCheckShowManufactoringDate)
            {
                columnsList.Add(new KeyValuePair<String, String>("ManufacturingDate", MultiLang.ml.ml_string(189, "Manufacturing")));
            }
            columnsList.Add(new KeyValuePair<String, String>("NextServiceDate", MultiLang.ml.ml_string(193, "Next maintenance")));

            // The list box is cleared first and then filled in columnsList order, which keeps the
            // index alignment that the load and save methods rely on.
            checkedListBoxColumns.Items.Clear();
            foreach (var item in columnsList)
            {
                checkedListBoxColumns.Items.Add(item.Value);
            }

            ApplyOptionsData2Controls();
        }

        /// <summary>
        /// Restores each check from the stored setting. If GetBool reports no value, the column
        /// defaults to checked, so a first opening with nothing stored shows every column ticked.
        /// </summary>
        private void ApplyOptionsData2Controls()
        {
            for (int i = 0; i < columnsList.Count; i++)
            {
                bool showColumn;
                // For example, the key "SerialNumber" reads
                // "/Configuration/Print/DeviceList/Column/SerialNumber".
                if (Setup.Configuration.GetBool("/Configuration/Print/DeviceList/Column/" + columnsList[i].Key, out showColumn))
                {
                    checkedListBoxColumns.SetItemChecked(i, showColumn);
                }
                else
                {
                    checkedListBoxColumns.SetItemChecked(i, true);
                }
            }
        }

        /// <summary>
        /// Writes every offered column, storing false for unchecked ones. Columns left out by the
        /// filter or the licence flags are not written, so any value stored for them earlier stays
        /// as it was.
        /// </summary>
        private void ApplyControlData2Options()
        {
            for (int i = 0; i < columnsList.Count; i++)
            {
                bool showColumn = checkedListBoxColumns.GetItemChecked(i);
                Setup.Configuration.SetBool("/Configuration/Print/DeviceList/Column/" + columnsList[i].Key, showColumn);
            }
        }

        /// <summary>
        /// Settings are saved before DialogResult is set. buttonCancel carries DialogResult.Cancel
        /// and is the form's CancelButton, so Cancel or Escape closes the dialog without saving.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            ApplyControlData2Options();
            this.DialogResult = DialogResult.OK;
        }

        private void PrintOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Releases the designer component container when it was created, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintOptionsForm));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.labelDescription = new System.Windows.Forms.Label();
            this.checkedListBoxColumns = new System.Windows.Forms.CheckedListBox();
            this.panelButtons.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonOk);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // panelOptions
            // 
            resources.ApplyResources(this.panelOptions, "panelOptions");
            this.panelOptions.Controls.Add(this.labelDescription);
            this.panelOptions.Controls.Add(this.checkedListBoxColumns);
            this.panelOptions.Name = "panelOptions";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // checkedListBoxColumns
            // 
            this.checkedListBoxColumns.CheckOnClick = true;
            this.checkedListBoxColumns.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBoxColumns, "checkedListBoxColumns");
            this.checkedListBoxColumns.Name = "checkedListBoxColumns";
            // 
            // PrintOptionsForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelOptions);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintOptionsForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrintOptionsForm_FormClosing);
            this.panelButtons.ResumeLayout(false);
            this.panelOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panelButtons;
        private Button buttonCancel;
        private Button buttonOk;
        private Label labelDescription;
        private CheckedListBox checkedListBoxColumns;
        private Panel panelOptions;
    }
}
