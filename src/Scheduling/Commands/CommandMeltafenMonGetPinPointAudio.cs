/*
 * Queries a single switch value from the device with the given MAC address: Send sends a
 * TC_PARAMETER_READ whose four-byte payload is parameter id 814 in little-endian order, and
 * ReceiveMeltafenMonCommand accepts the matching answer, keeping its fifth byte in pinPointAudio.
 */
using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetPinPointAudio : CommandMeltafenMon
    {
        /// <summary>
        /// Holds the byte at offset 4 of the accepted reply, cast straight to the enum, so
        /// undefined values stay as raw numbers.
        /// </summary>
        private BeaconConfig.Switchs pinPointAudio;
        public  BeaconConfig.Switchs PinPointAudio
        {
            get { return pinPointAudio; }
        }
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetPinPointAudio(uint macAdr)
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
            ByteArrayHelper.WriteUInt32LittleEndian(814, parameter, 0);
                
            // Parameter lesen
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
            
        }

 
              
 
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // Error frames end the command with ErrorResponse whatever parameter they refer
                // to.
                commandResult = Result.ErrorResponse;
                return true;
            }
            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            return false;

            // Parameter
            uint parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.PINPOINT_AUDIO_B;
            
            
            // Replies for any parameter id other than PINPOINT_AUDIO_B are rejected with false and
            // change nothing.
            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId) return false;
            pinPointAudio = (BeaconConfig.Switchs)parameter[4];
            commandResult = Result.Success;

            return true;
        }     


    }
}
