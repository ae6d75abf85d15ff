/*
 * Writes one of five owner text slots in a device through a parameter write. The constructor
 * checks the text length, converts the text to the device's byte form with BeaconFont and picks
 * the slot's parameter ID. Send puts that ID, two zero bytes and up to sixteen text bytes into a
 * twenty-byte payload. ReceiveMeltafenMonCommand finishes on an error reply or on a write reply
 * echoing the same slot ID.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetOwner : CommandMeltafenMon
    {
        /// <summary>
        /// Width of the text field in the payload; it also bounds the accepted text length and the
        /// number of bytes copied in Send.
        /// </summary>
        public const int OWNERTEXTLENGTH = 16;
        private byte[] ownerText;

        public enum OWNERS { Owner0, Owner1, Owner2, Owner3, Owner4 };

        /// <summary>
        /// Chosen once in the constructor and used both to build the request and to match the
        /// reply, so each instance accepts only the echo of its own slot.
        /// </summary>
        private MeltafenMonProtocol.READ_WRITE_PARAMETER parameter2write;

        public CommandMeltafenMonSetOwner(UInt32 macAdr, OWNERS ownerIndex, string ownerText)
            : base(macAdr)
        {
            this.ownerText = new byte[ownerText.Length];

            // A text of up to sixteen characters is accepted; seventeen or more throws before any
            // slot is chosen.
            if (ownerText.Length <= OWNERTEXTLENGTH) // max owner text length is 16
            {
                this.ownerText = BeaconFont.Instance().ConvertStringToByteArray(ownerText, OWNERTEXTLENGTH);
            }
            else
            {
                throw new Exception("text too long CommandMeltafenMonGetOwner()");
            }

            switch (ownerIndex)
            {
                case OWNERS.Owner0:
                    this.parameter2write = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER0_S;
                    break;
                case OWNERS.Owner1:
                    this.parameter2write = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER1_S;
                    break;
                case OWNERS.Owner2:
                    this.parameter2write = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER2_S;
                    break;
                case OWNERS.Owner3:
                    this.parameter2write = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER3_S;
                    break;
                case OWNERS.Owner4:
                    this.parameter2write = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER4_S;
                    break;
                // Reached only for values cast from numbers outside the five named owners.
                default:
                    throw new Exception("illigal parameter CommandMeltafenMonGetOwner()");
            }
        }

        // wenn commandstart:
        protected override Result Send()
        {
            byte[] parameterData = new byte[4 + OWNERTEXTLENGTH];

            UInt32 parameter = (UInt32)parameter2write;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            parameterData[1] = (byte)(parameter >> 8);
            parameterData[0] = (byte)parameter;

            // Copies at most sixteen bytes; if the converted text is shorter, the remaining
            // payload bytes stay zero.
            Array.Copy(this.ownerText, 0, parameterData, 4, (this.ownerText.Length < OWNERTEXTLENGTH) ? this.ownerText.Length : OWNERTEXTLENGTH);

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
            UInt32 parameterId = (UInt32)parameter2write;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
