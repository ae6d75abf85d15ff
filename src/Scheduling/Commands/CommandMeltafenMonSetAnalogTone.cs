/*
 * Writes the selected tone to device parameter 0x033A with TC_PARAMETER_WRITE. The payload uses
 * the same layout as the other parameter writes: the address low and high bytes, two zero bytes,
 * then the value in byte 4.
 */
using TaldaLia.Scheduling;
using TaldaLia.Device;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetAnalogTone : CommandMeltafenMon
    {
        
        private BeaconConfig.Tones tone;

        public CommandMeltafenMonSetAnalogTone(uint macAdr, BeaconConfig.Tones tone)
            : base(macAdr)
        {
            this.tone = tone;
        }
        protected override Result Send()
        {
            const uint EE_VOLUME_BOTTOM = 0x033A;

            byte[] parameter = new byte[5];
            // The address 0x033A is sent as 0x3A, then 0x03, and the enum value is cut down to its
            // low byte by the cast.
            parameter[0] = (byte)(0xff & EE_VOLUME_BOTTOM);
            parameter[1] = (byte)(0xff & (EE_VOLUME_BOTTOM >> 8));
            parameter[2] = (byte)(0x00);
            parameter[3] = (byte)(0x00);
            parameter[4] = (byte)tone;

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
                // This constant has another name, but it must hold the same address as
                // EE_VOLUME_BOTTOM in Send, because only a reply that echoes those two bytes
                // completes the command.
                const uint EE_PARAM1 = 0x033A;

                if (((uint)parameter[0] != (0xff & EE_PARAM1)) || ((uint)parameter[1] != (0xff & (EE_PARAM1 >> 8))))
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
