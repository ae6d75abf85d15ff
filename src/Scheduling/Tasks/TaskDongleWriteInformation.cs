/*
 * Sets the dongle's licence with two writes to address 0: LicenceUnknown first, then the licence
 * passed to the constructor.
 */
using TaldaLia.Scheduling.Commands;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleWriteInformation : TaskDongle
    {
        // Minimum version of dongle firmware required to read and write the service date.
        private const int DongleServiceDateMajorVersion = 1;
        private const int DongleServiceDateMinorVersion = 50;

        private readonly Device.Dongle.LicenceTypes licence;

        public TaskDongleWriteInformation(Device.Dongle.LicenceTypes licence)
        {
            Priority = TaskPriorities.Highest;
            this.licence = licence;
        }

        protected override Result ExecuteTask()
        {
            Result result;
            uint macAddr = 0;

            // If this first write fails, the requested licence is never sent. If only the second
            // write fails, the last value written successfully is LicenceUnknown.
            CommandMeltafenMonSetLicence command1 = new CommandMeltafenMonSetLicence(macAddr, Device.Dongle.LicenceTypes.LicenceUnknown);
            result = ExecuteCommand(command1);
            if (result != Result.Success) return result;
            
            CommandMeltafenMonSetLicence command2 = new CommandMeltafenMonSetLicence(macAddr, licence);
            result = ExecuteCommand(command2);
            if (result != Result.Success) return result;
            
            return Result.Success;
        }


        public override string ToString()
        {
            return MultiLang.ml.ml_string(729, "Write information");
        }
    }
}
