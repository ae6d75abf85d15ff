/*
 * Clears the vital log on the BNG by sending TC_RESET_FLASH_DATA with a selector byte, then
 * reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to clear the Vital Log in the BNG.
    /// </summary>
    public class CommandMeltafenMonClearVitalLog : CommandMeltafenMon
    {
        /// <summary>
        /// Selector written raw into byte 4, so the request body is four zero bytes followed by
        /// byte 1, not the ASCII digit '1'.
        /// </summary>
        public const byte VitalLogFlashData = 1;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonClearVitalLog(UInt32 macAdr)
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
            parameter[4] = (byte)(CommandMeltafenMonClearVitalLog.VitalLogFlashData);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_FLASH_DATA, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Reply parameters are not read. TC_ERROR and TC_RESET_FLASH_DATA settle the command,
            // and other codes return false with commandResult unchanged.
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
