using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to send MeltafenMon command 'Write Parameter' to set the pro check mode of a beacon.
    /// </summary>
    public class CommandMeltafenMonSetProCheck : CommandMeltafenMon
    {
        #region private members
        private Device.BeaconConfig.ProChecks proCheck;
        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to set the current pro check mode
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="proCheck"> New pro check mode</param>
        public CommandMeltafenMonSetProCheck(UInt32 macAdr, Device.BeaconConfig.ProChecks proCheck) :
            base(macAdr)
        {
            this.proCheck = proCheck;
        }
        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            Byte[] parameter = new Byte[5];
            // Parameter id 823 = 0x0337, sent as 0x37, 0x03 in bytes 0 and 1. Bytes 2 and 3 stay
            // zero, and the mode goes in byte 4.
            UInt16 parameter2write = 823;
            parameter[3] = 0;
            parameter[2] = 0;
            parameter[1] = (Byte)(parameter2write >> 8);
            parameter[0] = (Byte)(parameter2write);
            // The cast keeps only the low byte of the enum value.
            parameter[4] = (Byte)proCheck;
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_PARAMETER_WRITE, parameter);
        }

        /// <summary>
        /// Receives a Meltafen command
        /// In order to receive a command an instance of this class has to be created.
        /// </summary>
        /// <param name="meltafenMonCommand">MeltafenMon command</param>
        /// <param name="parameter">Received data bytes</param>
        /// <param name="parameterLength">length of the parameter</param>
        /// <returns>true, if the response is relevant for this command</returns>
        public override bool ReceiveMeltafenMonCommand(NBVMON_COMMAND meltafenMonCommand, Byte[] parameter, Byte parameterLength)
        {
            // An error reply ends the command even if it belongs to another parameter write,
            // because no id is checked on this path.
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false;
            }
            // Must match the id used in Send; otherwise a valid acknowledgement is ignored and the
            // command never completes.
            UInt16 test = 823;
            if ((parameter[0] != (byte)test) || (parameter[1] != (byte)(test >> 8)))
            {
                return false;
            }
            commandResult = Result.Success;
            return true;
        }
        #endregion
    }
}
