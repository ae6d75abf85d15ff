/*
 * Reads the BV2 unit's port byte with TC_READ_PORT_BITS and a four-byte all-zero payload, keeping
 * only reply byte 4 as IoPortBits. The properties decode bits 0 to 4 of that byte. The buttons and
 * the earphone sense are active low, and the switch position is read from the RX and TX bits
 * together. The decoded states reflect only the last successful reply.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonReadPortMELTAFEN : CommandMeltafenMon
    {
        # region bit defines of the IO-Port on the BV2 (Wobble)
        // first status regsister on Main
        private const UInt32 IO_KEY_LEFT_MASK = (1U << 0);   // 1 = uUSR_BTN_left_edge
        private const UInt32 IO_KEY_RIGHT_MASK = (1U << 1);   // 1 = uUSR_BTN_middle_edge
        private const UInt32 IO_KEY_TX_MASK = (1U << 2);   // 1 = uSWITCH_RX_TX
        private const UInt32 IO_HS_SENS_MASK = (1U << 3);   // 1 = ER (0:1 = off:on), active only if Earphone detected
        private const UInt32 IO_KEY_RX_MASK = (1U << 4);   // 1 = uSWITCH_RX_TX
        #endregion bit defines of the IO-Port

        private byte ioPortBits;
        public byte IoPortBits
        {
            get { return this.ioPortBits; }
        }

        /// <summary>
        /// A clear bit means pressed: 0xFE gives ButtonLeftPressed true and ButtonRightPressed
        /// false.
        /// </summary>
        public bool ButtonLeftPressed
        {
            get { return (this.ioPortBits & IO_KEY_LEFT_MASK) == 0; }
        }
        public bool ButtonRightPressed
        {
            get { return (this.ioPortBits & IO_KEY_RIGHT_MASK) == 0; }
        }
        /// <summary>
        /// Here both bits set means send, and RX set with TX clear means search. So 0x1F decodes as
        /// send and 0x1B as search, while RX clear yields neither.
        /// </summary>
        public bool SwitchPositionSend
        {
            get { return (((this.ioPortBits & IO_KEY_RX_MASK) != 0) && ((this.ioPortBits & IO_KEY_TX_MASK) != 0)); }
        }
        public bool SwitchPositionSearch
        {
            get { return (((this.ioPortBits & IO_KEY_RX_MASK) != 0) && ((this.ioPortBits & IO_KEY_TX_MASK) == 0)); }
        }
        public bool EarphonePluged
        {
            get { return ((this.ioPortBits & IO_HS_SENS_MASK) == 0); }
        }


        public CommandMeltafenMonReadPortMELTAFEN(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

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
                // Only byte 4 is read; anything after it in the reply is ignored.
                this.ioPortBits = parameter[4];

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
