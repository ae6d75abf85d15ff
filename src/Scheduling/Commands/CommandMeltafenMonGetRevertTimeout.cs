 
/*
 * Asks the device at the given MAC address for its revert time setting: Send posts a
 * TC_PARAMETER_READ whose only payload is parameter id 806 as four little-endian bytes, and
 * ReceiveMeltafenMonCommand accepts the matching reply, storing one byte as a RevertTimes value.
 */
using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetRevertTimeout : CommandMeltafenMon
    {
        /// <summary>
        /// Stays at the enum's zero value until a reply with the REVERT_TIMEOUT id is accepted.
        /// </summary>
        private BeaconConfig.RevertTimes revertTime;
        public  BeaconConfig.RevertTimes RevertTime
        {
            get { return revertTime; }
        }
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetRevertTimeout(uint macAdr)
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
            ByteArrayHelper.WriteUInt32LittleEndian(806, parameter, 0);
                
            // Parameter lesen
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
            
        }

 
              
 
        /// <summary>
        /// Returns true for any frame it consumes, error or success, and false for frames of
        /// another command or parameter.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            return false;

            // Parameter Id
            uint parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.REVERT_TIMEOUT;
            
            // For example, a payload beginning with the REVERT_TIMEOUT id and followed by the byte
            // 2 sets revertTime to the member with value 2.
            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId) return false;
            revertTime = (BeaconConfig.RevertTimes)parameter[4];
            commandResult = Result.Success;

            return true;
        }     


    }
}
