/*
 * Base for MeltafenMon commands. ReceiverMacAdr exposes the base address, and the second
 * constructor lets subclasses pass Options such as NoResponse.
 */
namespace TaldaLia.Scheduling.Commands
{
    public abstract class CommandMeltafenMon : Command
    {
        #region Properties

        public uint ReceiverMacAdr
        {
            get { return MacAddr; }
        }

        #endregion


        protected CommandMeltafenMon(uint macAdr)
            : this(macAdr, Options.None)
        {
        }

        protected CommandMeltafenMon(uint macAdr, Options option)
            : base(macAdr, option)
        {
        }
    }
}
