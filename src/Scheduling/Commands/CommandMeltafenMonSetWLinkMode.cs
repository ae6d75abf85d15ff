/*
 * Stores a WLink mode on a device as parameter 819 and recognises the reply. Send packs the id and
 * the mode value into a five-byte parameter-write payload. ReceiveMeltafenMonCommand sets
 * commandResult on an error reply, or on a parameter-write reply echoing id 819.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetWLinkMode : CommandMeltafenMon
    {
        private WLinkModes wLinkMode;

        public CommandMeltafenMonSetWLinkMode(uint macAdr, WLinkModes wLinkMode)
          : base(macAdr)
        {
            this.wLinkMode = wLinkMode;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconWLinkModeId = 819;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 819 is 0x0333, so data[1] gets 0x03 and data[0] gets 0x33.
            data[1] = (byte)(beaconWLinkModeId >> 8);
            data[0] = (byte)beaconWLinkModeId;
            // The mode goes out as its raw underlying value, not as an ASCII digit.
            data[4] = (byte)wLinkMode;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; an echo of any other id returns false.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                Int32 beaconWLinkModeId = 819;
                if (parameter[0] == (byte)beaconWLinkModeId && parameter[1] == (byte)(beaconWLinkModeId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }   
    }
}
