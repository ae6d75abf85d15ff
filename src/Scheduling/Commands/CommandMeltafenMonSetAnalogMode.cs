/*
 * Writes the analog mode to device parameter 0x0321 with TC_PARAMETER_WRITE. The payload is the
 * parameter address as a little-endian 16-bit value in bytes 0 and 1, followed by two zero bytes,
 * with the mode value cast to a byte in byte 4.
 */
using TaldaLia.Scheduling;
using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetAnalogMode : CommandMeltafenMon
    {
        private BeaconConfig.AnalogModes analogMode;

        public CommandMeltafenMonSetAnalogMode(uint macAdr, BeaconConfig.AnalogModes analogMode)
            : base(macAdr)
        {
            this.analogMode = analogMode;
        }
        protected override Result Send()
        {
            const uint EE_CONTROL_ACTIVE = 0x0321;

            byte[] parameter = new byte[5];
            // The address 0x0321 splits into 0x21, then 0x03.
            parameter[0] = (byte)(0xff & EE_CONTROL_ACTIVE);
            parameter[1] = (byte)(0xff & (EE_CONTROL_ACTIVE >> 8));
            parameter[2] = (byte)(0x00);
            parameter[3] = (byte)(0x00);
            parameter[4] = (byte)analogMode;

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
                const uint EE_CONTROL_ACTIVE = 0x0321;

                // A write reply is accepted only if it echoes the same address bytes, so an
                // acknowledgement for a different parameter returns false. For this reason the
                // constant here must stay equal to the one in Send.
                if (((uint)parameter[0] != (0xff & EE_CONTROL_ACTIVE)) || ((uint)parameter[1] != (0xff & (EE_CONTROL_ACTIVE >> 8))))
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
