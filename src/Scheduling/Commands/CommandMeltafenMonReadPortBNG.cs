/*
 * Reads the input port of the BH2 unit with TC_READ_PORT_BITS and turns the reply into button,
 * switch and earphone states. Send puts the value 2 in byte 4 of a five-byte payload. Bytes 4 to 7
 * of the matching reply are stored as the little-endian 32-bit InputBits, and byte 4 alone as
 * IoPortBits. The state properties only decode the last stored reply, so they are meaningful once
 * the command has completed with Success.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonReadPortBNG : CommandMeltafenMon
    {
        # region bit defines of the IO-Port on the BH2 (Bipolar)
        // first status regsister on Main
        private const UInt32 IO_KEY_CENTER_MASK = (1U << 11);   // 1 = uUSR_BTN_left_edge
        private const UInt32 IO_KEY_UP_MASK     = (1U << 10);   // 1 = uUSR_BTN_middle_edge
        private const UInt32 IO_KEY_DOWN_MASK   = (1U << 9);    // 1 = uUSR_BTN_right_edge
        private const UInt32 IO_KEY_TX_MASK     = (1U << 8);    // 1 = uSWITCH_RX_TX
        private const UInt32 IO_HS_SENS_MASK    = (1U << 3);    // 1 = ER (0:1 = off:on), active only if Earphone detected
        private const UInt32 IO_KEY_RX_MASK     = (1U << 7);    // 1 = uSWITCH_RX_TX
        #endregion bit defines of the IO-Port

        private Int32 inputBits;
        public Int32 InputBits
        {
            get { return this.inputBits; }
        }

        private byte ioPortBits;
        public byte IoPortBits
        {
            get { return this.ioPortBits; }
        }

        /// <summary>
        /// The inputs are active low: a button counts as pressed when its bit in InputBits is
        /// clear.
        /// </summary>
        public bool ButtonUpPressed
        {
            get { return (this.inputBits & IO_KEY_UP_MASK) == 0; }
        }
        public bool ButtonDownPressed
        {
            get { return (this.inputBits & IO_KEY_DOWN_MASK) == 0; }
        }
        public bool ButtonMarkPressed
        {
            get { return (this.inputBits & IO_KEY_CENTER_MASK) == 0; }
        }
        /// <summary>
        /// Bit 7 clear with bit 8 set means send, and both bits set means search. Any other
        /// combination makes both properties false.
        /// </summary>
        public bool SwitchPositionSend
        {
            get { return (((this.inputBits & IO_KEY_RX_MASK) == 0) && ((this.inputBits & IO_KEY_TX_MASK) != 0)); }
        }
        public bool SwitchPositionSearch
        {
            get { return (((this.inputBits & IO_KEY_RX_MASK) != 0) && ((this.inputBits & IO_KEY_TX_MASK) != 0)); }
        }
        public bool EarphonePluged
        {
            // Bit 3 is tested against ioPortBits, which is reply byte 4, the low byte
            // of inputBits.
            get { return ((this.ioPortBits & IO_HS_SENS_MASK) == 0); }
        }

        public CommandMeltafenMonReadPortBNG(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[5];

            parameter[4] = 2;

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_PORT_BITS, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_READ_PORT_BITS)
            {
                this.ioPortBits = parameter[4];
                // Example: the bytes 0x80, 0x0B, 0x00, 0x00 give 0x0B80, in which bits 7, 8, 9 and
                // 11 are set and bit 10 is clear. So ButtonUpPressed and SwitchPositionSearch are
                // true, while ButtonDownPressed and ButtonMarkPressed are false.
                this.inputBits = parameter[4] | (parameter[5] << 8) | (parameter[6] << 16) | (parameter[7] << 24); 

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
