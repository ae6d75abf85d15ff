/*
 * Sends TC_RESET with an empty payload to the given address. The base is given Options.NoResponse,
 * and no reply handler is overridden here.
 */
using TaldaLia.Scheduling;
using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonReset : CommandMeltafenMon
    {
        public CommandMeltafenMonReset(uint macAdr)
            : base(macAdr, Options.NoResponse)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return SendMeltafenMon( this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET, parameter);
        }
    }
}
