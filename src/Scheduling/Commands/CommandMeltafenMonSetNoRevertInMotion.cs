/*
 * Switches a device's no-revert-in-motion setting through a parameter write and waits for the
 * device to confirm it. Send packs the two-byte ID, two zero bytes and the switch value into five
 * bytes for SendMeltafenMon at the base class's receiver address. ReceiveMeltafenMonCommand stores
 * ErrorResponse or Success in commandResult and returns true. It returns false for replies of
 * another type or for another parameter.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetNoRevertInMotion : CommandMeltafenMon
    {
        BeaconConfig.Switchs noAutoRevertInMotion;

        public CommandMeltafenMonSetNoRevertInMotion(UInt32 macAdr, BeaconConfig.Switchs noAutoRevertInMotion)
            : base(macAdr)
        {
            this.noAutoRevertInMotion = noAutoRevertInMotion;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 808;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 808 is 0x0328, so byte 0 is 0x28 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.noAutoRevertInMotion;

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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.MOTION_NO_REVERT_B;
            // The reply counts only when its first two bytes repeat this parameter's ID low byte
            // first, the same order the request uses.
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
