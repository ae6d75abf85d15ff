/*
 * Base for dongle-command requests. It passes address 0 to Command, which does not filter
 * dongle-command replies by address.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public abstract class CommandDC : Command
    {
        private byte[] commandParameter;

        public byte[] CommandParameter
        {
            get { return commandParameter; }
            set { commandParameter = value; }
        }

        public CommandDC()
            : base(0)
        {
        }
    }
}
