using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to send MeltafenMon command 'Read Port Bits' to a beacon.
    /// </summary>
    public class CommandMeltafenMonReadPort : CommandMeltafenMon
    {
        #region private members

        //Bedienelemente
        private const uint IO_KEY_CENTER_MASK = 0x00000800;
        /// <summary>
        /// Button and switch bits are active low: a cleared bit means pressed or in position, which
        /// is why the getters below test for == 0.
        /// </summary>
        private const uint IO_KEY_UP_MASK = 0x00000400;
        private const uint IO_KEY_DOWN_MASK = 0x00000200;
        //Position des Schalters SEND auf 0
        private const uint IO_KEY_TX_MASK = 0x00000100;
        private const uint IO_HS_SENS_MASK = 0x00000008;
        //Position des Schalters REC auf 0
        private const uint IO_KEY_RX_MASK = 0x00000080;

        /// <summary>
        /// Holds bytes 4..7 of the reply, assembled little endian; it stays 0 until a
        /// TC_READ_PORT_BITS reply arrives.
        /// </summary>
        private int inputBits = 0;
        private byte ioPortBits = 0;

        #endregion

        #region public properties

        /// <summary>
        /// Input Bits of the beacon
        /// </summary>
        public int InputBits
        {
            get { return inputBits; }
        }

        /// <summary>
        /// Io Port bits of the beacon   
        /// </summary>
        public byte IoPortBits
        {
            get { return ioPortBits; }
        }

        /// <summary>
        /// true if the up button is pressed, otherwise false
        /// </summary>
        public bool ButtonUpPressed
        {
            // Before any reply inputBits is 0, so every button reads as pressed.
            get { return (inputBits & IO_KEY_UP_MASK) == 0; }
        }

        /// <summary>
        /// true if the down button is pressed, otherwise false
        /// </summary>
        public bool ButtonDownPressed
        {
            get { return (inputBits & IO_KEY_DOWN_MASK) == 0; }
        }

        /// <summary>
        /// true if the mark button is pressed, otherwise false
        /// </summary>
        public bool ButtonMarkPressed
        {
            get { return (inputBits & IO_KEY_CENTER_MASK) == 0; }
        }

        /// <summary>
        /// true if the switch is in send position, otherwise false
        /// </summary>
        public bool SwitchPositionSend
        {
            // Send needs the RX bit clear and the TX bit set; Search needs both set. Any other
            // combination makes both properties false.
            get { return (((inputBits & IO_KEY_RX_MASK) == 0) && ((inputBits & IO_KEY_TX_MASK) == IO_KEY_TX_MASK)); }
        }

        /// <summary>
        /// true if the switch is in search position, otherwise false
        /// </summary>
        public bool SwitchPositionSearch
        {
            get { return (((inputBits & IO_KEY_RX_MASK) == IO_KEY_RX_MASK) && ((inputBits & IO_KEY_TX_MASK) == IO_KEY_TX_MASK)); }
        }

        /// <summary>
        /// true if the plug of earphone/micro is plugged, otherwise false
        /// </summary>
        public bool EarphonePluged
        {
            // Tested against ioPortBits, not inputBits, so the mask applies to the single byte
            // taken from parameter[4].
            get { return (ioPortBits & IO_HS_SENS_MASK) == 0; }
        }

        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to read the port bits for MeltafenMon
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        public CommandMeltafenMonReadPort(UInt32 macAdr) :
            base(macAdr)
        {
        }
        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            // Only the last of the five parameter bytes is set; the first four stay zero from
            // array creation.
            parameter[4] = 2;
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_READ_PORT_BITS, parameter);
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
            // An error reply is claimed by this command and ends it with ErrorResponse, even
            // though it carries no port data.
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_PORT_BITS)
            {
                return false;
            }
            // The reply must hold at least 8 bytes; a shorter array throws
            // IndexOutOfRangeException here.
            ioPortBits = parameter[4];
            // Bytes are little endian: for example 4=0x80, 5=0x0B, 6=0, 7=0 gives 0x00000B80.
            // parameter[5] feeds the UP, DOWN, CENTER and TX masks.
            inputBits = (int)(parameter[4] | (parameter[5]<<8)
                                           | (parameter[6]<<16) | (parameter[7]<<24));
            commandResult = Result.Success;
            return true;
        }

        #endregion
    }
}
