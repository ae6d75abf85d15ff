/*
 * Sends a TC_NORMAL_OPERATION command to a MeltafenMon device and reports whether it answered.
 * Send posts four zero bytes as the payload. The reply handler looks only at the command code:
 * TC_ERROR yields ErrorResponse, a TC_NORMAL_OPERATION reply yields Success, and anything else is
 * declined with false.
 */
using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonNormalOperation : CommandMeltafenMon
    {
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonNormalOperation(uint macAdr) 
            : base(macAdr)
        {
            
            
        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            // Parameter aufbereiten
            byte[] parameter   = new byte[4];
            
            // Versenden
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_NORMAL_OPERATION, parameter);
            
        }

 
        
 
        /// <summary>
        /// The reply payload and its length are ignored; only the command code decides the result.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // Checked first, so an error reply counts as the answer to this command.
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_NORMAL_OPERATION)
            return false;

           
           
            
            // Ergebnis := Erfolg
            commandResult = Result.Success;

            // Rückmeldung, dass Antwort gemeint.
            return true;
        }     


    }
}
