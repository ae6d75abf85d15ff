/*
 * Switches dark mode by writing the BeaconConfig.Switchs value to device parameter 0x0340 with
 * TC_PARAMETER_WRITE. The value is cast to a byte and placed in byte 4, after the address bytes
 * and two zero bytes.
 */
using TaldaLia.Scheduling;
using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetDarkMode : CommandMeltafenMon
    {
        private BeaconConfig.Switchs darkMode;

        public CommandMeltafenMonSetDarkMode(uint macAdr, BeaconConfig.Switchs darkMode)
            : base(macAdr)
        {
            this.darkMode = darkMode;
        }
        protected override Result Send()
        {
            const uint EE_DARK_ACTIVE = 0x0340;

            byte[] parameter = new byte[5];
            // The address is little-endian: 0x0340 becomes 0x40, 0x03.
            parameter[0] = (byte)(0xff & EE_DARK_ACTIVE);
            parameter[1] = (byte)(0xff & (EE_DARK_ACTIVE >> 8));
            parameter[2] = (byte)(0x00);
            parameter[3] = (byte)(0x00);
            parameter[4] = (byte)darkMode;

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                const uint EE_DARK_ACTIVE = 0x0340;

                // The reply must echo 0x40, 0x03 in bytes 0 and 1. A write acknowledgement for any
                // other address returns false without a result being set.
                if (((uint)parameter[0] != (0xff & EE_DARK_ACTIVE)) || ((uint)parameter[1] != (0xff & (EE_DARK_ACTIVE >> 8))))
                {
                    return false;
                }

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
