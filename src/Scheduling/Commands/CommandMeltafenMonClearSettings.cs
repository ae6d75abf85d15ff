/*
 * Clears the stored settings on the BNG by sending TC_RESET_FLASH_DATA with a selector byte, then
 * reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to clear the NVM in the BNG.
    /// </summary>
    public class CommandMeltafenMonClearSettings : CommandMeltafenMon
    {
        /// <summary>
        /// Selector written raw into byte 4 after four zero bytes, so the body is 0, 0, 0, 0, 16.
        /// The class uses the same command code as the other clear commands.
        /// </summary>
        public const byte AllFlashData = 16;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonClearSettings(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            parameter[4] = (byte)(CommandMeltafenMonClearSettings.AllFlashData);
            
            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_FLASH_DATA, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // The reply is judged by its code only. TC_ERROR gives ErrorResponse, a
            // TC_RESET_FLASH_DATA reply gives Success, and anything else returns false untouched.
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
