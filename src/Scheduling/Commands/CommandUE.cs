using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Ends a firmware download; it is sent without parameters.
    /// </summary>
    class CommandUE : CommandMeltafenMon
    {
        #region construction and initialization
        /// <summary>
        /// Constructs a command to end the download of Firmware Data to the target beacon
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        public CommandUE(UInt32 macAdr) :
            base(macAdr)
        {
        }
        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            byte[] parameter = new byte[0];
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_BOOT_END, parameter);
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
            // Only TC_BOOT_END or TC_ERROR finish this command; every other reply is left for
            // other commands.
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_BOOT_END)
            {
                return false;
            }
            commandResult = Result.Success;
            return true;
        }
        #endregion

    }
}
