/*
 * Sends a group test type to a device as a parameter write and waits for the device's reply to
 * that same parameter. Send fills a five-byte payload with the ID low byte first, two zero bytes,
 * then the type value. It sends this to the receiver address held by the base class. Each reply is
 * passed to ReceiveMeltafenMonCommand, which ends the command on an error or on a write reply
 * naming this parameter.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetGroupTestType : CommandMeltafenMon
    {
        BeaconConfig.GroupTestTypes groupTestType;

        public CommandMeltafenMonSetGroupTestType(UInt32 macAdr, BeaconConfig.GroupTestTypes groupTestType)
            : base(macAdr)
        {
            this.groupTestType = groupTestType;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 1];

            UInt32 parameter = 548;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            // 548 is 0x0224, giving byte 0 = 0x24 and byte 1 = 0x02.
            parameterData[1] = (byte)(parameter >> 8);
            parameterData[0] = (byte)parameter;
            parameterData[4] = (byte)this.groupTestType;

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
            // Returning false leaves this command pending, so replies of other kinds do not finish
            // it.
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.GROUP_TEST_TYPE;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
