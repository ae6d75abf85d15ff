/*
 * Reads one of five owner text parameters from a MeltafenMon device addressed by MAC. The
 * constructor maps the OWNERS index to a protocol parameter id. Send writes that id into a 4-byte
 * little-endian TC_PARAMETER_READ request. ReceiveMeltafenMonCommand accepts only a
 * TC_PARAMETER_READ reply that echoes the same id, then decodes the name into Owner through
 * BeaconFont. Owner stays null until such a reply arrives.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetOwner : CommandMeltafenMon
    {
        /// <summary>
        /// Fixed size of the name buffer; longer names are cut to this many bytes.
        /// </summary>
        public const int             OWNERTEXTLENGTH         = 16;

        public enum OWNERS { Owner0=0, Owner1=1, Owner2=2, Owner3=3, Owner4=4 };


        private string               owner;
        public  string               Owner
        {
            get { return owner; }
        }



        /// <summary>
        /// Set once in the constructor; the request and the reply filter both use it, so they
        /// always refer to the same parameter.
        /// </summary>
        private MeltafenMonProtocol.READ_WRITE_PARAMETER  parameter2read;

        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetOwner(uint macAdr, OWNERS ownerIndex)
            : base(macAdr)
        {
            switch (ownerIndex)
            {
                case OWNERS.Owner0:
                    parameter2read = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER0_S;
                    break;
                case OWNERS.Owner1:
                    parameter2read = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER1_S;
                    break;
                case OWNERS.Owner2:
                    parameter2read = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER2_S;
                    break;
                case OWNERS.Owner3:
                    parameter2read = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER3_S;
                    break;
                case OWNERS.Owner4:
                    parameter2read = MeltafenMonProtocol.READ_WRITE_PARAMETER.OWNER4_S;
                    break;
                default:
                    // Reached only for values cast to OWNERS outside 0 to 4.
                    throw new Exception("illigal parameter CommandMeltafenMonGetOwner()");
            }

                
    
        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            // Parameter aufbereiten
            byte[] parameter   = new byte[4];
            // The parameter id goes into bytes 0 to 3, low byte first.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)parameter2read, parameter, 0);
          

            // Versenden
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
        }

 
        
 
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // Any error reply is claimed before the command and id checks, so it is not tied
                // to this request's parameter id.
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            return false;

            // Ist die ID gemeint ...
            uint expectedParamterId = (uint)parameter2read;
            // A reply for another parameter returns false and leaves the result and Owner
            // unchanged.
            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != expectedParamterId) return false;
      
            // Lese Owner Name.
            byte[] clippedOwnerName = new byte[OWNERTEXTLENGTH];
            // The count is the whole payload length capped at 16; for a 20-byte payload, bytes 4
            // to 19 are copied. Buffer bytes that are not copied stay zero.
            Array.Copy(parameter, 4, clippedOwnerName, 0, parameter.Length < OWNERTEXTLENGTH ? parameter.Length : OWNERTEXTLENGTH);
            owner = BeaconFont.Instance().ConvertByteArrayToString(clippedOwnerName);

            // Ergebnis := Erfolg
            commandResult = Result.Success;

            // Rückmeldung, dass Antwort gemeint.
            return true;



            
        }     


    }
}
