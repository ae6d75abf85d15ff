/*
 * Switches the LCD illumination of a device with its own command code, sending the switch state as
 * one ASCII digit. Any reply with the same code counts as success, and an error reply counts as
 * failure.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSwitchLcdIllumination : CommandMeltafenMon
    {
        private Switchs lcdBacklightState;

        public CommandMeltafenMonSwitchLcdIllumination(uint macAdr, Switchs lcdBacklightState) : base(macAdr)
        {
            this.lcdBacklightState = lcdBacklightState;
        }

        protected override Result Send()
        {
            // Bytes 0-3 are left at zero from the array creation.
            byte[] data = new byte[5];
          
            // 0x30 plus the switch's underlying value gives an ASCII digit; an underlying 1 goes
            // out as 0x31.
            data[4] = (byte)(0x30 + lcdBacklightState);

            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_SWITCH_LCD_ILLUMINATION, data);
        }

        /// <summary>
        /// The reply payload is not inspected; matching the command code is enough.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_SWITCH_LCD_ILLUMINATION)
            {
                commandResult = Result.Success;
                return true;
            }
            return false;
        }
    }
}
