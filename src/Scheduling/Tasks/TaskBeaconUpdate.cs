/*
 * Updates a beacon's firmware over the dongle link, then reads its state back. ExecuteTask first
 * checks the device's version and battery, captures some Pulse menu settings and puts the device
 * into update-on-restart mode. It then calls ExecuteUpgrade, which streams the firmware in 22-byte
 * packets with a running CRC, and retries it after an abort sequence. US-region runs switch the
 * dongle into update mode around the transfer with ExecuteDongleModeUSUpdate and back with
 * ExecuteDongleModeUSNormal. After a successful transfer it restores the captured settings and
 * fills Information, DataSelection and Configuration from follow-up read tasks.
 */
using System;
using System.Linq;
using TaldaLia.Device;
using static TaldaLia.Device.DongleConfig;
using TaldaLia.Scheduling.Commands;
using log4net;
using CommandMeltafenMonActivateWLink = TaldaLia.Scheduling.Commands.CommandMeltafenMonActivateWLink;
using CommandMeltafenMonReadADCNBV = TaldaLia.Scheduling.Commands.CommandMeltafenMonReadADCNBV;

namespace TaldaLia.Scheduling.Tasks
{
    /// <summary>
    /// This task checks the device, transfers the firmware with retries, keeps selected menu
    /// settings, then reads back information and, for Pulse, configuration.
    /// </summary>
    public class TaskBeaconUpdate : TaskBeacon
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Milliseconds slept twice per retry: once before the abort commands and once after them.
        /// </summary>
        private const int startupTimeout = 15000;
        private const int upgradeDataTimeout = 10000;
        /// <summary>
        /// Passed as the retry argument for each data packet, so a failed packet fails the whole
        /// ExecuteUpgrade attempt at once.
        /// </summary>
        private const int upgradeDataRetry = 0;
        /// <summary>
        /// Number of extra ExecuteUpgrade attempts after the first one, so at most 6 transfers run
        /// in total.
        /// </summary>
        private const int updateRetryCount = 5;
        /// <summary>
        /// Together with parameterRestoreV2Minor this forms version 3.64, the lowest firmware
        /// version for which the PinPoint look is set after the update.
        /// </summary>
        private const int parameterRestoreV2Major = 3;
        private const int parameterRestoreV2Minor = 64;

        /// <summary>
        /// Firmware image to transfer; it supplies the version, start address, release type and
        /// per-hardware datasets.
        /// </summary>
        private BeaconFirmware firmware;
        private WlinkMacs wlinkRegion;
        private BeaconInformation information;
        private uint dataSelection;
        private BeaconConfig configuration;
        /// <summary>
        /// When false, a firmware older than the device's current version is rejected with
        /// ErrorNotAllowed.
        /// </summary>
        private bool allowDowngrade;

        /// <summary>
        /// Information, DataSelection and Configuration stay null or 0 until ExecuteTask finishes,
        /// and stay that way if their read task fails.
        /// </summary>
        public BeaconInformation Information { get { return information; } }
        public uint DataSelection { get { return dataSelection; } }
        public BeaconConfig Configuration { get { return configuration; } }


        /// <summary>
        /// Priority is set to VeryHigh; the result properties start empty and are filled only at
        /// the end of ExecuteTask.
        /// </summary>
        public TaskBeaconUpdate(Beacon target, BeaconFirmware firmware, WlinkMacs wlinkRegion, bool allowDowngrade)
            : base(target)
        {
            this.firmware = firmware;
            this.wlinkRegion = wlinkRegion;
            this.allowDowngrade = allowDowngrade;
            information = null;
            dataSelection = 0;
            configuration = null;
            Priority = TaskPriorities.VeryHigh;
        }

        /// <summary>
        /// Returns an error as soon as a pre-check or device command fails; otherwise it returns
        /// the transfer result. Failures of the settings restore and the final read tasks do not
        /// change that result.
        /// </summary>
        protected override Result ExecuteTask()
        {
            Result result;
            CommandMeltafenMonActivateWLink commandWLink;
            CommandMeltafenMonSetReleaseType commandRelease;
            bool skipVersionTests = false;
            bool updateNeeded = false;
            CommandMeltafenMonGetVitalInfo commandGetVitalInfo		= null;
            CommandMeltafenMonGetShowMenu commandGetShowMenuVitalInfo	= null;
            CommandMeltafenMonGetAnalogMode commandGetAnalogMode	= null;
            CommandMeltafenMonGetShowMenu commandGetShowMenuAnalogMode	= null;

            // Deactivate WLink fast mode
            Result localResult = Result.None;
            // The result of disabling fast mode is not checked, so a dongle failure here does not
            // stop the task.
            CommandDCUpdateFast commandUpdateFast = new CommandDCUpdateFast(WlinkFastMode.Disabled);
            ExecuteCommand(commandUpdateFast);

            // Test communication
            var commandVersion = new CommandMeltafenMonVersion(Target.MacAddr);
            // A timeout on the version query skips every check and capture below and goes straight
            // to the transfer. Any other non-success result ends the task with ErrorResponse.
            if(ExecuteCommand(commandVersion) == Result.ErrorTimeout) skipVersionTests = true;

            if(!skipVersionTests && (commandVersion.CommandResult != Result.Success))
            {
                return Result.ErrorResponse;
            }

            if(!skipVersionTests)
            {
                // Check battery voltage
                if(Target.Information.SelfTestResult != null)
                {
                    // Uses the cached self-test result held in Target.Information, so it needs no
                    // device command; a null result skips this check.
                    if(
                        Target.Information.SelfTestResult.IsBatteryEmpty()
                        || Target.Information.SelfTestResult.IsBatteryLow()
                    )
                    {
                        return Result.ErrorBattery;
                    }
                }
                // If the ADC read fails, the voltage check is skipped and the update continues.
                CommandMeltafenMonReadADCNBV commandADC = new CommandMeltafenMonReadADCNBV(
                        Target.MacAddr, CommandMeltafenMonReadADCNBV.AdcSources.AD_CON_VBATT
                    );
                if(ExecuteCommand(commandADC) == Result.Success)
                {
                    // Example: AdcResult 2048 gives 2048 / 4096 * 3.0 * 2 * 1.225 = 3.675, which
                    // passes; a result of 1800 gives about 3.23, which is below 3.3 and returns
                    // ErrorBattery.
                    double voltage = commandADC.AdcResult / 4096.0 * 3.0 * 2 * 1.225;
                    if(voltage < 3.3)
                    {
                        return Result.ErrorBattery;
                    }
                }

                // Check major version update path
                if(
                    Target.Model == DeviceModel.Pulse
                    && commandVersion.SwVersion.CompareTo(new SwVersion(3, 0)) < 0
                    && firmware.Version.CompareTo(new SwVersion(3, 0)) > 0
                )
                {
                    // Example: a Pulse at 2.9 offered firmware 3.1 stops here, while firmware
                    // exactly 3.0 is allowed because the comparison is strict.
                    return Result.ErrorUpdate300Required;
                }
                // The gates are checked in ascending order, so a Pulse at 2.5 offered 4.1 gets
                // ErrorUpdate300Required first.
                if(
                    Target.Model == DeviceModel.Pulse
                    && commandVersion.SwVersion.CompareTo(new SwVersion(3, 20)) < 0
                    && firmware.Version.CompareTo(new SwVersion(3, 20)) > 0
                )
                {
                    return Result.ErrorUpdate320Required;
                }
                if(
                    Target.Model == DeviceModel.Pulse
                    && commandVersion.SwVersion.CompareTo(new SwVersion(4, 0)) < 0
                    && firmware.Version.CompareTo(new SwVersion(4, 0)) > 0
                )
                {
                    return Result.ErrorUpdate400Required;
                }

                // Check, if update is needed
                updateNeeded = (firmware.Version.CompareTo(commandVersion.SwVersion) < 0);

                // updateNeeded is true only when the new firmware is older than the running one,
                // so this branch rejects downgrades unless allowDowngrade is set. Settings are
                // captured only when it is false.
                if(updateNeeded)
                {
                    if(!allowDowngrade) return Result.ErrorNotAllowed;
                }
                else if(Target.Model == DeviceModel.Pulse)
                {
                    // Get Vital Info setting
                    commandGetShowMenuVitalInfo = new CommandMeltafenMonGetShowMenu(
                            Target.MacAddr,
                            BeaconConfig.Menus.ShowMenuVitalInfoExtended
                        );
                    // Each captured command is set back to null on failure, which makes the
                    // restore step after the transfer skip that setting.
                    if(ExecuteCommand(commandGetShowMenuVitalInfo) != Result.Success)
                    {
                        commandGetShowMenuVitalInfo = null;
                    }
                    commandGetShowMenuAnalogMode = new CommandMeltafenMonGetShowMenu(
                            Target.MacAddr,
                            BeaconConfig.Menus.ShowMenuAnalogModeExtended
                        );
                    if(ExecuteCommand(commandGetShowMenuAnalogMode) != Result.Success)
                    {
                        commandGetShowMenuAnalogMode = null;
                    }

                    commandGetVitalInfo = new CommandMeltafenMonGetVitalInfo(Target.MacAddr);
                    if(ExecuteCommand(commandGetVitalInfo) != Result.Success)
                    {
                        commandGetVitalInfo = null;
                    }

                    commandGetAnalogMode = new CommandMeltafenMonGetAnalogMode(Target.MacAddr);
                    if(ExecuteCommand(commandGetAnalogMode) != Result.Success)
                    {
                        commandGetAnalogMode = null;
                    }
                }

                // Initialize update-on-restart mode
                var cmd3 = new CommandMeltafenMonSetUpdateOnRestart(Target.MacAddr);
                result = ExecuteCommand(cmd3);
                // The command's own failure result is returned, unlike the reset loop below, which
                // maps any failure to ErrorResponse.
                if(result != Result.Success) return result;

                // Reset Barryvox
                for(int cnt = 0; cnt < 2; cnt++)
                {
                    // The reset is sent twice, with 50 ms between sends, and either failure aborts
                    // the task before any transfer.
                    var cmd4 = new CommandMeltafenMonReset(Target.MacAddr);
                    result = ExecuteCommand(cmd4);
                    if(result != Result.Success) return Result.ErrorResponse;

                    System.Threading.Thread.Sleep(50);
                }
            }
            // End of version tests

            // Set Dongle mode for update
            if(this.wlinkRegion == WlinkMacs.RegionUs)
            {
                // Runs even when the version tests were skipped, because it depends only on the
                // configured region.
                ExecuteDongleModeUSUpdate();
            }

            // Perform update
            localResult = ExecuteUpgrade();

            int cntTry;
            // Each retry waits 15 s, sends three abort commands 100 ms apart with their results
            // ignored, waits another 15 s, and then restarts the transfer from the first packet.
            for(cntTry = 0; (localResult != Result.Success) && (cntTry < updateRetryCount); cntTry++)
            {
                // Wait a little bit, Barryvox is rebooting in update mode
                System.Threading.Thread.Sleep(startupTimeout);

                // Abort upgrade
                for(int i = 0; i < 3; i++)
                {
                    var commandAbort = new CommandUpgradeAbort(Target.MacAddr);
                    ExecuteCommand(commandAbort);
                    System.Threading.Thread.Sleep(100);
                }
                System.Threading.Thread.Sleep(startupTimeout);

                // Perform update again
                localResult = ExecuteUpgrade();
            }

            // The dongle is switched back before the transfer result is checked, so it leaves
            // update mode on failure too.
            if(this.wlinkRegion == WlinkMacs.RegionUs)
            {
                ExecuteDongleModeUSNormal();
            }

            // Check, if successful, if not, return
            if(localResult != Result.Success) return localResult;

            // If successful, switch Wlink into standard mode
            commandWLink = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
            // Uses the default timeout with 10 as the retry argument; a failure here returns
            // ErrorResponse even though the firmware was transferred.
            result = ExecuteCommand(commandWLink, CommandTimeoutDefault, 10);
            if(result != Result.Success) return Result.ErrorResponse;

            // Set release type
            commandRelease = new CommandMeltafenMonSetReleaseType(Target.MacAddr, firmware.ReleaseType);
            result = ExecuteCommand(commandRelease);
            if(result != Result.Success) return result;

            // Settings are restored only if they were captured: Pulse model, version tests run, and
            // no downgrade. Restore failures are ignored.
            if(Target.Model == DeviceModel.Pulse && !skipVersionTests && !updateNeeded)
            {
                // The group test type is always set to Digital3D and is not read from the device
                // beforehand.
                var commandSetGroupTestType = new CommandMeltafenMonSetGroupTestType(Target.MacAddr, BeaconConfig.GroupTestTypes.Digital3D);
                ExecuteCommand(commandSetGroupTestType);

                if(commandGetShowMenuVitalInfo != null)
                {
                    // Set show menu for vital info
                    bool show = commandGetShowMenuVitalInfo.Show;
                    if(commandGetVitalInfo != null)
                    {
                        // Any vital-info value other than Off or On forces the menu to be shown,
                        // whatever it was before. With Off or On, the captured show flag is
                        // written back unchanged.
                        if(
                            (commandGetVitalInfo.VitalInfo != BeaconConfig.VitalInfos.Off)
                            && (commandGetVitalInfo.VitalInfo != BeaconConfig.VitalInfos.On)
                        )
                        {
                            show = true;
                        }
                    }
                    var commandSetShowMenu = new CommandMeltafenMonSetShowMenu(
                            Target.MacAddr,
                            BeaconConfig.Menus.ShowMenuVitalInfoExtended,
                            show
                        );
                    ExecuteCommand(commandSetShowMenu);
                }

                if(commandGetShowMenuAnalogMode != null)
                {
                    // Set show menu for analog mode
                    bool show = commandGetShowMenuAnalogMode.Show;
                    if(commandGetAnalogMode != null)
                    {
                        // In the same way, an analog mode other than the default value or Manual
                        // forces its menu to be shown.
                        if(
                            (commandGetAnalogMode.AnalogMode != default(BeaconConfig.AnalogModes))
                            && (commandGetAnalogMode.AnalogMode != BeaconConfig.AnalogModes.Manual)
                        )
                        {
                            show = true;
                        }
                    }
                    var commandSetShowMenu = new CommandMeltafenMonSetShowMenu(
                            Target.MacAddr,
                            BeaconConfig.Menus.ShowMenuAnalogModeExtended,
                            show
                        );
                    ExecuteCommand(commandSetShowMenu);
                }

                // Restore PinPoint Look mode
                if(firmware.Version.CompareTo(new SwVersion(parameterRestoreV2Major, parameterRestoreV2Minor)) >= 0)
                {
                    // Example: firmware 3.64 or later sets Assisted; 3.63 leaves the PinPoint look
                    // unchanged.
                    var commandPinPointLook = new CommandMeltafenMonSetPinPointLook(
                            Target.MacAddr,
                            BeaconConfig.PinPointLooks.Assisted
                        );
                    ExecuteCommand(commandPinPointLook);
                }
            }

            {
                // Runs as a child task of this one; on failure, Information and DataSelection keep
                // their initial null and 0.
                TaskBeaconReadInformation taskReadinfo = new TaskBeaconReadInformation(Target, uint.MaxValue, 0);
                if(taskReadinfo.Execute(this, null) == Result.Success)
                {
                    information = taskReadinfo.Information;
                    dataSelection = taskReadinfo.DataSelection;
                }
            }

            if(Target.Model == DeviceModel.Pulse)
            {
                // Configuration is read only for Pulse devices and stays null for every other
                // model.
                TaskBeaconReadConfiguration taskConfiguration = new TaskBeaconReadConfiguration(Target);
                if(taskConfiguration.Execute(this, null) == Result.Success)
                {
                    configuration = taskConfiguration.Configuration;
                }
            }

            // At this point localResult is always Success, because every failure returned earlier.
            return localResult;
        }

        /// <summary>
        /// Returns the dongle to normal US operation: channel, US region MAC, then high power. Each
        /// step only logs its failure and does not stop the next one.
        /// </summary>
        private void ExecuteDongleModeUSNormal()
        {
            System.Threading.Thread.Sleep(200);

            // Set channel to 7
            // Note: Dongle does not like to return to channel 1 when in channel 7 mode,
            //       therefore we use the channel 7 EU mode instead.
            CommandDCWlinkChannel commandChannel = new CommandDCWlinkChannel(WlinkChannels.RegionEuNormal);
            if(ExecuteCommand(commandChannel) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }

            // Set region
            CommandDCWlinkMac commandMac = new CommandDCWlinkMac(WlinkMacs.RegionUs);
            if(ExecuteCommand(commandMac) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }

            // Set power to high
            CommandDCWlinkPower commandPower = new CommandDCWlinkPower(WlinkPowers.High);
            if(ExecuteCommand(commandPower) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }
        }

        /// <summary>
        /// Prepares the dongle for a US transfer in the reverse order of ExecuteDongleModeUSNormal:
        /// low power, EU region MAC, then the update channel. Failures are only logged.
        /// </summary>
        private void ExecuteDongleModeUSUpdate()
        {
            System.Threading.Thread.Sleep(200);

            // Set power to low
            CommandDCWlinkPower commandPower = new CommandDCWlinkPower(WlinkPowers.Low);
            if(ExecuteCommand(commandPower) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }

            // set region to Europe
            CommandDCWlinkMac commandMac = new CommandDCWlinkMac(WlinkMacs.RegionEu);
            if(ExecuteCommand(commandMac) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }

            // set channel to 1
            CommandDCWlinkChannel commandChannel = new CommandDCWlinkChannel(WlinkChannels.RegionUsUpdate);
            if(ExecuteCommand(commandChannel) != Result.Success)
            {
                log.Error("Communication with Dongle failed!");
            }
        }

        public override string ToString()
        {
            // Text 478 is looked up through MultiLang, with the English fallback passed in,
            // followed by the beacon ID and the current progress.
            return MultiLang.ml.ml_string(478, "Update Barryvox") + " '"
                    + Target.BeaconID + "' (" + ProgressPercent.ToString() + "%)";
        }

        /// <summary>
        /// Runs one complete transfer: start, data packets, then finish. Any command failure
        /// returns at once, so every retry in ExecuteTask starts again from packet zero.
        /// </summary>
        private Result ExecuteUpgrade()
        {
            Result result;

            var cmd1 = new CommandUpgradeStart(Target.MacAddr, firmware.StartAddress);
            // Uses the three-argument overload with 1000 and 20; the start reply provides the
            // hardware version that selects the dataset.
            result = ExecuteCommand(cmd1, 1000, 20);
            if(result != Result.Success) return result;

            // A firmware without a dataset for this hardware index returns ErrorResponse before
            // any data is sent.
            BeaconFirmware.BeaconFirmwareDataset ds = firmware.GetDataset((byte)cmd1.BeaconHwVersion.HwIndex);
            if(ds == null) return Result.ErrorResponse;

            uint datacount = 0;
            byte seqcount = 0;
            DateTime prevTime = DateTime.MinValue;

            Auxiliary.CRC16 crcCalc = new Auxiliary.CRC16();
            while(datacount < ds.CodeSize)
            {
                // Packets are 22 bytes, and only the last one can be shorter. Example: CodeSize 50
                // sends 22, 22 and 6 bytes.
                int length = (int)Math.Min(22u, (ds.CodeSize - datacount));
                var cmd2 = new CommandUpgradeData(
                        Target.MacAddr, seqcount, ds.CodeData, (int)(ds.CodeOffset + datacount), length
                    );
                result = ExecuteCommand(cmd2, upgradeDataTimeout, upgradeDataRetry);

                if(result != Result.Success)
                {
                    return result;
                }

                // The CRC covers every packet padded with zeros to 22 bytes. In the 50-byte
                // example it covers 66 bytes, 16 of them padding, while the finish command still
                // reports CodeSize 50.
                crcCalc.Update(ds.CodeData, (int)(ds.CodeOffset + datacount), length);
                if(length < 22)
                {
                    var padding = new byte[22];
                    Array.Clear(padding, 0, padding.Length);
                    crcCalc.Update(padding, 0, (22 - length));
                }

                // Progress is reported from the offset before this packet, so the last call stays
                // below 100 percent.
                UpdateProgress((int)datacount, (int)ds.CodeSize);

                // seqcount is a byte, so in the default unchecked context it wraps to 0 after 255.
                // datacount moves a full 22 even after a short last packet, which ends the loop.
                seqcount++;
                datacount += 22;

                // Re-trigger update mode, after every minute
                if((DateTime.Now.ToUniversalTime() - prevTime) > (new TimeSpan(0, 1, 0)))
                {
                    // prevTime starts at DateTime.MinValue, so this block runs after the first
                    // packet and then about once a minute. For US it leaves update mode first and
                    // returns to it afterwards.
                    if(this.wlinkRegion == WlinkMacs.RegionUs)
                    {
                        ExecuteDongleModeUSNormal();
                    }

                    // Addressed to uint.MaxValue rather than Target.MacAddr. It is sent three
                    // times, waiting CommandTimeoutDefault before the second and third send, and
                    // its results are ignored.
                    var cmd3 = new CommandMeltafenMonActivateWLink(uint.MaxValue, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
                    // execute send of command 3 times
                    for(int i = 0; i < 3; i++)
                    {
                        if(i != 0) System.Threading.Thread.Sleep(CommandTimeoutDefault);
                        ExecuteCommand(cmd3);
                    }
                    prevTime = DateTime.Now.ToUniversalTime();

                    if(this.wlinkRegion == WlinkMacs.RegionUs)
                    {
                        ExecuteDongleModeUSUpdate();
                    }
                }
            }

            var crc = crcCalc.Complete();

            // The finish command sends the CRC of the padded data and the unpadded code size; its
            // failure is returned to ExecuteTask.
            var cmd4 = new CommandUpgradeFinish(Target.MacAddr, crc, ds.CodeSize);
            result = ExecuteCommand(cmd4);
            if(result != Result.Success) return result;

            return Result.Success;
        }

    }
}
