/*
 * Asks the device for its current and maximum magnitude with TC_READ_MAGNITUDE and a four-byte
 * all-zero payload. Both values from the matching reply are stored for the Magnitude and
 * MaxMagnitude properties. A TC_ERROR reply ends the command with ErrorResponse and leaves both
 * values unchanged.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonReadMagnitude : CommandMeltafenMon
    {
        private UInt16 magnitude;
        public UInt16 Magnitude
        {
            get { return this.magnitude; }
        }

        private UInt16 maxMagnitude;
        public UInt16 MaxMagnitude
        {
            get { return this.maxMagnitude; }
        }

        public CommandMeltafenMonReadMagnitude(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_MAGNITUDE, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_MAGNITUDE)
            {
                // Both values are little-endian 16-bit words following the four leading bytes: the
                // bytes 0x10, 0x02 at offset 4 give 0x0210 = 528.
                this.magnitude = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 4);
                this.maxMagnitude = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 6);

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
