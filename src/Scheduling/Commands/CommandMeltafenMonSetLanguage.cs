/*
 * Sets a device's language through a parameter write and completes when the device confirms that
 * parameter. Send builds five bytes: the ID low byte first, two zero bytes and the language value.
 * It sends them to the receiver address from the base class. ReceiveMeltafenMonCommand records
 * ErrorResponse or Success in commandResult and returns true, or returns false for replies that do
 * not belong to this write.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetLanguage : CommandMeltafenMon
    {
        BeaconConfig.Languages language;

        public CommandMeltafenMonSetLanguage(UInt32 macAdr, BeaconConfig.Languages language)
            : base(macAdr)
        {
            this.language = language;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 816;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 816 is 0x0330, so byte 0 is 0x30 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            // The enum value is cut to one byte, which is all the payload holds for it.
            parameterData[4] = (byte)this.language;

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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.LANGUAGE;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
