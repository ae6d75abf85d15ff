using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to send MeltafenMon command 'Write Parameter' to set the tone only mode of the micro of a beacon.
    /// </summary>
    public class CommandMeltafenMonSetToneOnlyMode : CommandMeltafenMon
    {
        #region private members
        private Device.BeaconConfig.Switchs toneOnlyMode;
        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to set the tone only mode of a beacon's micro
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="toneOnlyMode">New tone only mode</param>
        public CommandMeltafenMonSetToneOnlyMode(UInt32 macAdr, Device.BeaconConfig.Switchs toneOnlyMode) :
            base(macAdr)
        {
            this.toneOnlyMode = toneOnlyMode;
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
            // Parameter id 836 = 0x0344, sent as 0x44, 0x03. The layout is the same as the other
            // single-byte parameter writes: id in bytes 0..3, value in byte 4.
            UInt16 parameter2write = 836;
            parameter[3] = 0;
            parameter[2] = 0;
            parameter[1] = (Byte)(parameter2write >> 8);
            parameter[0] = (Byte)(parameter2write);
            parameter[4] = (Byte)toneOnlyMode;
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
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false;
            }
            // The echoed id has to equal the id sent in Send; only bytes 0 and 1 are compared.
            UInt16 test = 836;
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
