/*
 * Reads the dongle's identity through commands sent to address 0: device type, licence, firmware
 * version and serial number, then a mode-config command, and last the next service date when the
 * firmware supports it. Each value is stored right after its command succeeds. A failure part-way
 * therefore leaves earlier fields updated and later ones at their previous values. The version has
 * to be read before CheckVersion runs, because the check compares against dongleSwVersion.
 */
using System;
using TaldaLia.Device;
using TaldaLia.Protocol;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleReadInformation : TaskDongle
    {
        // Minimum version of dongle firmware required to read the service date.
        private const int DongleServiceDateMajorVersion = 1;
        private const int DongleServiceDateMinorVersion = 50;

        public DeviceType Type { get; private set; }

        private string dongleSerialNb = "";

        public string DongleSerialNb
        {
            get { return dongleSerialNb; }
        }

        private SwVersion dongleSwVersion;

        public SwVersion DongleSwVersion
        {
            get { return dongleSwVersion; }
        }

        /// <summary>
        /// Holds MaxValue until a run reaches the service-date step. MinValue afterwards means the
        /// firmware was older than 1.50.
        /// </summary>
        private DateTime dongleServiceDate = DateTime.MaxValue;

        public DateTime DongleServiceDate
        {
            get { return dongleServiceDate; }
        }

        private Device.Dongle.LicenceTypes licence = Device.Dongle.LicenceTypes.LicenceUnknown;

        public Device.Dongle.LicenceTypes Licence
        {
            get { return licence; }
        }


        public TaskDongleReadInformation()
        {
            Priority = TaskPriorities.Highest;
        }


        protected override Result ExecuteTask()
        {
            Result result;
            // MAC address 0 sends the MeltafenMon commands to the dongle.
            uint macAddr = 0;

            CommandMeltafenMonGetDeviceType command1 = new CommandMeltafenMonGetDeviceType(macAddr);
            result = ExecuteCommand(command1);
            if (result != Result.Success) return result;

            Type = command1.Type;


            CommandMeltafenMonGetLicence command2 = new CommandMeltafenMonGetLicence(macAddr);
            result = ExecuteCommand(command2);
            if (result != Result.Success) return result;

            licence = command2.Licence;


            CommandMeltafenMonVersion command3 = new CommandMeltafenMonVersion(macAddr);
            result = ExecuteCommand(command3);
            if (result != Result.Success) return result;

            dongleSwVersion = command3.SwVersion;


            CommandMeltafenMonGetSerialNb command4 = new CommandMeltafenMonGetSerialNb(macAddr);
            result = ExecuteCommand(command4);
            if (result != Result.Success) return result;

            dongleSerialNb = command4.SerialNb;


            // Read the MODE.
            CommandDCModeConfig command5 =
                new CommandDCModeConfig(DongleCommandProtocol.DcModeConfigParameters.DC_MODE_SEND_MODE);
            // Only this command's success is checked. Nothing from its response is stored by this
            // task, but a failure still stops the service-date read.
            result = ExecuteCommand(command5);
            if (result != Result.Success) return result;

            // Read the service date tag (if supported).
            if (CheckVersion(DongleServiceDateMajorVersion, DongleServiceDateMinorVersion))
            {
                CommandMeltafenMonGetNextServiceDate command6 = new CommandMeltafenMonGetNextServiceDate(macAddr);
                result = ExecuteCommand(command6);
                if (result != Result.Success) return result;

                dongleServiceDate = command6.BeaconNextServiceDate;
            }
            else
            {
                dongleServiceDate = DateTime.MinValue;
            }

            return Result.Success;
        }


        public override string ToString()
        {
            return MultiLang.ml.ml_string(483, "Read information");
        }
        
        
        private bool CheckVersion(int major, int minor)
        {
            try
            {
                // Compares the major number first, then the minor. For example, 1.49 gives false
                // (49 < 50), while 1.50 and 2.0 give true. Any exception while comparing yields
                // false.
                return (dongleSwVersion.Major > major) || ((dongleSwVersion.Major == major) && (dongleSwVersion.Minor >= minor));
            }
            catch (Exception) { }
            return false;
        }
    }
}
