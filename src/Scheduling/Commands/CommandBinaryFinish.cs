/*
 * Ends a binary transfer over LLC by sending the stored crc16 value and mapping the
 * BinaryFinishedAck status byte to a Result. BinaryAbort gives ErrorAbort.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandBinaryFinish : CommandBinary
    {
        private UInt16 crc16;

        public CommandBinaryFinish(uint macAddr, UInt16 crc16)
            : base(macAddr)
        {
            this.crc16 = crc16;
        }

        protected override Result Send()
        {
            // 3-byte payload: a fixed leading byte, then the CRC big-endian, so 0x1234 is sent as
            // 0x12, 0x34.
            byte[] cmdData = new byte[1 + 2];

            cmdData[0] = 0x22;

            ByteArrayHelper.WriteUInt16BigEndian(crc16, cmdData, 1);

            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.BinaryFinished, cmdData, (byte)cmdData.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            // Any BinaryFinishedAck completes the command, whatever its status byte; the byte only
            // decides which result is reported.
            if (messageType == LlcProtocol.LlcMessageTypes.BinaryFinishedAck)
            {
                // offset of data[] is the low level PDU offset (start of MACPL)
                commandResult = CheckIeError(data[offset + 1]);
                return true;
            }
            else if (messageType == LlcProtocol.LlcMessageTypes.BinaryAbort)
            {
                commandResult = Result.ErrorAbort;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 0x00 maps to Success, 0x0E to ErrorCrc, and every other value to ErrorResponse.
        /// </summary>
        private Result CheckIeError(byte ieError)
        {
            switch (ieError)
            {
                case 0x00:
                    return Result.Success;
                case 0x0E:
                    return Result.ErrorCrc;
                default:
                    return Result.ErrorResponse;
            }
        }
    }
}
