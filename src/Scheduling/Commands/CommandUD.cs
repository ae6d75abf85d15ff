using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;
using TaldaLia.FTDI;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to send Fw Data to a beacon.
    /// Command has no response to wait for.
    /// </summary>
    public class CommandUD : CommandMeltafenMon
    {
        #region private members

        /// <summary>
        /// Layout of a boot data telegram: [length][command][data...][LRC]. The LRC follows the
        /// full data area, not the actual data length.
        /// </summary>
        private const byte LENGTH_POSITION = 0;
        private const byte LENGTH_SIZE = 1;
        private const byte COMMAND_POSITION = LENGTH_POSITION+LENGTH_SIZE;
        private const byte COMMAND_SIZE = 1;
        private const byte HEADER_SIZE = LENGTH_SIZE+COMMAND_SIZE;

        private const byte DATA_POSITION = HEADER_SIZE;
        private const byte DATA_SIZE = 20;              // TC_BOOT_DATA
        /// <summary>
        /// The wired path uses 58-byte blocks and the other path 20-byte blocks, so
        /// LRC_POSITION_TESTER is 60 and LRC_POSITION is 22.
        /// </summary>
        private const byte DATA_SIZE_TESTER = 58;       // TC_BOOT_DATA for TESTER 

        private const byte LRC_START = 0;
        private const byte LRC_POSITION = DATA_POSITION+DATA_SIZE;  // TC_BOOT_DATA
        private const byte LRC_POSITION_TESTER = DATA_POSITION+DATA_SIZE_TESTER;  // TC_BOOT_DATA for TESTER 
        private const byte LRC_SIZE = 1;

        byte[] firmwareData;

        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to send Fw Data to the target beacon
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="data">pointer to Firmware Data to be send</param>
        public CommandUD(UInt32 macAdr, byte[] data) :
            base(macAdr)
        {
            // The array reference is stored as is. It must fit the data area of the chosen path,
            // 58 or 20 bytes; a longer array makes CopyTo throw.
            firmwareData = data;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Function to send this command.
        /// Can be called by derived classes to send the command only.
        /// </summary>
        public void SendCommand()
        {
            Send();
        }

        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            Result result;

            //TL32 is connected via wire; not via the CC1101
            if (MacAddr == 0xAFAFAFAF)
            {
                FTDI.FtdiDriver handle = null;  // Handle is not used; Protocol class does not need it.
                byte[] data = new byte[DATA_SIZE_TESTER + HEADER_SIZE + LRC_SIZE];
                byte[] inner_data = new byte[DATA_SIZE_TESTER + HEADER_SIZE + LRC_SIZE + 1]; // +1 for HW command byte

                data[COMMAND_POSITION] = 218;

                byte parameter_length;
                if (firmwareData != null)
                {
                    // The length is stored as a byte, and the data area is never longer than 58
                    // bytes.
                    parameter_length = (byte) firmwareData.GetLength(0);
                    data[LENGTH_POSITION] = parameter_length;
                    firmwareData.CopyTo(data, DATA_POSITION);
                }
                else
                {
                    // With null data the telegram goes out with length 0 and all-zero data, and
                    // the LRC is computed over those zeros.
                    data[LENGTH_POSITION] = 0;
                }

                // Calculate LRC for the complete telegram
                // LENGTH+COMMAND+DATA is 60 bytes at maximum
                byte lrc = 0;
                // XOR over bytes 0..59, that is length, command and the whole data area including
                // the zero padding. For example, bytes 0x02, 0xDA, 0x11, 0x22 give 0xDA ^ 0x02 ^
                // 0x11 ^ 0x22 = 0xEB.
                for (int i = 0; i < ((byte) (LRC_POSITION_TESTER)); i++)
                {
                    lrc ^= data[i];
                }
                data[LRC_POSITION_TESTER] = lrc;

                inner_data[0] = 1;    // HW command
                // The telegram is shifted by one so that byte 0 of inner_data holds the HW
                // command; the array is 62 bytes long.
                data.CopyTo(inner_data, 1);

                // The return value only says whether the send succeeded; no reply is awaited on
                // this path.
                if (UsartProtocol.Instance().Send(ref handle, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_NBVMON, inner_data, 59, true)) // 59 == count of bytes that are to be send -1
                {
                    result = Result.Success;
                }
                else
                {
                    result = Result.ErrorClosed;
                }

                return result;
            }

            //MELTAFEN, TL30, WL32 etc. are connected via CC1101
            FTDI.FtdiDriver f2 = null;  // Handle is not used; Protocol class does not need it.
            byte[] data2 = new byte[DATA_SIZE + HEADER_SIZE + LRC_SIZE];
            byte[] inner_data2 = new byte[DATA_SIZE + HEADER_SIZE + LRC_SIZE + 1]; // +1 for HW command byte

            data2[COMMAND_POSITION] = 218;

            byte parameter_length2;
            if (firmwareData != null)
            {
                parameter_length2 = (byte)firmwareData.GetLength(0);
                data2[LENGTH_POSITION] = parameter_length2;
                firmwareData.CopyTo(data2, DATA_POSITION);
            }
            else
            {
                data2[LENGTH_POSITION] = 0;
            }

            // Calculate LRC for the complete telegram
            // LENGTH+COMMAND+DATA is 22 bytes at maximum
            byte lrc2 = 0;
            // XOR over the 22 bytes before the LRC, again covering the whole zero-padded data
            // area.
            for (int i = 0; i < ((byte)(LRC_POSITION)); i++)
            {
                lrc2 ^= data2[i];
            }
            data2[LRC_POSITION] = lrc2;

            inner_data2[0] = 1;                 // NBVMON protocol 1; HW command is USART_TX_NO_ANSWER
            data2.CopyTo(inner_data2, 1);

            // This path passes data2 (23 bytes) with a count of 22 and false, whereas the wired
            // path passes inner_data with its leading byte.
            if (UsartProtocol.Instance().Send(ref f2, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_NBVMON, data2, 22, false)) // 22 == count of bytes that are to be send -1
            {
                result = Result.Success;
            }
            else
            {
                result = Result.ErrorClosed;
            }

            return result;

        }

        /// <summary>
        /// Receives a Meltafen command
        /// In order to receive a command an instance of this class has to be created.
        /// </summary>
        /// <param name="meltafenMonCommand">MeltafenMon command</param>
        /// <param name="parameter">Received data bytes</param>
        /// <param name="parameterLength">length of the parameter</param>
        /// <returns>true, if the response is relevant for this command</returns>
        public override bool ReceiveMeltafenMonCommand(NBVMON_COMMAND meltafenMonCommand, Byte[] parameter, Byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_BOOT_DATA)
            {
                return false;
            }

            // Any TC_BOOT_DATA reply is accepted, without checking its contents.
            commandResult = Result.Success;
            return true;
        }
        #endregion
    }
}
