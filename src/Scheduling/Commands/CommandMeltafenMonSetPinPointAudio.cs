/*
 * Turns a device's pinpoint audio setting on or off with a parameter write, and finishes when the
 * device answers for that parameter. Send sets the ID low byte first in bytes 0–1, zeros in 2–3
 * and the switch value in byte 4. It sends them to the receiver address held by the base class.
 * ReceiveMeltafenMonCommand returns true after setting commandResult for an error or a matching
 * echo, and false otherwise.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetPinPointAudio : CommandMeltafenMon
    {
        BeaconConfig.Switchs pinPointAudio;

        public CommandMeltafenMonSetPinPointAudio(UInt32 macAdr, BeaconConfig.Switchs pinPointAudio)
            : base(macAdr)
        {
            this.pinPointAudio = pinPointAudio;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 814;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 814 is 0x032E, so byte 0 is 0x2E and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            // Only the low byte of the switch value goes into the single value byte.
            parameterData[4] = (byte)this.pinPointAudio;

            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameterData);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Any error reply ends this command as ErrorResponse, whichever parameter it concerns.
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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.PINPOINT_AUDIO_B;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
