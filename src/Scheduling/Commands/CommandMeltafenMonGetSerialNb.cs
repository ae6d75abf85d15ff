/*
 * Reads the serial number text of one device: Send sends a TC_PARAMETER_READ carrying parameter id
 * 1 as four little-endian bytes, and ReceiveMeltafenMonCommand takes the matching reply, decodes
 * ten bytes after the id as ASCII and strips trailing NUL padding.
 */
using System;
using System.Text;

using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetSerialNb : CommandMeltafenMon
    {
        /// <summary>
        /// Null until a matching reply is accepted.
        /// </summary>
        private string              serialNb;
        public  string              SerialNb
        {
            get { return serialNb; }
        }
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetSerialNb(uint macAdr)
            : base(macAdr)
        {
        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            // Parameter aufbereiten
            byte[] parameter = new byte[4];

            // Parameter-Id eintragen
            ByteArrayHelper.WriteUInt32LittleEndian(1, parameter, 0);
                
            // Parameter lesen
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
            
        }

 
              
 
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // An error frame ends the read with ErrorResponse and leaves serialNb untouched.
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            return false;

            uint parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.SERIAL_NB;
            
            // Answers for other parameter ids return false, leaving serialNb unchanged.
            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId) return false;
            
         
            // Lese Serien Nummer.
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;
            // Always decodes exactly ten bytes starting at offset 4; Encoding.ASCII turns bytes
            // above 0x7F into '?'.
            serialNb = ascii.GetString(parameter, 4, 10);
            // Only trailing NULs are removed, so "AB12" followed by six zero bytes yields "AB12",
            // while padding spaces or embedded NULs stay.
            serialNb = serialNb.TrimEnd('\0');
            
            

          


            // Ergebnis := Erfolg
            commandResult = Result.Success;

            // Rückmeldung, dass Antwort gemeint.
            return true;
        }     


    }
}
