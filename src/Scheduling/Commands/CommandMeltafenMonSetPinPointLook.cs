/*
 * Sets a device's pinpoint look with a five-byte parameter-write request and recognises the reply
 * that confirms it. Send places the ID low byte first, two zero bytes and the look value, then
 * sends them to the base class's receiver address. ReceiveMeltafenMonCommand marks the command
 * failed on an error reply and successful on a write reply echoing this ID. It ignores everything
 * else by returning false.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetPinPointLook : CommandMeltafenMon
    {
        BeaconConfig.PinPointLooks pinPointLook;

        public CommandMeltafenMonSetPinPointLook(UInt32 macAdr, BeaconConfig.PinPointLooks pinPointLook)
            : base(macAdr)
        {
            this.pinPointLook = pinPointLook;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 812;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 812 is 0x032C, so byte 0 is 0x2C and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            // The enum value is truncated to its low byte for the single value byte.
            parameterData[4] = (byte)this.pinPointLook;

            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameterData);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;
                return true;
            }
            // A reply of another command type leaves this command waiting.
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.PINPOINT_LOOK;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
