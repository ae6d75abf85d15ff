/*
 * Asks the BNG for its battery level with TC_READ_VOLTAGE, sending no parameter bytes, and stores
 * the level from the reply for BatteryLevel to return. The level stays 0 until a matching reply
 * has been handled.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to request the battery level from the BNG.
    /// </summary>
    public class CommandMeltafenMonBatteryLevel : CommandMeltafenMon
    { 
        //result
        private Int32 batteryLevel;

        /// <summary>
        /// Get the battery level.
        /// </summary>
        public Int32 BatteryLevel
        {
            get { return batteryLevel; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonBatteryLevel(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_VOLTAGE, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // TC_ERROR ends the command without touching batteryLevel.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_VOLTAGE)
            {
                // Only the single byte at index 6 is used, so BatteryLevel ranges from 0 to 255
                // and the reply needs at least seven bytes. The other bytes are ignored.
                batteryLevel = parameter[6];
                commandResult = Result.Success;
                return true;
            }

            else
            {
                return false;
            }
        }
    }
}
