/*
 * Sets a device's search mode with a five-byte parameter write and recognises the confirming
 * reply. Send places the two-byte ID low byte first, two zero bytes and the mode value, and sends
 * them to the receiver address from the base class. ReceiveMeltafenMonCommand records
 * ErrorResponse or Success in commandResult and returns true. Otherwise it returns false, so the
 * command keeps waiting for its own reply.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetSearchMode : CommandMeltafenMon
    {
        BeaconConfig.SearchModes searchMode;

        public CommandMeltafenMonSetSearchMode(UInt32 macAdr, BeaconConfig.SearchModes searchMode)
            : base(macAdr)
        {
            this.searchMode = searchMode;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 821;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 821 is 0x0335, so byte 0 is 0x35 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            // Only the low byte of the enum value is sent.
            parameterData[4] = (byte)this.searchMode;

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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.SEARCH_MODE;
            // A write reply for a different parameter fails this check and is passed over.
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
