/*
 * Sends TC_SEND_CONTINUOUS with a four-byte all-zero payload and completes with Success on the
 * matching reply without reading its data. A TC_ERROR reply ends the command with ErrorResponse,
 * and replies to other commands return false without a result being set.
 */
using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSendContinuous : CommandMeltafenMon
    {
        public CommandMeltafenMonSendContinuous(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_SEND_CONTINUOUS, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_SEND_CONTINUOUS)
            {
                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
