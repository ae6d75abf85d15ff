/*
 * Writes the silent-mode switch to a device as parameter 833 and recognises the reply. Send packs
 * the id and the switch value into a five-byte parameter-write payload. ReceiveMeltafenMonCommand
 * sets commandResult when it gets an error reply, or a parameter-write reply that echoes the same
 * id.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetSilentMode : CommandMeltafenMon
    {
        
        private Device.BeaconConfig.Switchs silentMode;

        public CommandMeltafenMonSetSilentMode(uint macAdr, TaldaLia.Device.BeaconConfig.Switchs silentMode)
          : base(macAdr)
        {
            this.silentMode = silentMode;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconSilentModeId = 833;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 833 is 0x0341, so data[1] gets 0x03 and data[0] gets 0x41.
            data[1] = (byte)(beaconSilentModeId >> 8);
            data[0] = (byte)beaconSilentModeId;
            // The Switchs value is sent as its underlying number, cast to one byte.
            data[4] = (byte)silentMode;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only once commandResult is set; a parameter-write reply for another id
        /// returns false.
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
                // This id must equal the one in Send, or the device's echo is never recognised and
                // the command gets no result here.
                Int32 beaconSilentModeId = 833;
                if (parameter[0] == (byte)beaconSilentModeId && parameter[1] == (byte)(beaconSilentModeId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
