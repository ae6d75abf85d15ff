/*
 * Writes parameter 513 with the fixed value 1 to a device and recognises the reply. Send builds
 * the five-byte parameter-write payload. ReceiveMeltafenMonCommand sets commandResult on an error
 * reply, or on a parameter-write reply that echoes id 513.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetUpdateOnRestart : CommandMeltafenMon
    {
        public CommandMeltafenMonSetUpdateOnRestart(uint macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconUpdateOnRestartId = 513;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 513 is 0x0201, so data[1] gets 0x02 and data[0] gets 0x01.
            data[1] = (byte)(beaconUpdateOnRestartId >> 8);
            data[0] = (byte)beaconUpdateOnRestartId;
            // The value byte is always 0x01, because the constructor takes no value.
            data[4] = 0x01;
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; an echo of another id returns false.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                Int32 beaconUpdateOnRestartId = 513;
                if (parameter[0] == (byte)beaconUpdateOnRestartId && parameter[1] == (byte)(beaconUpdateOnRestartId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
