/*
 * Sends TC_RESET_BDB with a four-byte all-zero payload and, unlike CommandMeltafenMonReset,
 * handles a reply. A matching reply completes with Success without its data being read, a TC_ERROR
 * reply gives ErrorResponse, and any other command returns false without a result being set.
 */
using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonResetBDB : CommandMeltafenMon
    {
        public CommandMeltafenMonResetBDB(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_BDB, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_BDB)
            {
                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
