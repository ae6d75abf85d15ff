/*
 * Writes selected information fields to a beacon. Warranty date, next service date and inventory
 * number are each sent when their BeaconInformation flag is set. The device-region flag runs a
 * five-command sequence that rewrites the device type and then resets related device state. Every
 * command goes to Target.MacAddr, and the first non-success result ends the task, leaving earlier
 * writes in place.
 */
using System;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconWriteInformation : TaskBeacon
    {
        private uint dataSelection;
        private BeaconInformation information;

        public uint DataSelection
        {
            get { return dataSelection; }
        }
        public BeaconInformation Information
        {
            get { return information; }
        }

        public TaskBeaconWriteInformation(Beacon target, BeaconInformation information, uint dataSelection) : base(target)
        {
            this.information = information;
            this.dataSelection = dataSelection;
            this.Priority = TaskPriorities.Medium;
        }
        
        protected override Result ExecuteTask()
        {
            // For Element devices, bits 0x3100 are cleared before any test. The field itself
            // changes, so DataSelection reports the reduced mask after a run.
            if (Target.Model == DeviceModel.Element)
                dataSelection &= ~0x3100u;
                
            Result result;

            if((dataSelection & BeaconInformation.DataSelectionWarrantyDate) != 0)
            {
                var command = new CommandMeltafenMonSetWarrantyDate(Target.MacAddr, information.WarrantyDate);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconInformation.DataSelectionNextServiceDate) != 0)
            {
                var command = new CommandMeltafenMonSetNextServiceDate(Target.MacAddr, information.NextServiceDate);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconInformation.DataSelectionInventoryNumber) != 0)
            {
                var command = new CommandMeltafenMonSetInventoryNb(Target.MacAddr, information.InventoryNumber);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            if((dataSelection & BeaconInformation.DataSelectionDeviceRegion) != 0)
            {
                // The type is first set to DeviceType.Init and then to the requested type. Both
                // writes must succeed before the reset commands run.
                var command = new CommandMeltafenMonSetDeviceType(Target.MacAddr, DeviceType.Init);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;

                command = new CommandMeltafenMonSetDeviceType(Target.MacAddr, information.Type);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;

                // After the type change, the task clears the MMI settings, sets the startup image
                // to Default and clears the vital log, in that order. A failure part-way leaves
                // the new type written with only part of this done.
                var command2 = new CommandMeltafenMonClearMMISettings(Target.MacAddr);
                result = ExecuteCommand(command2);
                if (result != Result.Success) return result;
                
                var command3 = new CommandMeltafenMonSetStartupImage(Target.MacAddr, CommandMeltafenMonSetStartupImage.StartupImages.Default);
                result = ExecuteCommand(command3);
                if (result != Result.Success) return result;

                var command4 = new CommandMeltafenMonClearVitalLog(Target.MacAddr);
                result = ExecuteCommand(command4);
                if (result != Result.Success) return result;
            }

            return Result.Success;
        }
        
        public override string ToString()
        {
            return MultiLang.ml.ml_string(480, "Write information to Barryvox") + " '" + Target.BeaconID + "'";
        }
    }
}
