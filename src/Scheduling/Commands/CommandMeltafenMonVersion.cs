/*
 * Asks either a device or the dongle for its version and decodes the reply into hardware and
 * software version objects. Send picks the request code from the receiver address and stores it in
 * versionCommand. ReceiveMeltafenMonCommand accepts only a reply with that same code, so Send must
 * run first. The decoded versions are exposed through the read-only properties after a successful
 * reply.
 */
using System;
using System.Text;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonVersion : CommandMeltafenMon
    {
        // local fields

        private Device.SwVersion swVersion;
        /// <summary>
        /// Set only when a matching version reply is decoded.
        /// </summary>
        public Device.SwVersion SwVersion
        {
            get { return swVersion; }
        }
        private Device.BeaconHwVersion hwVersion;
        /// <summary>
        /// Set at the same point as SwVersion, from the first four reply bytes.
        /// </summary>
        public Device.BeaconHwVersion HwVersion
        {
            get { return hwVersion; }
        }
        /// <summary>
        /// Chosen in Send and compared against each reply in ReceiveMeltafenMonCommand.
        /// </summary>
        private Protocol.MeltafenMonProtocol.NBVMON_COMMAND versionCommand;


        public CommandMeltafenMonVersion(uint macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] data = new byte[0];

            // A non-zero address asks the device for its version; address 0 asks the dongle.
            if (ReceiverMacAdr!= 0) versionCommand = Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_MELTAFEN_VERSION;
            else versionCommand = Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_DONGLE_VERSION;

            return SendMeltafenMon(ReceiverMacAdr, versionCommand, data);
        }

        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else
            {
                // Bytes 0-3 are single decimal digits, least significant first: bytes 4, 3, 2, 1
                // give hardware revision 1234.
                if (meltafenMonCommand == versionCommand)
                {
                    // analyse the parameters

                    int hwRev = parameter[3] * 1000 + parameter[2] * 100 + parameter[1] * 10 + parameter[0];
                    // Major and minor are each two ASCII digits: bytes '0','3' give major 3, and
                    // bytes '1','5' give minor 15.
                    int major = (parameter[4] - 0x30) * 10 + (parameter[5] - 0x30);
                    int minor = (parameter[6] - 0x30) * 10 + (parameter[7] - 0x30);
                    int build = 0;
                    try
                    {
                        // Build is four ASCII characters from offset 16. Non-digits or a reply
                        // shorter than 20 bytes throw, the exception is caught, and build stays 0.
                        build = int.Parse(System.Text.Encoding.ASCII.GetString(parameter, 16, 4));
                    }
                    catch (Exception)
                    {

                    }
                    hwVersion = new Device.BeaconHwVersion(hwRev);
                    swVersion = new Device.SwVersion(major, minor, build);

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
