/*
 * Selects a device profile through a parameter write and completes on the device's matching reply.
 * Send writes the two-byte ID low byte first, two zero bytes and the profile value into five
 * bytes. It sends them to the base class's receiver address. ReceiveMeltafenMonCommand sets
 * commandResult to ErrorResponse or Success and returns true, or returns false to keep waiting.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetProfile : CommandMeltafenMon
    {
        BeaconConfig.Profiles profile;

        public CommandMeltafenMonSetProfile(UInt32 macAdr, BeaconConfig.Profiles profile)
            : base(macAdr)
        {
            this.profile = profile;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 824;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 824 is 0x0338, so byte 0 is 0x38 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.profile;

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
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.PROFILE;
            // The reply must start with the ID in the same low-byte-first order; a write reply for
            // another parameter leaves this command pending.
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
