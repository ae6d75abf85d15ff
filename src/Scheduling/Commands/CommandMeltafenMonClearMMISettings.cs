/*
 * Clears the MMI settings area on the BNG by sending TC_RESET_FLASH_DATA with a selector byte,
 * then reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to clear the MMI Settings in the BNG.
    /// </summary>
    public class CommandMeltafenMonClearMMISettings : CommandMeltafenMon
    {
        /// <summary>
        /// Selector value placed raw in byte 4 of the request, not as an ASCII digit. The other
        /// clear commands send the same command code with their own selector constant.
        /// </summary>
        public const byte MMIFlashData = 16;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonClearMMISettings(UInt32 macAdr)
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
            parameter[4] = (byte)(CommandMeltafenMonClearMMISettings.MMIFlashData);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RESET_FLASH_DATA, parameter);
        }
                
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // The reply is accepted on its code alone and its parameter bytes are not inspected,
            // so any TC_RESET_FLASH_DATA reply counts as success here. Other codes return false.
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
