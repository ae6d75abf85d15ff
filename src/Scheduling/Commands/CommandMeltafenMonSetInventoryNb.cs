/*
 * Writes an inventory number of up to ten characters into a device with a parameter-write request.
 * Send encodes the text as ASCII into a fourteen-byte payload, after the two-byte ID and two zero
 * bytes, and sends it to the base class's receiver address. ReceiveMeltafenMonCommand ends the
 * command on an error reply or on a write reply that echoes the same ID.
 */
using System;
using System.Text;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetInventoryNb : CommandMeltafenMon
    {
         string inventoryNb;

         public CommandMeltafenMonSetInventoryNb(UInt32 macAdr, string inventoryNb)
            : base(macAdr)
        {
            this.inventoryNb = inventoryNb;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + 10];

            UInt32 parameter = 881;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            // 881 is 0x0371, so byte 0 is 0x71 and byte 1 is 0x03.
            parameterData[0] = (byte)parameter;
            Encoding encoding = Encoding.ASCII;
            Array.Clear(parameterData, 4, 10);
            // At most ten characters are encoded. A four-character text fills bytes 4–7 and leaves
            // 8–13 at zero, and any characters from the eleventh onward are dropped.
            encoding.GetBytes(this.inventoryNb, 0, Math.Min(10, this.inventoryNb.Length), parameterData, 4);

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
            UInt32 parameterId = 881;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
