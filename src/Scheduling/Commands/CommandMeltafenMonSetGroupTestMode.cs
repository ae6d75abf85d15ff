/*
 * Sets a device's group test mode with a parameter-write request and finishes when the device
 * echoes that parameter back. Send lays out a five-byte payload: the ID in bytes 0–1, zeros in 2–3
 * and the mode in byte 4. It passes this to SendMeltafenMon for the base class's receiver address.
 * ReceiveMeltafenMonCommand sets commandResult and returns true on an error or a matching echo,
 * and returns false for anything else.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetGroupTestMode : CommandMeltafenMon
    {
        BeaconConfig.GroupTestModes groupTestMode;

        public CommandMeltafenMonSetGroupTestMode(UInt32 macAdr, BeaconConfig.GroupTestModes groupTestMode)
            : base(macAdr)
        {
            this.groupTestMode = groupTestMode;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 810;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            // 810 is 0x032A, so byte 0 becomes 0x2A and byte 1 becomes 0x03.
            parameterData[1] = (byte)(parameter >> 8);
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.groupTestMode;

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
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.GROUP_TEST_MODE;
            // Only the first two bytes of the echo are compared, read low byte first just as the
            // request writes them.
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
