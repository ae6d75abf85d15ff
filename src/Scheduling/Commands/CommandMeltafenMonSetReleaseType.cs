/*
 * Writes a release type into a device as a one-byte parameter value and finishes on the device's
 * reply. Send builds the two-byte ID, two zero bytes and the value into five bytes for the base
 * class's receiver address. ReceiveMeltafenMonCommand ends the command on an error reply or on a
 * write reply echoing this ID.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetReleaseType : CommandMeltafenMon
    {
        /// <summary>
        /// Held as a 32-bit number, but only its low byte is sent: 0x1FF, for example, goes out as
        /// 0xFF.
        /// </summary>
        UInt32 releaseType;
        public CommandMeltafenMonSetReleaseType(UInt32 macAdr, UInt32 releaseType)
            : base(macAdr)
        {
            this.releaseType = releaseType;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 530;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 530 is 0x0212, so byte 0 is 0x12 and byte 1 is 0x02.
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.releaseType;

            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameterData);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // An error reply completes the command as failed, whichever parameter it concerns.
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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.RELEASE_TYPE;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
