/*
 * Shows and edits service data for one or more selected beacons in a fixed dialog. The constructor
 * fills the controls through ApplyServiceData2Controls. It then enables or locks editing based on
 * the active dongle's licence flags, the beacon list filter, how many beacons are selected, and
 * whether any of them is the dongle's golden device. With several beacons, most fields are filled
 * only when the *Identical properties find that the beacons which have the field valid agree with
 * the first beacon. Change buttons copy edited values into each beacon's Information and push them
 * with MeltafenControl.WriteBeaconInformation and a flag value. Delete buttons clear a log list of
 * the first beacon and call ClearBeaconInformation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TaldaLia.Control;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
	/// <summary>
	/// Expects a non-empty beaconList: nearly every path reads beaconList[0] without checking the
	/// count first.
	/// </summary>
	public class ServiceForm : Form
	{
        /// <summary>
        /// Supplies ActiveDongle, whose type and licence flags drive the combo contents and control
        /// states, and performs the device writes and clears.
        /// </summary>
        private MeltafenControl meltafenControl;
        /// <summary>
        /// The selected beacons; index 0 is the reference for every comparison and the only target
        /// of the single-device actions.
        /// </summary>
        private BeaconList beaconList;
        /// <summary>
        /// Set in the constructor when any listed beacon's serial number equals the dongle's golden
        /// device serial; read only there to lock all change buttons.
        /// </summary>
        private bool isGoldeDevice;
        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Panel panelService;
		private System.Windows.Forms.Label labelSerialNumber;
		private System.Windows.Forms.TextBox textBoxSerialNumber;
		private System.Windows.Forms.TextBox textBoxMacAddress;
		private System.Windows.Forms.Label labelDeviceType;
		private System.Windows.Forms.Label labelMacAddress;
		private System.Windows.Forms.TextBox textBoxHwVersion;
		private System.Windows.Forms.TextBox textBoxSwVersion;
		private System.Windows.Forms.Label labelHwVersion;
		private System.Windows.Forms.Label labelSwVersion;
		private System.Windows.Forms.Label labelWarrantyData;
		private System.Windows.Forms.Label labelManufacturingDate;
		private System.Windows.Forms.TextBox textBoxWarrantyData;
		private System.Windows.Forms.TextBox textBoxNextService;
		private System.Windows.Forms.Label labelNextService;
		private System.Windows.Forms.TextBox textBoxServices;
		private System.Windows.Forms.Label labelServices;
		private System.Windows.Forms.Label labelVitalDataHistory;
		private System.Windows.Forms.Button buttonChangeDeviceType;
        private System.Windows.Forms.Button buttonChangeInventoryDesignation;
		private System.Windows.Forms.Button buttonChangeWarrantyData;
		private System.Windows.Forms.Button buttonChangeNextService;
		private System.Windows.Forms.Button buttonDeleteServices;
		private System.Windows.Forms.Button buttonDeleteVitalDataHistory;
		private System.Windows.Forms.TextBox textBoxVitalDataHistoryMotion;
		private System.Windows.Forms.TextBox textBoxVitalDataHistoryVital;
		private System.Windows.Forms.Label labelVitalDataHistoryMotion;
		private System.Windows.Forms.Label labelVitalDataHistoryVital;
		private System.Windows.Forms.TextBox textBoxManufacturingDate;
		private System.Windows.Forms.ComboBox comboBoxDeviceType;
		private System.Windows.Forms.TextBox textBoxInventoryNumber;
		private System.Windows.Forms.TextBox textBoxOperationTimeSearch;
		private System.Windows.Forms.TextBox textBoxOperationTimeTotal;
		private System.Windows.Forms.Label labelOperationTimeSearch;
		private System.Windows.Forms.Label labelOperationTimeTotal;
		private System.Windows.Forms.Label labelInventoryNumber;

		/// <summary>
		/// The order is fixed: designer setup, combo items, window title, field values, then
		/// permissions. Later steps override Enabled states set by earlier ones.
		/// </summary>
		public ServiceForm(MeltafenControl actMeltafenControl, BeaconList beaconList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            isGoldeDevice = false;

			meltafenControl = actMeltafenControl;
			this.beaconList = beaconList;

            // MaxLength limits only what the user types; text assigned from code, such as the
            // inventory number read from the beacon, is not cut.
            textBoxInventoryNumber.MaxLength = 10;
            textBoxSerialNumber.MaxLength = 10;

            // The Usa list has no Region A item, so combo indexes sit one below the DeviceType
            // values; ApplyServiceData2Controls subtracts 1 and buttonChangeDeviceType_Click adds
            // 1 to match.
            if (meltafenControl.ActiveDongle.Type == DeviceType.Usa)
            {
                comboBoxDeviceType.Items.AddRange(new object[] {
					MultiLang.ml.ml_string(44, "Region B (US, CA, NZ)"),
					MultiLang.ml.ml_string(177, "None")});
            }
            else
            {
                comboBoxDeviceType.Items.AddRange(new object[] {
					MultiLang.ml.ml_string(769, "Region A (Europe)"),
                    MultiLang.ml.ml_string(44, "Region B (US, CA, NZ)"),
					MultiLang.ml.ml_string(177, "None")});
            }

			// Builds the title as the form's text plus the beacon IDs in brackets, separated by ",
			// ". A golden beacon gets its suffix right after its ID, e.g. "Service (A, B-Golden
			// device)".
			string actText = this.Text + " (";
			for(int actBeaconIndex = 0; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
			{
				if(actBeaconIndex > 0) actText += ", ";
				actText += beaconList[actBeaconIndex].BeaconID;

                // Check if the device is a golden device.
                if (meltafenControl.ActiveDongle.Configuration.GoldenDeviceSerialNb
                    == beaconList[actBeaconIndex].Information.SerialNumber)
                {
                    actText += "-" + MultiLang.ml.ml_string(618, "Golden device");
                    isGoldeDevice = true;
                }
			}

			actText += ")";
			this.Text = actText;

			// Runs before the permission block, so the Enabled values set below override what it
			// sets. buttonChangeDeviceType is touched again only by the golden device block.
			ApplyServiceData2Controls();

            //-----------------------------------------------------------------
            // MELTAFEN_752
            buttonChangeInventoryDesignation.Enabled = meltafenControl.ActiveDongle.LicenceCheckChangeInventoryDesignation //MELTAFEN_718 //MELTAFEN_741 //MELTAFEN_752
                                                        && (beaconList.Filter == DeviceModel.Pulse); //MELTAFEN_752
            // The inventory number is editable only when the licence allows it and the list filter
            // is Pulse, the same condition that enables its change button.
            textBoxInventoryNumber.ReadOnly = !meltafenControl.ActiveDongle.LicenceCheckChangeInventoryDesignation //MELTAFEN_718 //MELTAFEN_741
                                                        || beaconList.Filter != DeviceModel.Pulse; //MELTAFEN_648 //MELTAFEN_752


            // Next service date editing is on or off together with its button according to one
            // licence flag.
            buttonChangeNextService.Enabled = meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate; //MELTAFEN_718
			textBoxNextService.ReadOnly = !meltafenControl.ActiveDongle.LicenceCheckChangeServiceDate; //MELTAFEN_718

			// The services log can only be deleted with the matching licence flag; the
			// multi-selection and golden checks below may still turn it off.
			buttonDeleteServices.Enabled = meltafenControl.ActiveDongle.LicenceCheckDeleteServiceHistory; //MELTAFEN_718

            //-----------------------------------------------------------------
            // MELTAFEN_752
			buttonDeleteVitalDataHistory.Enabled = meltafenControl.ActiveDongle.LicenceCheckDeleteVitalHistory //MELTAFEN_718
                                                    && beaconList.Filter == DeviceModel.Pulse; //MELTAFEN_752

			// The warranty date text box and button follow one licence flag. The flag value is
			// spelled as the dongle property spells it.
			buttonChangeWarrantyData.Enabled = meltafenControl.ActiveDongle.LicenceCheckChangeWarrentyDate; //MELTAFEN_718
			textBoxWarrantyData.ReadOnly = !meltafenControl.ActiveDongle.LicenceCheckChangeWarrentyDate; //MELTAFEN_718

            // These three actions act on beaconList[0] only, so they are disabled whenever several
            // beacons are shown.
            if (beaconList.Count > 1) //multiple devices selected?
            {
                buttonChangeInventoryDesignation.Enabled = false;
                buttonDeleteServices.Enabled = false;
                buttonDeleteVitalDataHistory.Enabled = false;
            }

            // prevent changing parameters that should not be changed on golden device
            // prevent user from mixing these golden data with actual data
            if (isGoldeDevice)
            {
                // Runs after every other enabling, including ApplyServiceData2Controls, so no
                // write or clear button can fire for a golden device even when the licence allows
                // it.
                buttonChangeInventoryDesignation.Enabled = false;
                buttonDeleteServices.Enabled = false;
                buttonDeleteVitalDataHistory.Enabled = false;
                buttonChangeWarrantyData.Enabled = false;
                buttonChangeNextService.Enabled = false;
                buttonChangeDeviceType.Enabled = false;
            }

            // MELTAFEN_761 //some customs not want to see operating time
            textBoxOperationTimeSearch.Visible = meltafenControl.ActiveDongle.LicenceCheckShowOperatingDuration;
            // Only visibility changes here; ApplyServiceData2Controls has already filled these
            // boxes either way.
            textBoxOperationTimeTotal.Visible = meltafenControl.ActiveDongle.LicenceCheckShowOperatingDuration;
            labelOperationTimeSearch.Visible = meltafenControl.ActiveDongle.LicenceCheckShowOperatingDuration;
            labelOperationTimeTotal.Visible = meltafenControl.ActiveDongle.LicenceCheckShowOperatingDuration;
		}

		/// <summary>
		/// Compares each beacon's software version text with beacon 0's, skipping beacons without
		/// valid flag 8. Example: "1.2", invalid, "1.2" gives true; a third beacon with "1.3" gives
		/// false.
		/// </summary>
		private bool SwVersionIdentical
		{ 
			get
			{
				// A single beacon always counts as identical; with no beacons the loop would not
				// run either and the result is also true.
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					// Beacon 0's own validity is not checked here; the caller checks it before
					// using the result.
					if(beaconList[actBeaconIndex].Information.IsValid(8u)
						&& beaconList[0].Information.SwVersion.ToString() != beaconList[actBeaconIndex].Information.SwVersion.ToString())
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Same scheme as SwVersionIdentical, using flag 16 and the hardware version text.
		/// </summary>
		private bool HwVersionIdentical
		{ 
			get
			{
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					if(beaconList[actBeaconIndex].Information.IsValid(16u)
						&& beaconList[0].Information.HwVersion.ToString() != beaconList[actBeaconIndex].Information.HwVersion.ToString())
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Unlike the other comparisons, this one has no validity flag: every beacon's Type must
		/// equal beacon 0's.
		/// </summary>
		private bool DeviceTypeIdentical
		{ 
			get
			{
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					if(   beaconList[0].Information.Type               != beaconList[actBeaconIndex].Information.Type)
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Uses flag 32 and compares full DateTime values, so two dates on the same day but with
		/// different times count as different even though ToShortDateString would show them alike.
		/// </summary>
		private bool ManufactoringDateIdentical
		{ 
			get
			{
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					if(beaconList[actBeaconIndex].Information.IsValid(32u)
						&& beaconList[0].Information.ManufacturingDate != beaconList[actBeaconIndex].Information.ManufacturingDate)
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Same scheme with flag 64 for the warranty date.
		/// </summary>
		private bool WarrantyDateIdentical
		{ 
			get
			{
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					if(beaconList[actBeaconIndex].Information.IsValid(64u)
						&& beaconList[0].Information.WarrantyDate != beaconList[actBeaconIndex].Information.WarrantyDate)
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Same scheme with flag 128 for the next service date.
		/// </summary>
		private bool NextServiceDateIdentical
		{ 
			get
			{
				if(beaconList.Count == 1)
				{
					return(true);
				}

				for(int actBeaconIndex = 1; actBeaconIndex < beaconList.Count; ++actBeaconIndex)
				{
					if(beaconList[actBeaconIndex].Information.IsValid(128u)
						&& beaconList[0].Information.NextServiceDate != beaconList[actBeaconIndex].Information.NextServiceDate)
					{
						return(false);
					}
				}

				return(true);
			}
		}

		/// <summary>
		/// Fills every display control from beaconList. Identity data, histories and operating
		/// times are shown only for a single beacon. Shared fields are shown only when the matching
		/// *Identical property agrees.
		/// </summary>
		private void ApplyServiceData2Controls()
		{
			try
			{
                // The serial number needs both flag 512 and a single selection; otherwise the box
                // is blanked rather than showing beacon 0's value.
                if (beaconList[0].Information.IsValid(512u)
					&& beaconList.Count == 1)
				{
					textBoxSerialNumber.Text = beaconList[0].Information.SerialNumber;
				}
				else
				{
					textBoxSerialNumber.Text = "";
				}
                //------------------
                if (beaconList[0].Information.IsValid(256u)
                    && beaconList.Count == 1)
                {
                    textBoxInventoryNumber.Text = beaconList[0].Information.InventoryNumber;
                }
                else
                {
                    textBoxInventoryNumber.Text = "";
                }
				// The MAC address has no validity flag and is shown only for one beacon.
				if(beaconList.Count == 1)
				{
					textBoxMacAddress.Text = beaconList[0].MacAddrString;
				}
				else
				{
					textBoxMacAddress.Text = "";
				}

				// The device type is shown only when it is not Init and all beacons agree;
				// otherwise the combo and its button are disabled.
				if(beaconList[0].Information.Type != DeviceType.Init
					&& DeviceTypeIdentical
				  )
				{
                    // MELTAFEN_546
                    if (meltafenControl.ActiveDongle.Type == DeviceType.Usa)
                    {
                        // The Usa combo has no item for a Europe device, so such a device cannot
                        // be shown or changed there.
                        if (beaconList[0].Information.Type == DeviceType.Europe)
                        {
                            comboBoxDeviceType.Enabled = false;
                            buttonChangeDeviceType.Enabled = false;
                        }
                        else
                        {
                            comboBoxDeviceType.Enabled = true;
                            buttonChangeDeviceType.Enabled = true;
                            // For an enum, GetHashCode returns its numeric value, and the Usa list
                            // is shifted by one. A type with value 2 selects index 1, which is
                            // "None".
                            comboBoxDeviceType.SelectedIndex = beaconList[0].Information.Type.GetHashCode() - 1;
                        }
                    }
                    else
                    {
                        // Here the index equals the enum value, so the item order Region A, Region
                        // B, None must follow DeviceType's numbering.
                        comboBoxDeviceType.SelectedIndex = beaconList[0].Information.Type.GetHashCode();
                    }
				}
				else
				{
					// Disabling here is not undone later; only the golden device block touches
					// these controls again.
					comboBoxDeviceType.Enabled = false;
					buttonChangeDeviceType.Enabled = false;
				}

				if(beaconList[0].Information.IsValid(8u)
					&& SwVersionIdentical
				  )
				{
					textBoxSwVersion.Text = beaconList[0].Information.SwVersion.ToString();
				}
				else
				{
					textBoxSwVersion.Text = "";
				}

				if(beaconList[0].Information.IsValid(16u)
					&& HwVersionIdentical
				  )
				{
					textBoxHwVersion.Text = beaconList[0].Information.HwVersion.ToString();
				}
				else
				{
					textBoxHwVersion.Text = "";
				}

				// Without flag 32 the manufacturing date box is left as the designer set it and
				// stays enabled.
				if(beaconList[0].Information.IsValid(32u))
				{
                    if (meltafenControl.ActiveDongle.LicenceCheckShowManufactoringDate)
                    {
                        if (ManufactoringDateIdentical)
					    {
						    textBoxManufacturingDate.Text = beaconList[0].Information.ManufacturingDate.ToShortDateString();
					    }
					    else
					    {
						    textBoxManufacturingDate.Text = "";
					    }
                    }
                    else
                    {
                        // When the licence hides the date, a dash replaces it and both box and
                        // label are greyed, even if the date is valid.
                        textBoxManufacturingDate.Text = "-";
                        textBoxManufacturingDate.Enabled = false;
                        labelManufacturingDate.Enabled = false;
                    }
				}

				if(beaconList[0].Information.IsValid(64u)
					&& WarrantyDateIdentical
				  )
				{
					textBoxWarrantyData.Text = beaconList[0].Information.WarrantyDate.ToShortDateString();
				}
				else
				{
					textBoxWarrantyData.Text = "";
				}
				
				if(beaconList[0].Information.IsValid(128u)
					&& NextServiceDateIdentical
				  )
				{
					textBoxNextService.Text = beaconList[0].Information.NextServiceDate.ToShortDateString();
				}
				else
				{
					textBoxNextService.Text = "";
				}

				// Logs and operating times belong to one device, so with several beacons these
				// boxes keep their designer text.
				if(beaconList.Count == 1)
				{
					textBoxServices.Text = "";
					// Service dates are written one per line in list order, joined by
					// Environment.NewLine.
					for(int actServiceIndex = 0; actServiceIndex < beaconList[0].Information.BeaconServiceLogList.Count; ++actServiceIndex)
					{
						if(actServiceIndex > 0)
						{
							textBoxServices.Text += Environment.NewLine;
						}

						textBoxServices.Text += ((BeaconServiceLog)beaconList[0].Information.BeaconServiceLogList[actServiceIndex]).ServiceDate.ToShortDateString();
					}

					if(beaconList[0].Information.BeaconServiceLogList.Count == 0)
					{
						textBoxServices.Text = "-";
					}

					// Pads the box to five lines; for example, 2 service dates get 3 "-" lines
					// appended.
					if(beaconList[0].Information.BeaconServiceLogList.Count < 5)
					{
						// Fill up with "-""
						for(int actBlankIndex = 0; actBlankIndex < 5 - beaconList[0].Information.BeaconServiceLogList.Count; ++actBlankIndex)
						{
							textBoxServices.Text += Environment.NewLine + "-";
						}
					}

					// The motion column lists each vital log's BurialDuration, one line per entry.
					textBoxVitalDataHistoryMotion.Text = "";
					for(int actLogIndex = 0; actLogIndex < beaconList[0].Information.BeaconVitalLogList.Count; ++actLogIndex)
					{
						if(actLogIndex > 0)
						{
							textBoxVitalDataHistoryMotion.Text += Environment.NewLine;
						}
						TimeSpan actBurialTimeSpan = ((BeaconVitalLog)beaconList[0].Information.BeaconVitalLogList[actLogIndex]).BurialDuration;
						// TimeSpan.Hours and Minutes are the hour and minute parts of the span,
						// written as e.g. "3h 15m".
						textBoxVitalDataHistoryMotion.Text += String.Format("{0}h {1}m",
							actBurialTimeSpan.Hours, actBurialTimeSpan.Minutes);
					}
					if(beaconList[0].Information.BeaconVitalLogList.Count == 0)
					{
						textBoxVitalDataHistoryMotion.Text = "-";
					}

					if(beaconList[0].Information.BeaconVitalLogList.Count < 5)
					{
						// Fill up with "-""
						for(int actBlankIndex = 0; actBlankIndex < 5 - beaconList[0].Information.BeaconVitalLogList.Count; ++actBlankIndex)
						{
							textBoxVitalDataHistoryMotion.Text += Environment.NewLine + "-";
						}
					}

					// Walks the same log list in the same order as the motion column, so line n of
					// both boxes belongs to the same log entry.
					textBoxVitalDataHistoryVital.Text = "";
					for(int actLogIndex = 0; actLogIndex < beaconList[0].Information.BeaconVitalLogList.Count; ++actLogIndex)
					{
						if(actLogIndex > 0)
						{
							textBoxVitalDataHistoryVital.Text += Environment.NewLine;
						}
						TimeSpan actVitalTimeSpan = ((BeaconVitalLog)beaconList[0].Information.BeaconVitalLogList[actLogIndex]).VitalDuration;
						textBoxVitalDataHistoryVital.Text += String.Format("{0}h {1}m",
							actVitalTimeSpan.Hours, actVitalTimeSpan.Minutes);
					}
					if(beaconList[0].Information.BeaconVitalLogList.Count == 0)
					{
						textBoxVitalDataHistoryVital.Text = "-";
					}

					if(beaconList[0].Information.BeaconVitalLogList.Count < 5)
					{
						// Fill up with "-""
						for(int actBlankIndex = 0; actBlankIndex < 5 - beaconList[0].Information.BeaconVitalLogList.Count; ++actBlankIndex)
						{
							textBoxVitalDataHistoryVital.Text += Environment.NewLine + "-";
						}
					}

                    // operation duration
					if (beaconList[0].Information.IsValid(16384u))
					{
						// Shown only with flag 16384, formatted by
						// Auxiliary.StringHelper.SecondsToDaysHoursMinutes with false as the
						// second argument.
						textBoxOperationTimeTotal.Text = Auxiliary.StringHelper.SecondsToDaysHoursMinutes(
							beaconList[0].Information.DeviceLifeTime, false);
					}
					else
					{
						textBoxOperationTimeTotal.Text = "";
					}

                    // The search time uses flag 32768 and DeviceRxTime, formatted the same way as
                    // the total.
                    if (beaconList[0].Information.IsValid(32768u))
                    {
                        textBoxOperationTimeSearch.Text = Auxiliary.StringHelper.SecondsToDaysHoursMinutes(
                            beaconList[0].Information.DeviceRxTime, false);
                    }
                    else
                    {
                        textBoxOperationTimeSearch.Text = "";
                    }
				}
			}
			catch(Exception ex)
			{
				// Any failure propagates to the constructor, so creating the form throws.
				throw(ex);
			}
		}

        /// <summary>
        /// Writes only beacon 0, passing 256u, the same flag value ApplyServiceData2Controls checks
        /// before showing the inventory number. The constructor disables this button for multiple
        /// or golden beacons.
        /// </summary>
        private void buttonChangeInventoryNumber_Click(object sender, System.EventArgs e)
        {
            beaconList[0].Information.InventoryNumber = textBoxInventoryNumber.Text;

            // MELTAFEN_839
            // Can only write one device to the ID at a time
		    meltafenControl.WriteBeaconInformation(beaconList[0], beaconList[0].Information,
                256u);
        }

		/// <summary>
		/// Sets and writes each beacon in turn. There is no try block, so an exception stops the
		/// loop after the earlier beacons have already been written.
		/// </summary>
		private void buttonChangeDeviceType_Click(object sender, System.EventArgs e)
		{
			foreach(Beacon actBeacon in beaconList)
			{
                // MELTAFEN_546
                if (meltafenControl.ActiveDongle.Type == DeviceType.Usa)
                {
                    // Adds 1 to undo the Usa list's missing first item; non-Usa lists map the
                    // index straight to the enum value.
                    actBeacon.Information.Type = (DeviceType)(comboBoxDeviceType.SelectedIndex + 1);
                }
                else
                {
                    actBeacon.Information.Type = (DeviceType)comboBoxDeviceType.SelectedIndex;
                }

                // MELTAFEN_839
                // Can only write one device to the ID at a time
				meltafenControl.WriteBeaconInformation(actBeacon, actBeacon.Information, 1024u);
			}
		}

		/// <summary>
		/// Parses the text with Convert.ToDateTime, which uses the current culture. On any
		/// exception, including a failed write, the box is reset to beacon 0's stored date, while
		/// beacons already written keep the new date.
		/// </summary>
		private void buttonChangeWarrantyData_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(Beacon actBeacon in beaconList)
				{
					actBeacon.Information.WarrantyDate = System.Convert.ToDateTime(textBoxWarrantyData.Text);

                    // MELTAFEN_839
                    // Can only write one device to the ID at a time
					meltafenControl.WriteBeaconInformation(actBeacon, actBeacon.Information, 64u);
				}
			}
			catch
			{
				textBoxWarrantyData.Text = beaconList[0].Information.WarrantyDate.ToShortDateString();
			}
		}

		/// <summary>
		/// Works like the warranty handler but uses NextServiceDate and 128u.
		/// </summary>
		private void buttonChangeNextService_Click(object sender, System.EventArgs e)
		{
			try
			{
				foreach(Beacon actBeacon in beaconList)
				{
					actBeacon.Information.NextServiceDate = System.Convert.ToDateTime(textBoxNextService.Text);

                    // MELTAFEN_839
                    // Can only write one device to the ID at a time
					meltafenControl.WriteBeaconInformation(actBeacon, actBeacon.Information, 128u);
				}
			}
			catch
			{
				textBoxNextService.Text = beaconList[0].Information.NextServiceDate.ToShortDateString();
			}
		}

		/// <summary>
		/// Clears beacon 0's local service list, shows the same five-dash text an empty list gets,
		/// then asks the device to clear with 2048u.
		/// </summary>
		private void buttonDeleteServices_Click(object sender, System.EventArgs e)
		{
            // MELTAFEN_839
            // Can only write one device to the ID at a time
			beaconList[0].Information.BeaconServiceLogList.Clear();
			textBoxServices.Text = "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-";
			meltafenControl.ClearBeaconInformation(beaconList[0], 2048u);
		}

		/// <summary>
		/// Clears beacon 0's local vital log, resets both history columns to five dashes, then
		/// clears on the device with 4096u.
		/// </summary>
		private void buttonDeleteVitalDataHistory_Click(object sender, System.EventArgs e)
		{
            // MELTAFEN_839
            // Can only write one device to the ID at a time
			beaconList[0].Information.BeaconVitalLogList.Clear();
			textBoxVitalDataHistoryMotion.Text = "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-";
			textBoxVitalDataHistoryVital.Text = "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-" + Environment.NewLine
				+ "-";
			meltafenControl.ClearBeaconInformation(beaconList[0], 4096u);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not during
			// finalization; the base class disposes the controls themselves.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceForm));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.panelService = new System.Windows.Forms.Panel();
            this.textBoxOperationTimeSearch = new System.Windows.Forms.TextBox();
            this.textBoxOperationTimeTotal = new System.Windows.Forms.TextBox();
            this.labelOperationTimeSearch = new System.Windows.Forms.Label();
            this.labelOperationTimeTotal = new System.Windows.Forms.Label();
            this.comboBoxDeviceType = new System.Windows.Forms.ComboBox();
            this.labelVitalDataHistoryVital = new System.Windows.Forms.Label();
            this.labelVitalDataHistoryMotion = new System.Windows.Forms.Label();
            this.textBoxVitalDataHistoryVital = new System.Windows.Forms.TextBox();
            this.buttonDeleteVitalDataHistory = new System.Windows.Forms.Button();
            this.textBoxVitalDataHistoryMotion = new System.Windows.Forms.TextBox();
            this.labelVitalDataHistory = new System.Windows.Forms.Label();
            this.buttonDeleteServices = new System.Windows.Forms.Button();
            this.textBoxServices = new System.Windows.Forms.TextBox();
            this.labelServices = new System.Windows.Forms.Label();
            this.buttonChangeNextService = new System.Windows.Forms.Button();
            this.textBoxNextService = new System.Windows.Forms.TextBox();
            this.labelNextService = new System.Windows.Forms.Label();
            this.buttonChangeWarrantyData = new System.Windows.Forms.Button();
            this.textBoxWarrantyData = new System.Windows.Forms.TextBox();
            this.textBoxManufacturingDate = new System.Windows.Forms.TextBox();
            this.labelWarrantyData = new System.Windows.Forms.Label();
            this.labelManufacturingDate = new System.Windows.Forms.Label();
            this.textBoxHwVersion = new System.Windows.Forms.TextBox();
            this.textBoxSwVersion = new System.Windows.Forms.TextBox();
            this.labelHwVersion = new System.Windows.Forms.Label();
            this.labelSwVersion = new System.Windows.Forms.Label();
            this.buttonChangeInventoryDesignation = new System.Windows.Forms.Button();
            this.buttonChangeDeviceType = new System.Windows.Forms.Button();
            this.textBoxMacAddress = new System.Windows.Forms.TextBox();
            this.labelDeviceType = new System.Windows.Forms.Label();
            this.labelMacAddress = new System.Windows.Forms.Label();
            this.textBoxInventoryNumber = new System.Windows.Forms.TextBox();
            this.textBoxSerialNumber = new System.Windows.Forms.TextBox();
            this.labelInventoryNumber = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.panelButtons.SuspendLayout();
            this.panelService.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Controls.Add(this.buttonOk);
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = false;
            // 
            // panelService
            // 
            this.panelService.Controls.Add(this.textBoxOperationTimeSearch);
            this.panelService.Controls.Add(this.textBoxOperationTimeTotal);
            this.panelService.Controls.Add(this.labelOperationTimeSearch);
            this.panelService.Controls.Add(this.labelOperationTimeTotal);
            this.panelService.Controls.Add(this.comboBoxDeviceType);
            this.panelService.Controls.Add(this.labelVitalDataHistoryVital);
            this.panelService.Controls.Add(this.labelVitalDataHistoryMotion);
            this.panelService.Controls.Add(this.textBoxVitalDataHistoryVital);
            this.panelService.Controls.Add(this.buttonDeleteVitalDataHistory);
            this.panelService.Controls.Add(this.textBoxVitalDataHistoryMotion);
            this.panelService.Controls.Add(this.labelVitalDataHistory);
            this.panelService.Controls.Add(this.buttonDeleteServices);
            this.panelService.Controls.Add(this.textBoxServices);
            this.panelService.Controls.Add(this.labelServices);
            this.panelService.Controls.Add(this.buttonChangeNextService);
            this.panelService.Controls.Add(this.textBoxNextService);
            this.panelService.Controls.Add(this.labelNextService);
            this.panelService.Controls.Add(this.buttonChangeWarrantyData);
            this.panelService.Controls.Add(this.textBoxWarrantyData);
            this.panelService.Controls.Add(this.textBoxManufacturingDate);
            this.panelService.Controls.Add(this.labelWarrantyData);
            this.panelService.Controls.Add(this.labelManufacturingDate);
            this.panelService.Controls.Add(this.textBoxHwVersion);
            this.panelService.Controls.Add(this.textBoxSwVersion);
            this.panelService.Controls.Add(this.labelHwVersion);
            this.panelService.Controls.Add(this.labelSwVersion);
            this.panelService.Controls.Add(this.buttonChangeInventoryDesignation);
            this.panelService.Controls.Add(this.buttonChangeDeviceType);
            this.panelService.Controls.Add(this.textBoxMacAddress);
            this.panelService.Controls.Add(this.labelDeviceType);
            this.panelService.Controls.Add(this.labelMacAddress);
            this.panelService.Controls.Add(this.textBoxInventoryNumber);
            this.panelService.Controls.Add(this.textBoxSerialNumber);
            this.panelService.Controls.Add(this.labelInventoryNumber);
            this.panelService.Controls.Add(this.labelSerialNumber);
            resources.ApplyResources(this.panelService, "panelService");
            this.panelService.Name = "panelService";
            // 
            // textBoxOperationTimeSearch
            // 
            this.textBoxOperationTimeSearch.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxOperationTimeSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxOperationTimeSearch, "textBoxOperationTimeSearch");
            this.textBoxOperationTimeSearch.Name = "textBoxOperationTimeSearch";
            this.textBoxOperationTimeSearch.ReadOnly = true;
            // 
            // textBoxOperationTimeTotal
            // 
            this.textBoxOperationTimeTotal.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxOperationTimeTotal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxOperationTimeTotal, "textBoxOperationTimeTotal");
            this.textBoxOperationTimeTotal.Name = "textBoxOperationTimeTotal";
            this.textBoxOperationTimeTotal.ReadOnly = true;
            // 
            // labelOperationTimeSearch
            // 
            resources.ApplyResources(this.labelOperationTimeSearch, "labelOperationTimeSearch");
            this.labelOperationTimeSearch.Name = "labelOperationTimeSearch";
            // 
            // labelOperationTimeTotal
            // 
            resources.ApplyResources(this.labelOperationTimeTotal, "labelOperationTimeTotal");
            this.labelOperationTimeTotal.Name = "labelOperationTimeTotal";
            // 
            // comboBoxDeviceType
            // 
            this.comboBoxDeviceType.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.comboBoxDeviceType, "comboBoxDeviceType");
            this.comboBoxDeviceType.Name = "comboBoxDeviceType";
            // 
            // labelVitalDataHistoryVital
            // 
            this.labelVitalDataHistoryVital.BackColor = System.Drawing.Color.Gainsboro;
            this.labelVitalDataHistoryVital.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelVitalDataHistoryVital, "labelVitalDataHistoryVital");
            this.labelVitalDataHistoryVital.Name = "labelVitalDataHistoryVital";
            // 
            // labelVitalDataHistoryMotion
            // 
            this.labelVitalDataHistoryMotion.BackColor = System.Drawing.Color.Gainsboro;
            this.labelVitalDataHistoryMotion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelVitalDataHistoryMotion, "labelVitalDataHistoryMotion");
            this.labelVitalDataHistoryMotion.Name = "labelVitalDataHistoryMotion";
            // 
            // textBoxVitalDataHistoryVital
            // 
            this.textBoxVitalDataHistoryVital.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxVitalDataHistoryVital.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxVitalDataHistoryVital, "textBoxVitalDataHistoryVital");
            this.textBoxVitalDataHistoryVital.Name = "textBoxVitalDataHistoryVital";
            this.textBoxVitalDataHistoryVital.ReadOnly = true;
            // 
            // buttonDeleteVitalDataHistory
            // 
            resources.ApplyResources(this.buttonDeleteVitalDataHistory, "buttonDeleteVitalDataHistory");
            this.buttonDeleteVitalDataHistory.Name = "buttonDeleteVitalDataHistory";
            this.buttonDeleteVitalDataHistory.Click += new System.EventHandler(this.buttonDeleteVitalDataHistory_Click);
            // 
            // textBoxVitalDataHistoryMotion
            // 
            this.textBoxVitalDataHistoryMotion.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxVitalDataHistoryMotion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxVitalDataHistoryMotion, "textBoxVitalDataHistoryMotion");
            this.textBoxVitalDataHistoryMotion.Name = "textBoxVitalDataHistoryMotion";
            this.textBoxVitalDataHistoryMotion.ReadOnly = true;
            // 
            // labelVitalDataHistory
            // 
            resources.ApplyResources(this.labelVitalDataHistory, "labelVitalDataHistory");
            this.labelVitalDataHistory.Name = "labelVitalDataHistory";
            // 
            // buttonDeleteServices
            // 
            resources.ApplyResources(this.buttonDeleteServices, "buttonDeleteServices");
            this.buttonDeleteServices.Name = "buttonDeleteServices";
            this.buttonDeleteServices.Click += new System.EventHandler(this.buttonDeleteServices_Click);
            // 
            // textBoxServices
            // 
            this.textBoxServices.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxServices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxServices.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.textBoxServices, "textBoxServices");
            this.textBoxServices.Name = "textBoxServices";
            this.textBoxServices.ReadOnly = true;
            // 
            // labelServices
            // 
            resources.ApplyResources(this.labelServices, "labelServices");
            this.labelServices.Name = "labelServices";
            // 
            // buttonChangeNextService
            // 
            resources.ApplyResources(this.buttonChangeNextService, "buttonChangeNextService");
            this.buttonChangeNextService.Name = "buttonChangeNextService";
            this.buttonChangeNextService.Click += new System.EventHandler(this.buttonChangeNextService_Click);
            // 
            // textBoxNextService
            // 
            this.textBoxNextService.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxNextService.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxNextService, "textBoxNextService");
            this.textBoxNextService.Name = "textBoxNextService";
            // 
            // labelNextService
            // 
            resources.ApplyResources(this.labelNextService, "labelNextService");
            this.labelNextService.Name = "labelNextService";
            // 
            // buttonChangeWarrantyData
            // 
            resources.ApplyResources(this.buttonChangeWarrantyData, "buttonChangeWarrantyData");
            this.buttonChangeWarrantyData.Name = "buttonChangeWarrantyData";
            this.buttonChangeWarrantyData.Click += new System.EventHandler(this.buttonChangeWarrantyData_Click);
            // 
            // textBoxWarrantyData
            // 
            this.textBoxWarrantyData.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxWarrantyData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxWarrantyData, "textBoxWarrantyData");
            this.textBoxWarrantyData.Name = "textBoxWarrantyData";
            // 
            // textBoxManufacturingDate
            // 
            this.textBoxManufacturingDate.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxManufacturingDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxManufacturingDate, "textBoxManufacturingDate");
            this.textBoxManufacturingDate.Name = "textBoxManufacturingDate";
            this.textBoxManufacturingDate.ReadOnly = true;
            // 
            // labelWarrantyData
            // 
            resources.ApplyResources(this.labelWarrantyData, "labelWarrantyData");
            this.labelWarrantyData.Name = "labelWarrantyData";
            // 
            // labelManufacturingDate
            // 
            resources.ApplyResources(this.labelManufacturingDate, "labelManufacturingDate");
            this.labelManufacturingDate.Name = "labelManufacturingDate";
            // 
            // textBoxHwVersion
            // 
            this.textBoxHwVersion.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxHwVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxHwVersion, "textBoxHwVersion");
            this.textBoxHwVersion.Name = "textBoxHwVersion";
            this.textBoxHwVersion.ReadOnly = true;
            // 
            // textBoxSwVersion
            // 
            this.textBoxSwVersion.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxSwVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxSwVersion, "textBoxSwVersion");
            this.textBoxSwVersion.Name = "textBoxSwVersion";
            this.textBoxSwVersion.ReadOnly = true;
            // 
            // labelHwVersion
            // 
            resources.ApplyResources(this.labelHwVersion, "labelHwVersion");
            this.labelHwVersion.Name = "labelHwVersion";
            // 
            // labelSwVersion
            // 
            resources.ApplyResources(this.labelSwVersion, "labelSwVersion");
            this.labelSwVersion.Name = "labelSwVersion";
            // 
            // buttonChangeInventoryDesignation
            // 
            resources.ApplyResources(this.buttonChangeInventoryDesignation, "buttonChangeInventoryDesignation");
            this.buttonChangeInventoryDesignation.Name = "buttonChangeInventoryDesignation";
            this.buttonChangeInventoryDesignation.Click += new System.EventHandler(this.buttonChangeInventoryNumber_Click);
            // 
            // buttonChangeDeviceType
            // 
            resources.ApplyResources(this.buttonChangeDeviceType, "buttonChangeDeviceType");
            this.buttonChangeDeviceType.Name = "buttonChangeDeviceType";
            this.buttonChangeDeviceType.Click += new System.EventHandler(this.buttonChangeDeviceType_Click);
            // 
            // textBoxMacAddress
            // 
            this.textBoxMacAddress.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxMacAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxMacAddress, "textBoxMacAddress");
            this.textBoxMacAddress.Name = "textBoxMacAddress";
            this.textBoxMacAddress.ReadOnly = true;
            // 
            // labelDeviceType
            // 
            resources.ApplyResources(this.labelDeviceType, "labelDeviceType");
            this.labelDeviceType.Name = "labelDeviceType";
            // 
            // labelMacAddress
            // 
            resources.ApplyResources(this.labelMacAddress, "labelMacAddress");
            this.labelMacAddress.Name = "labelMacAddress";
            // 
            // textBoxInventoryNumber
            // 
            this.textBoxInventoryNumber.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxInventoryNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxInventoryNumber, "textBoxInventoryNumber");
            this.textBoxInventoryNumber.Name = "textBoxInventoryNumber";
            // 
            // textBoxSerialNumber
            // 
            this.textBoxSerialNumber.BackColor = System.Drawing.Color.Gainsboro;
            this.textBoxSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.textBoxSerialNumber, "textBoxSerialNumber");
            this.textBoxSerialNumber.Name = "textBoxSerialNumber";
            this.textBoxSerialNumber.ReadOnly = true;
            // 
            // labelInventoryNumber
            // 
            resources.ApplyResources(this.labelInventoryNumber, "labelInventoryNumber");
            this.labelInventoryNumber.Name = "labelInventoryNumber";
            // 
            // labelSerialNumber
            // 
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // ServiceForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelService);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceForm";
            this.panelButtons.ResumeLayout(false);
            this.panelService.ResumeLayout(false);
            this.panelService.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
