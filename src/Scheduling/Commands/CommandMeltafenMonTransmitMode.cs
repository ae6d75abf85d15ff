/*
 * Sends the transmit-mode command with four zero bytes. Success is accepted on any reply carrying
 * the same command code, and failure on an error reply.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonTransmitMode : CommandMeltafenMon
    {
        public CommandMeltafenMonTransmitMode(uint macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            // A new byte array is all zeros, so the payload is four zero bytes.
            byte[] data = new byte[4];
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_TRANSMIT_MODE, data);
        }

        /// <summary>
        /// Returns false for any reply other than TC_ERROR or TC_TRANSMIT_MODE.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_TRANSMIT_MODE)
            {
                commandResult = Result.Success;
                return true;
            }
            return false;
        }
    }
}
