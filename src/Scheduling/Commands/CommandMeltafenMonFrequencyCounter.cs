/*
 * Requests a frequency count with TC_GET_FREQUENCY and keeps the counted value from the reply for
 * FreqCounted. The value stays 0 until a matching reply arrives, and a TC_ERROR reply leaves it
 * unchanged.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to send to BNG
    /// </summary>
    public class CommandMeltafenMonFrequencyCounter : CommandMeltafenMon
    {
        //result
        private UInt32 freqCounted;

        public UInt32 FreqCounted
        {
            get { return freqCounted; }
        }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonFrequencyCounter(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            // A new array is zero-filled, so the request body is four zero bytes.
            byte[] parameter = new byte[4];

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_FREQUENCY, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_FREQUENCY)
            {
                // The count is a little-endian UInt32 starting at offset 4, so the reply needs at
                // least eight bytes. For example, bytes 0x40, 0x42, 0x0F, 0x00 there give
                // 1,000,000.
                freqCounted = ByteArrayHelper.ReadUInt32LittleEndian(parameter, 4);
                commandResult = Result.Success;
                return true;
            }

            else return false;

        }
    }
}
