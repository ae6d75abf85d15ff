/*
 * Clears the service log on the BNG by sending TC_RESET_FLASH_DATA with a selector byte, then
 * reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to clear the Service Log in the BNG.
    /// </summary>
    public class CommandMeltafenMonClearServiceLog : CommandMeltafenMon
    {
        /// <summary>
        /// Selector written raw into byte 4, so the request body is four zero bytes followed by
        /// byte 2, not the digit '2'.
        /// </summary>
        public const byte ServiceLogFlashData = 2;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonClearServiceLog(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];

            parameter[0] = (byte)(0);
            parameter[1] = (byte)(0);
            parameter[2] = (byte)(0);
            parameter[3] = (byte)(0);
            parameter[4] = (byte)(CommandMeltafenMonClearServiceLog.ServiceLogFlashData);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_FLASH_DATA, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Only the reply code is checked. Any TC_RESET_FLASH_DATA reply, whatever its
            // parameters, counts as success, and unrelated codes return false with commandResult
            // unchanged.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_FLASH_DATA)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
