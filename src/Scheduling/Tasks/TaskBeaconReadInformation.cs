/*
 * Reads a selectable set of status and identity data from one beacon into a new BeaconInformation.
 * ExecuteTask first builds a bit mask from the beacon's own update flags, the bits the caller
 * forces and the bits it prohibits. It then runs one block per data bit in a fixed order; each
 * block executes its query only when its bit is set and copies the answer into the information
 * object. The first failing command ends the task with its result, leaving Information partly
 * filled. Two blocks choose their query path from the software version, read earlier in the same
 * run or held on the target.
 */
using System;
using System.Windows.Forms;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;


namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconReadInformation : TaskBeacon
    {
        /// <summary>
        /// The effective mask of the last run, exposed through DataSelection so callers can tell
        /// which fields of Information were requested.
        /// </summary>
        private uint dataSelection;
        /// <summary>
        /// Bits added to the beacon's own update flags regardless of what those flags hold.
        /// </summary>
        private uint forceDataSelection;
        /// <summary>
        /// Bits removed from the selection; applied after the forced bits, so prohibiting wins over
        /// forcing.
        /// </summary>
        private uint prohibitDataSelection;

        /// <summary>
        /// Null until the task first runs.
        /// </summary>
        private BeaconInformation information;

        public uint DataSelection { get { return dataSelection; } }
        public BeaconInformation Information { get { return information; } }


        public TaskBeaconReadInformation(Beacon target, uint forceDataSelection, uint prohibitDataSelection)
            : base(target)
        {
            this.information = null;
            this.forceDataSelection = forceDataSelection;
            this.prohibitDataSelection = prohibitDataSelection;
            this.Priority = TaskPriorities.Low;
        }

        protected override Result ExecuteTask()
        {
            // A fresh object per run, so data from a previous run never mixes with this one.
            information = new BeaconInformation();

            // Example: with UpdateData holding Battery and SwVersion, forceDataSelection holding
            // SerialNumber and prohibitDataSelection holding Battery, the mask becomes SwVersion
            // plus SerialNumber.
            dataSelection = (Target.Information.UpdateData | forceDataSelection) & ~prohibitDataSelection;
            // For the Element model the inventory number, vital log and compass state are always
            // cleared afterwards, so neither update flags nor forcing can request them for that
            // model.
            if (Target.Model == DeviceModel.Element)  dataSelection = dataSelection & ~(BeaconInformation.DataSelectionInventoryNumber | BeaconInformation.DataSelectionVitalDataLogList | BeaconInformation.DataSelectionCompassState);

            Result r;


            // Self-test
            if ((dataSelection & BeaconInformation.DataSelectionSelftest) != 0)
            {
                // Each block below follows one pattern: test its bit, execute the query, return
                // the result unless Success, then store the value; an unset bit leaves that field
                // as the new object left it.
                CommandMeltafenMonSelfTestResult cmdSelfTestResult = new CommandMeltafenMonSelfTestResult(Target.MacAddr);
                r = ExecuteCommand(cmdSelfTestResult);
                if (r != Result.Success)
                    return r;
                information.SelfTestResult = cmdSelfTestResult.BeaconSelfTestResult;
            }



            // Battery level
            if ((dataSelection & BeaconInformation.DataSelectionBattery) != 0)
            {
                CommandMeltafenMonBatteryLevel cmdBatteryLevel = new CommandMeltafenMonBatteryLevel(Target.MacAddr);
                r = ExecuteCommand(cmdBatteryLevel);
                if (r != Result.Success)
                    return r;
                information.BatteryLevel = cmdBatteryLevel.BatteryLevel;
            }

            // Battery type
            if ((dataSelection & BeaconInformation.DataSelectionBatteryType) != 0)
            {
                CommandMeltafenMonBatteryType cmdBatteryType = new CommandMeltafenMonBatteryType(Target.MacAddr);
                r = ExecuteCommand(cmdBatteryType);
                if (r != Result.Success)
                    return r;
                information.BatteryType = cmdBatteryType.BatteryType;
            }


            // Bootloader version
            if ((dataSelection & BeaconInformation.DataSelectionBootloaderVersion) != 0)
            {
                CommandMeltafenMonGetBootloaderVersion cmdBootloaderVersion = new CommandMeltafenMonGetBootloaderVersion(Target.MacAddr);
                r = ExecuteCommand(cmdBootloaderVersion);
                if (r != Result.Success)
                    return r;
                information.BootloaderVersion = cmdBootloaderVersion.BootloaderVersion;
            }

            // Used Controller chip
            if ((dataSelection & BeaconInformation.DataSelectionControllerChip) != 0)
            {
                CommandMeltafenMonGetControllerChip cmdControllerChip = new CommandMeltafenMonGetControllerChip(Target.MacAddr);
                r = ExecuteCommand(cmdControllerChip);
                if (r != Result.Success)
                    return r;
                information.ControllerChip = cmdControllerChip.ControllerChip;
            }


            // Version
            if ((dataSelection & (BeaconInformation.DataSelectionSwVersion | BeaconInformation.DataSelectionHwVersion)) != 0)
            {
                // Software and hardware version come from one query, so either bit alone still
                // reads and stores both.
                CommandMeltafenMonVersion cmdVersion = new CommandMeltafenMonVersion(Target.MacAddr);
                r = ExecuteCommand(cmdVersion);
                if (r != Result.Success)
                    return r;
                information.SwVersion = cmdVersion.SwVersion;
                information.HwVersion = cmdVersion.HwVersion;
            }

            // Device mode
            if ((dataSelection & BeaconInformation.DataSelectionMode) != 0)
            {
                // The check accepts either the version just read in this run or the one already
                // stored on the target, so the newer query is used when either qualifies; if the
                // version bits were not selected, information.SwVersion still holds whatever the
                // new object started with, and the stored version decides.
                if (Beacon.CheckDataDeviceMode(Target.Model, information.SwVersion) ||
                    Beacon.CheckDataDeviceMode(Target.Model, Target.Information.SwVersion))
                {
                    CommandMeltafenMonGetMode cmdMode = new CommandMeltafenMonGetMode(Target.MacAddr);
                    r = ExecuteCommand(cmdMode);
                    if (r != Result.Success)
                        return r;
                    information.Mode = cmdMode.Mode;
                }
                else
                {
#pragma warning disable 618 // Deprecated
                    CommandDCModeReq cmdMode = new CommandDCModeReq(Target.MacAddr);
#pragma warning restore 618
                    r = ExecuteCommand(cmdMode);
                    if (r != Result.Success)
                        return r;
                    information.Mode = cmdMode.Mode;
                }
            }

            // Manufacturing date
            if ((dataSelection & BeaconInformation.DataSelectionManufacturingDate) != 0)
            {
                CommandMeltafenMonGetManufactoringDate cmdManufactoringDate = new CommandMeltafenMonGetManufactoringDate(Target.MacAddr);
                r = ExecuteCommand(cmdManufactoringDate);
                if (r != Result.Success)
                    return r;
                information.ManufacturingDate = cmdManufactoringDate.BeaconManufactoringDate;
            }

            // Warranty date
            if ((dataSelection & BeaconInformation.DataSelectionWarrantyDate) != 0)
            {
                CommandMeltafenMonGetWarrantyDate cmdWarrantyDate = new CommandMeltafenMonGetWarrantyDate(Target.MacAddr);
                r = ExecuteCommand(cmdWarrantyDate);
                if (r != Result.Success)
                    return r;
                information.WarrantyDate = cmdWarrantyDate.BeaconWarrantyDate;
            }

            // Next Service date
            if ((dataSelection & BeaconInformation.DataSelectionNextServiceDate) != 0)
            {
                CommandMeltafenMonGetNextServiceDate cmdNextServiceDate = new CommandMeltafenMonGetNextServiceDate(Target.MacAddr);
                r = ExecuteCommand(cmdNextServiceDate);
                if (r != Result.Success)
                    return r;
                information.NextServiceDate = cmdNextServiceDate.BeaconNextServiceDate;
            }


            // Inventory number
            if ((dataSelection & BeaconInformation.DataSelectionInventoryNumber) != 0)
            {
                // Never reached for the Element model, since its bit was cleared above.
                CommandMeltafenMonGetInventoryNb cmdInventoryNb = new CommandMeltafenMonGetInventoryNb(Target.MacAddr);
                r = ExecuteCommand(cmdInventoryNb);
                if (r != Result.Success)
                    return r;
                information.InventoryNumber = cmdInventoryNb.InventoryNb;
            }

            // Serial number
            if ((dataSelection & BeaconInformation.DataSelectionSerialNumber) != 0)
            {
                CommandMeltafenMonGetSerialNb cmdSerialNb = new CommandMeltafenMonGetSerialNb(Target.MacAddr);
                r = ExecuteCommand(cmdSerialNb);
                if (r != Result.Success)
                    return r;
                information.SerialNumber = cmdSerialNb.SerialNb;
            }

            // Get device type
            if ((dataSelection & BeaconInformation.DataSelectionDeviceRegion) != 0)
            {
                CommandMeltafenMonGetDeviceType cmdDeviceType = new CommandMeltafenMonGetDeviceType(Target.MacAddr);
                r = ExecuteCommand(cmdDeviceType);
                if (r != Result.Success)
                    return r;
                information.Type = cmdDeviceType.Type;
            }

            // Get service memory content
            if ((dataSelection & BeaconInformation.DataSelectionServiceLogList) != 0)
            {
                // The whole service log arrives as a list from this single command.
                CommandMeltafenMonPrintServiceLog cmdPrintServiceLog = new CommandMeltafenMonPrintServiceLog(Target.MacAddr);
                r = ExecuteCommand(cmdPrintServiceLog);
                if (r != Result.Success)
                    return r;
                information.BeaconServiceLogList = cmdPrintServiceLog.BeaconServiceLogList;
            }

            // Get vital memory content
            if ((dataSelection & BeaconInformation.DataSelectionVitalDataLogList) != 0)
            {
                // Like the inventory number and compass state, this bit is cleared for the Element
                // model.
                CommandMeltafenMonPrintVitalLog cmdPrintVitalLog = new CommandMeltafenMonPrintVitalLog(Target.MacAddr);
                r = ExecuteCommand(cmdPrintVitalLog);
                if (r != Result.Success)
                    return r;
                information.BeaconVitalLogList = cmdPrintVitalLog.BeaconVitalLogList;
            }

            // Get compass state
            if ((dataSelection & BeaconInformation.DataSelectionCompassState) != 0)
            {
                CommandMeltafenMonGetCompassState cmdCompassState = new CommandMeltafenMonGetCompassState(Target.MacAddr);
                r = ExecuteCommand(cmdCompassState);
                if (r != Result.Success)
                    return r;
                information.CompassState = cmdCompassState.CompassState;
            }

            // Get device lifetime
            if ((dataSelection & BeaconInformation.DataSelectionDeviceLifeTime) != 0)
            {
                CommandMeltafenMonGetDeviceLifeTime cmdDeviceLifeTime = new CommandMeltafenMonGetDeviceLifeTime(Target.MacAddr);
                r = ExecuteCommand(cmdDeviceLifeTime);
                if (r != Result.Success)
                    return r;
                information.DeviceLifeTime = cmdDeviceLifeTime.DeviceLifeTime;
            }

            // Get device Rx time
            if ((dataSelection & BeaconInformation.DataSelectionDeviceRxTime) != 0)
            {
                // Same two-way version check as for the mode; when neither version qualifies, no
                // command is sent and the Rx time is stored as 0.
                if (Beacon.CheckDataDeviceRxTime(Target.Model, information.SwVersion) ||
                    Beacon.CheckDataDeviceRxTime(Target.Model, Target.Information.SwVersion))
                {
                    CommandMeltafenMonGetDeviceRxTime cmdDeviceRxTime = new CommandMeltafenMonGetDeviceRxTime(Target.MacAddr);
                    r = ExecuteCommand(cmdDeviceRxTime);
                    if (r != Result.Success)
                        return r;
                    information.DeviceRxTime = cmdDeviceRxTime.DeviceRxTime;
                }
                else
                {
                    information.DeviceRxTime = 0;
                }
            }
            
            // Success here means every selected block ran; unselected fields were never queried.
            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(476, "Read information of Barryvox") + " '" + Target.BeaconID + "'";
        }
    }
}
