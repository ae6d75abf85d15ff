/*
 * Writes a device type into a device as a five-byte parameter-write request and recognises the
 * reply that confirms it. Send builds the payload from a two-byte parameter ID, two zero bytes and
 * the type. It hands this to SendMeltafenMon with the receiver address kept by the base class.
 * ReceiveMeltafenMonCommand is then offered incoming commands; it returns true once it has set
 * commandResult, and false for replies it leaves alone.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetDeviceType : CommandMeltafenMon
    {
        private DeviceType Type
        {
            get;
            set;
        }

        public CommandMeltafenMonSetDeviceType(UInt32 macAdr, DeviceType type )
            : base(macAdr)
        {
            this.Type = type;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameter2write = new byte[4 + 1];

            UInt32 parameter = 4;
            parameter2write[3] = 0x00; // reserved
            parameter2write[2] = 0x00; // reserved
            // The ID is stored low byte first: 4 gives byte 0 = 0x04 and byte 1 = 0x00.
            parameter2write[1] = (byte)(parameter >> 8);
            parameter2write[0] = (byte)parameter;
            // Only the low eight bits of the enum value fit in this byte.
            parameter2write[4] = (byte)this.Type;

            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameter2write);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // An error reply finishes the command as failed instead of leaving it waiting.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DEVICE_TYPE;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
