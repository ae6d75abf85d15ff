/*
 * Switches a device's WLink mode using the dedicated WLink-mode command, sending the mode as one
 * ASCII digit. The Default mode is refused at construction. A reply with the same code is success,
 * and an error reply is failure.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonWLinkModeTemporary : CommandMeltafenMon
    {
        private WLinkModes wLinkMode;

        public CommandMeltafenMonWLinkModeTemporary(uint macAdr, WLinkModes wLinkMode)
          : base(macAdr)
        {
            // Default is rejected here, so an instance always holds a non-Default mode.
            if (wLinkMode == WLinkModes.Default)
            {
                throw new Exception("illigal temporay wLinkMode -> CommandMeltafenMonWLinkModeTemporary Constructor()");
            }

            this.wLinkMode = wLinkMode;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            // 0x30 plus the mode's underlying value gives an ASCII digit, in contrast to the raw
            // byte sent by the parameter-write variant.
            data[4] = (byte)(0x30 + wLinkMode);
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_WLINK_MODE, data);
        }

        /// <summary>
        /// Any TC_WLINK_MODE reply is success; its payload is not checked.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_WLINK_MODE)
            {
                commandResult = Result.Success;
                return true;
            }
            return false;
        }
    }
}
