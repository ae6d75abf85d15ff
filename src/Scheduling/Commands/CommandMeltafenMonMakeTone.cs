/*
 * Tells a MeltafenMon device to play a tone. The constructor sets the type, volume and repetition
 * count through the public properties. These stay writable until Send packs them into a 7-byte
 * TC_MAKE_TONE payload. The reply carries no data that is checked: a matching command code means
 * success.
 */
using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonMakeTone : CommandMeltafenMon
    {
        //*****************************
        // STRUKTUR
        // *****************************
        public enum ToneTypes : int
        {
            /// <summary>
            /// Each tone type is sent as its numeric value in a single byte.
            /// </summary>
            BTYPE_ACK = 0,
            BTYPE_ERROR = 1,
            BTYPE_VITAL_TEST_MOTION = 2,
            BTYPE_VITAL_TEST_LIFE = 3,
            BTYPE_STARTUP = 4,
            BTYPE_TEST = 5,
            BTYPE_TX_START_TONE_1 = 6,
            BTYPE_TX_START_TONE_2 = 7,
            BTYPE_TX_START_TONE_3 = 8,
            BTYPE_TX_START_TONE_4 = 9,
            BTYPE_RX_SYNTHETIC_NORM_BEEP = 10,
            BTYPE_RX_SYNTHETIC_FAST_BEEP = 11,
            BTYPE_RX_SYNTHETIC_TEST_BEEP = 12,
            BTYPE_RX_FOUND_FIRST_BEACON = 13,
            
            // ToneType ist zwischen 0 und 13
            BTYPE_NUMOF_TYPES = 14

        };

        public enum ToneVolumes : int
        {
            /// <summary>
            /// The volume is also sent as one byte; BVOL_ZERO is a valid level.
            /// </summary>
            BVOL_ZERO = 0,
            BVOL_1 = 1,
            BVOL_2 = 2,
            BVOL_3 = 3,
            BVOL_4 = 4,

            // ToneVolume ist zwischen 0 und 4 !!
            BVOL_NUMOF_VOLUMES = 5
        };




        /// <summary>
        /// The setters do no range checks, so a value outside the enums is sent as its cast byte.
        /// </summary>
        private ToneTypes toneType;
        public  ToneTypes ToneType
        {
            get { return toneType; }
            set { toneType = value; }
        }

        private ToneVolumes toneVolume;
        public  ToneVolumes ToneVolume
        {
            get { return toneVolume; }
            set { toneVolume = value; }
        }

        /// <summary>
        /// Sent unchanged as the last payload byte, so the count can range from 0 to 255.
        /// </summary>
        private byte numOfRepetion;
        public  byte NumOfRepetion
        {
            get { return numOfRepetion; }
            set { numOfRepetion= value; }
        }
         
 
        // Konstruktoren
        // -------------

        public CommandMeltafenMonMakeTone(uint macAdr,
                                     ToneTypes toneType,
                                     ToneVolumes toneVolume,
                                     byte numOfRepetione)
            : base(macAdr)
        {
            ToneType = toneType;
            ToneVolume = toneVolume;
            NumOfRepetion = numOfRepetione;   
        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            // Parameter aufbereiten
            byte[] parameter   = new byte[7];
            // Bytes 0 to 3 stay zero; the tone settings follow at offsets 4 to 6.
            parameter[0] = 0;
            parameter[1] = 0;
            parameter[2] = 0;
            parameter[3] = 0;
            // Example: BTYPE_STARTUP at BVOL_3 with 2 repetitions gives the payload 0, 0, 0, 0, 4,
            // 3, 2.
            parameter[4] = (byte)ToneType;
            parameter[5] = (byte)ToneVolume;
            parameter[6] = NumOfRepetion;

            // Versenden
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_MAKE_TONE, parameter);
            
        }

 
              
 
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                // An error reply is claimed by this command without further checks.
                commandResult = Result.ErrorResponse;
                return true;
            }

            
            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_MAKE_TONE)
            return false;

            

            // The reply payload is not inspected.
            commandResult = Result.Success;
            return true;
        }     


    }
}
