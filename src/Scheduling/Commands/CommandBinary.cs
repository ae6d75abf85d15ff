/*
 * Common LLC base for the binary transfer commands; it only forwards the address to Command.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public abstract class CommandBinary : Command
    {
        public CommandBinary(uint macAddr)
            : base(macAddr)
        {
        }
    }
}
