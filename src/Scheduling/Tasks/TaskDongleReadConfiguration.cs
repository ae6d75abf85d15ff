/*
 * Reads the dongle's settings into a DongleConfig created anew on each run. The status command
 * fills the mode and the three W-Link values, then a second command fetches the golden device
 * serial number.
 */
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleReadConfiguration : TaskDongle
    {

        private DongleConfig configuration;

        public DongleConfig Configuration
        {
            get { return configuration; }
        }

        public TaskDongleReadConfiguration()
        {
            Priority = TaskPriorities.Highest;
        }
        
        
        protected override Result ExecuteTask()
        {
             Result result;
            
            // If the second command fails, Configuration still holds the status values, but
            // GoldenDeviceSerialNb keeps whatever the DongleConfig constructor set.
            configuration = new DongleConfig();
            
            CommandDCGetStatus command1 = new CommandDCGetStatus();
            result = ExecuteCommand(command1);
            if (result != Result.Success) return result;

            configuration.Mode = command1.Mode;
            configuration.WlinkPower = command1.WlinkPower;
            configuration.WlinkMac = command1.WlinkMac;
            configuration.WlinkChannel = command1.WlinkChannel;

            // Address 0 is used for the dongle's own MeltafenMon commands.
            var command2 = new CommandMeltafenMonGetGoldenDeviceSerialNb(0);
            result = ExecuteCommand(command2);
            if (result != Result.Success) return result;

            configuration.GoldenDeviceSerialNb = command2.GoldenDeviceSerialNb;
            
            return Result.Success;
        }
        
        
        public override string ToString()
        {
            return MultiLang.ml.ml_string(481, "Read settings");
        }

    }
}
