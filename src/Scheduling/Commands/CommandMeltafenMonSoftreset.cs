/*
 * Sends a fixed four-byte control command to a device and judges the reply. Send writes the
 * request bytes. ReceiveMeltafenMonCommand treats any control-command reply as final, setting
 * either success or an error depending on the value the reply returns.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSoftreset : CommandMeltafenMon
    {
        public CommandMeltafenMonSoftreset(uint macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            // Four bytes only; unlike the parameter writes, there is no value byte.
            byte[] data = new byte[4];

            /* request data */
            data[0] = 0xA0;
            data[1] = 0xDE;
            data[2] = 0x00;
            data[3] = 0x00;

            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND, data);
        }

        /// <summary>
        /// A control-command reply always returns true, even when it is judged an error, so no
        /// later reply is awaited.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND)
            {
                // The reply must hold at least four bytes, and its first four, read as a
                // little-endian 32-bit value, must equal 0x0D; anything else sets ErrorResponse.
                // The length comes from the array, not from parameterLength.
                if (parameter.Length >= 4 && ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) == 0x0D)
                {
                    commandResult = Result.Success;
                }
                else
                {
                    commandResult = Result.ErrorResponse;
                }
                return true;
            }
            return false;
        }
    }
}
