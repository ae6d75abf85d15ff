using System;
using System.Windows.Forms;
using System.Drawing;
using MultiLang;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// A ListViewItem with twenty sub items to show beacon parameter
    /// </summary>
    public class ListViewItemBeacon : ListViewItem
    {
        /// <summary>
        /// Matches the number of columns the list view is expected to have; the Set methods take
        /// the column index from the caller.
        /// </summary>
        private const int maxColumnCount = 20;

        /// <summary>
        /// The visualized beacon; can't be changed, a new listview item should be created if the beacon changed
        /// </summary>
        public Beacon Beacon
        {
            get
            {
                return this.beacon;
            }
        }
        private Beacon beacon;
        private Dongle dongle;

        /// <summary>
        /// Create a new listview item with 20 subitems
        /// </summary>
        /// <param name="beacon">Beacon shown in this row</param>
        /// <param name="dongle">For writing: Password sending, etc.</param>
        public ListViewItemBeacon(Beacon beacon, Dongle dongle)
        {
            this.beacon = beacon;
            this.dongle = dongle;
            // The base ListViewItem already holds one sub item for its own text; clearing first
            // makes indices 0..19 map exactly to the twenty columns added below.
            SubItems.Clear();

            // Exactly maxColumnCount sub items are created; every Set method and Clear index into
            // this range, so a column of 20 or more throws.
            for (int i = 0; i < maxColumnCount; i++)
            { 
                this.SubItems.Add(""); 
            }

        }

        /// <summary>
        /// Clears all subitems
        /// </summary>
        public void Clear()
        {
            // Resets colour as well as text, because most Set methods only set ForeColor on
            // warnings and never restore it.
            for (int i = 0; i < maxColumnCount; i++)
            {
                this.SubItems[i].Text = "";
                this.SubItems[i].ForeColor = SystemColors.WindowText;
            }
        }

        /// <summary>
        /// Clears a single subitem in a column
        /// </summary>
        /// <param name="column"></param>
        public void Clear(int column)
        {
            this.SubItems[column].Text = "";
            this.SubItems[column].ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Adds a subitem that contains the beacon marking
        /// </summary>
        /// <param name="column">Column the beacon id should be inserted in (usually 0)</param>
        public void SetIndex(int column)
        {
            this.SubItems[column].Text = beacon.Index.ToString();
        }

        /// <summary>
        /// Adds a subitem that contains the beacon id
        /// </summary>
        /// <param name="column">Column the beacon id should be inserted in  (usually 1)</param>
        public void SetID(int column)
        {
            this.SubItems[column].Text = beacon.BeaconID;

            // Compares the dongle's configured golden serial with this beacon's serial; on a match
            // the cell gets a second line and gold colour. The colour is never reset here, so a
            // row that stops matching keeps Goldenrod until Clear is called.
            if (dongle.Configuration.GoldenDeviceSerialNb == beacon.Information.SerialNumber)
            {
                this.SubItems[column].Text += ("\n" + ml.ml_string(618, "Golden device"));
                this.SubItems[column].ForeColor = Color.Goldenrod;
            }
        }

        /// <summary>
        /// Adds a subitem that contains the used mode
        /// </summary>
        /// <param name="column">Column the mode should be inserted in (e.g. 2)</param>
        public void SetDeviceStatus(int column)
        {
            this.SubItems[column].Text = GetModeText(beacon.Information.Mode, beacon.RequiredUserAction);
        }

        /// <summary>
        /// Adds a subitem that contains the self test result
        /// </summary>
        /// <param name="column">Column the self test result should be inserted in (e.g. 3)</param>
        public void SetSelftest(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionSelftest))
            {
                this.SubItems[column].Text = beacon.Information.SelfTestResultString;
                // Black is set explicitly for a pass so a cell that was red from an earlier failed
                // test does not stay red.
                if (!beacon.Information.SelfTestResult.IsSelfTestPassed())
                {
                    this.SubItems[column].ForeColor = Color.Red;
                }
                else
                {
                    this.SubItems[column].ForeColor = Color.Black;
                }
            }
            else
            {
                // Only the text is cleared when no valid self test exists; a previous red colour
                // remains.
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the battery level
        /// </summary>
        /// <param name="column">Column the battery level should be inserted in (e.g. 4)</param>
        public void SetBattery(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionBattery))
            {
                // Example: a level of 85 is shown as "85%".
                this.SubItems[column].Text = beacon.Information.BatteryLevel.ToString() + "%";
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the battery type
        /// </summary>
        /// <param name="column">Column the battery type should be inserted in (e.g. 4)</param>
        public void SetBatteryType(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionBatteryType))
            {
                switch (beacon.Information.BatteryType)
                {
                    default:
                        // Unknown battery types show an empty cell rather than a raw enum name.
                        this.SubItems[column].Text = "";
                        break;
                    case BatteryType.Alkaline:
                        this.SubItems[column].Text = ml.ml_string(848, "Alkaline");
                        break;
                    case BatteryType.Lithium:
                        this.SubItems[column].Text = ml.ml_string(849, "Lithium");
                        break;
                }
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the beacon owner
        /// </summary>
        /// <param name="column">Column the beacon owner should be inserted in (e.g. 5)</param>
        public void SetOwner(int column)
        {
            if (this.beacon.Configuration != null)
            {
                this.SubItems[column].Text = beacon.Configuration.Owner;
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the current beacon configuration
        /// </summary>
        /// <param name="column">Column the configuration should be inserted in (e.g. 6)</param>
        public void SetConfiguration(int column)
        {
            if (this.beacon.Configuration != null)
            {
                // The three flags select which parts of the configuration go into the text; their
                // meaning is defined by Configuration.ToString.
                this.SubItems[column].Text = this.beacon.Configuration.ToString(true, true, false);
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }


        /// <summary>
        /// Adds a subitem that contains the action required
        /// </summary>
        /// <param name="column">Column the required action should be inserted in (e.g. 7)</param>
        public void SetRequiredAction(int column)
        {
            switch (beacon.RequiredUserAction)
            {
                // No action, or one without a case, leaves the text empty but keeps whatever
                // colour the cell had.
                default:
                    this.SubItems[column].Text = "";
                break;
                case Beacon.RequiredUserActions.ProductionWarning:
                    this.SubItems[column].Text = ml.ml_string(847, "Production warning");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.RestartUpdate:
                    this.SubItems[column].Text = ml.ml_string(494, "Restart update");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.RestartCommunication:
                // Both restart causes share one message, since either one needs a manual restart.
                case Beacon.RequiredUserActions.RestartSettings:
                    this.SubItems[column].Text = ml.ml_string(293, "Restart manually");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.Service:
                    this.SubItems[column].Text = ml.ml_string(859, "Maintenance");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.UpdateFirmware:
                    // The three Pulse branches must stay in ascending version order (3.00,
                    // 3.20, 4.00). Each one names the first intermediate target the device is
                    // below, so a device below 3.00 is told 3.00 and not 4.00. If the order were
                    // swapped, the stepwise path would be skipped.
                    if (this.beacon.Model == DeviceModel.Pulse &&
                        this.beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion) &&
                        !this.beacon.Information.SwVersion.Check(3, 0))
                    {
                        // show different message for devices below this sw version: They have to update first to K3.00, then to the minimim version
                        this.SubItems[column].Text = string.Format(ml.ml_string(865, "Update Firmware (to {0})"), "3.00");
                    }
                    else if (this.beacon.Model == DeviceModel.Pulse &&
                             this.beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion) &&
                             !this.beacon.Information.SwVersion.Check(3, 20))
                    {
                        // show different message for devices below this sw version: They have to update first to K3.20, then to the minimim version
                        this.SubItems[column].Text = string.Format(ml.ml_string(865, "Update Firmware (to {0})"), "3.20");
                    }
                    else if (this.beacon.Model == DeviceModel.Pulse &&
                             this.beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion) &&
                             !this.beacon.Information.SwVersion.Check(4, 00))
                    {
                        // show different message for devices below this sw version: They have to update first to K4.00, then to the minimim version
                        this.SubItems[column].Text = string.Format(ml.ml_string(865, "Update Firmware (to {0})"), "4.00");
                    }
                    else
                    {
                        // Reached for every other model, for Pulse at or above 4.00, and also
                        // for Pulse when the sw version was not read; in that case the
                        // intermediate steps cannot be judged.
                        this.SubItems[column].Text = string.Format(ml.ml_string(727, "Update Firmware (at least {0})"),
                            Beacon.GetRequiredOutdatedFirmware(beacon.Model));
                    }

                    // Set once after the if-chain so every firmware message is red whichever
                    // branch produced the text.
                    this.SubItems[column].ForeColor = Color.Red;

                    break;
                case Beacon.RequiredUserActions.SwitchToSend:
                    this.SubItems[column].Text = ml.ml_string(139, "Switch to SEND");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.ConfigureLanguage:
                    this.SubItems[column].Text = ml.ml_string(140, "Configure language");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.ReplaceBatteries:
                    this.SubItems[column].Text = ml.ml_string(363, "Replace Batteries");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
                case Beacon.RequiredUserActions.CalibrateCompass:
                    this.SubItems[column].Text = ml.ml_string(141, "Calibrate device");
                    this.SubItems[column].ForeColor = Color.Red;
                    break;
            } // switch
        } // SetRequiredAction()


        /// <summary>
        /// Adds a subitem that contains a text what was last done with this beacon
        /// </summary>
        /// <param name="column">Column the last activity should be inserted in (e.g. 8)</param>
        public void SetLastActivity(int column)
        {
            this.SubItems[column].Text = GetActivityText(beacon.LastActivity);
        }

        /// <summary>
        /// Adds a subitem that contains time of the last beacon update
        /// </summary>
        /// <param name="column">Column the update time should be inserted in (e.g. 9)</param>
        public void SetLastUpdate(int column)
        {
            // DateTime.MinValue marks a beacon whose info was never updated, and it leaves the
            // cell empty instead of showing a meaningless time.
            if (this.beacon.LastBeaconInfoUpdateTime != DateTime.MinValue)
            {
                // Only the time of day is shown, so updates on different days with the same time
                // look identical.
                this.SubItems[column].Text = this.beacon.LastBeaconInfoUpdateTime.ToShortTimeString();
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the bootloader version
        /// </summary>
        /// <param name="column">Column the bootloader version should be inserted in</param>
        public void SetBootloaderVersion(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionBootloaderVersion))
            {
                this.SubItems[column].Text = beacon.Information.BootloaderVersion.ToString();
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the controller chip
        /// </summary>
        /// <param name="column">Column the controller chip should be inserted in</param>
        public void SetControllerChip(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionControllerChip))
            {
                this.SubItems[column].Text = BeaconInformation.BuildControllerInfo(beacon.Information.ControllerChip);
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }



        /// <summary>
        /// Adds a subitem that contains the sw version
        /// </summary>
        /// <param name="column">Column the sw version should be inserted in (e.g. 12)</param>
        public void SetSwVersion(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionSwVersion))
            {
                // The dongle's licence decides whether build details are shown after the version.
                if (this.dongle.LicenceCheckShowBuildInfo)
                {
                    this.SubItems[column].Text = beacon.Information.SwVersion.ToExtendedString();
                }
                else
                {
                    this.SubItems[column].Text = beacon.Information.SwVersion.ToString();
                }
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the hw version
        /// </summary>
        /// <param name="column">Column the hw version should be inserted in (e.g. 13)</param>
        public void SetHwVersion(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionHwVersion))
            {
                this.SubItems[column].Text = beacon.Information.HwVersion.ToString();
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }


        /// <summary>
        /// Adds a subitem that contains the warranty date (if any)
        /// </summary>
        /// <param name="column">Column the warranty date should be inserted in (e.g. 14)</param>
        public void SetWarranty(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionWarrantyDate))
            {
                this.SubItems[column].Text = beacon.Information.WarrantyDate.ToShortDateString();
            }
            else
            {
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Adds a subitem that contains the service date (if any)
        /// </summary>
        /// <param name="column">Column the service date should be inserted in (e.g. 15)</param>
        public void SetService(int column)
        {
            if (beacon.Information.IsValid(BeaconInformation.DataSelectionNextServiceDate))
            {
                this.SubItems[column].Text = beacon.Information.NextServiceDate.ToShortDateString();

                if (beacon.ServiceAlert)
                {
                    // Writing the row's date column also updates the beacon's required-user-action
                    // state: an alert sets Service, and the warning and normal branches both call
                    // with false. So SetRequiredAction shows "Maintenance" only when it runs after
                    // this method for the same refresh; if the order is reversed, it reflects the
                    // previous state.
                    beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.Service,true);
                    this.SubItems[column].ForeColor = Color.Red;
                }
                else if (beacon.ServiceWarning)
                {
                    // Orange marks the warning stage; the user action is still passed false here,
                    // so only the text colour changes and the required-action column does not
                    // switch to "Maintenance".
                    beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.Service,false);
                    this.SubItems[column].ForeColor = Color.Orange;
                }
                else
                {
                    beacon.RequiredUserActionUpdate(Beacon.RequiredUserActions.Service, false);
                    // Black restores the normal look after an earlier red or orange state.
                    this.SubItems[column].ForeColor = Color.Black;
                }
            }
            else
            {
                // The cell colour from an earlier alert is not reset when the date becomes
                // invalid.
                this.SubItems[column].Text = "";
            }
        }

        /// <summary>
        /// Converts an Device.Beacon.LastActivity to its display text counterpart
        /// </summary>
        /// <param name="lastActivity">Activity to convert</param>
        /// <returns>Readable text for the activity</returns>
        static private string GetActivityText(Beacon.LastActivities lastActivity)
        {
            switch (lastActivity)
            {
                case Beacon.LastActivities.ReadInformationError: return ml.ml_string(130, "failed: information not read");
                case Beacon.LastActivities.WriteInformationSuccess: return ml.ml_string(131, "ok: information written");
                case Beacon.LastActivities.WriteInformationFailed: return ml.ml_string(132, "failed: Information not written");
                case Beacon.LastActivities.ReadConfigurationFailed: return ml.ml_string(134, "failed: settings not read");
                case Beacon.LastActivities.WriteConfigurationSuccess: return ml.ml_string(135, "ok: settings written");
                case Beacon.LastActivities.WriteConfigurationFailed: return ml.ml_string(136, "failed: settings not written");
                case Beacon.LastActivities.PictureResetSuccess: return ml.ml_string(495, "ok: default startup picture");
                case Beacon.LastActivities.PictureResetFailed: return ml.ml_string(496, "failed: default startup picture not downloaded");
                case Beacon.LastActivities.PictureDownloadSuccess: return ml.ml_string(497, "ok: startup picture download");
                case Beacon.LastActivities.PictureDownloadFailed: return ml.ml_string(498, "failed: startup picture not downloaded");
                case Beacon.LastActivities.UpdateSuccess: return ml.ml_string(466, "ok: update");
                case Beacon.LastActivities.UpdateFailed: return ml.ml_string(137, "failed: firmware update");
                // Nothing maps to an empty cell rather than falling to the throwing default.
                case Beacon.LastActivities.Nothing: return string.Empty;
                // Every LastActivities value needs a text here; adding an enum member without a
                // case makes SetLastActivity throw for that row.
                default: throw new IndexOutOfRangeException("No text defined for Device.Beacon.LastActivities." + lastActivity.ToString());
            }
        } // GetActivityText()

        /// <summary>
        /// Converts an Device.Beacon.Mode to its display text counterpart
        /// </summary>
        /// <param name="mode">Mode to convert</param>
        /// <param name="userAction">An user action currently required (this displays "unreachable", if available; this must be checked before in case of communication errors because this is not returned as extra info)</param>
        /// <returns>Readable text for the activity</returns>
        static private string GetModeText(BeaconInformation.Modes mode, Beacon.RequiredUserActions userAction)
        {
            // A communication restart means the last read mode may be outdated, so "Unreachable"
            // replaces it. Shutdown is exempt because a switched-off device is expected not to
            // answer, and "Switched OFF" stays informative.
            if (userAction == Beacon.RequiredUserActions.RestartCommunication && 
                mode != BeaconInformation.Modes.Shutdown)
            {
                return ml.ml_string(613, "Unreachable"); // Display this instead of an outdated mode
            }

            switch (mode)
            {
                case BeaconInformation.Modes.Startup: return ml.ml_string(142, "Startup");
                case BeaconInformation.Modes.GroupTest: return ml.ml_string(143, "Group check");
                case BeaconInformation.Modes.TransmitNormal: 
                case BeaconInformation.Modes.TransmitAfterAvalancheLong: 
                case BeaconInformation.Modes.TransmitAfterAvalancheShort: 
                case BeaconInformation.Modes.TransmitRescue: return ml.ml_string(144, "SEND");
                case BeaconInformation.Modes.ReceivePrimarySearch:
                case BeaconInformation.Modes.ReceiveSecondarySearch:
                case BeaconInformation.Modes.ReceiveFineSearch: return ml.ml_string(145, "SEARCH");
                case BeaconInformation.Modes.Shutdown: return ml.ml_string(146, "Switched OFF");
                // Unknown modes show an empty cell instead of throwing, unlike GetActivityText.
                default: return "";
            }
        } // GetModeText()

    }// ListViewItemBeacon
}// TaldaLia.UserInterface
