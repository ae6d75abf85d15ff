/*
 * Sends one chunk of a binary transfer over LLC. It completes when a BinaryDataAck carries the
 * same sequence byte, or on BinaryAbort.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandBinaryData : CommandBinary
    {
        private byte sequence;
        public byte Sequence { get { return sequence; } }

        private byte[] binaryData;
        private int binaryOffset;
        private int binaryLength;

        public CommandBinaryData(uint macAddr, byte sequence, byte[] binaryData, int binaryOffset, int binaryLength)
            : base(macAddr)
        {
            this.sequence = sequence;
            this.binaryData = binaryData;
            this.binaryOffset = binaryOffset;
            this.binaryLength = binaryLength;
        }

        protected override Result Send()
        {
            // Fixed 23-byte payload: the sequence byte, then a 22-byte chunk. binaryLength must be
            // at most 22 or Array.Copy throws, and a shorter chunk of 10 bytes leaves bytes 11 to
            // 22 zero.
            byte[] cmdData = new byte[1 + 22];

            cmdData[0] = sequence;

            Array.Clear(cmdData, 1, 22);

            Array.Copy(binaryData, binaryOffset, cmdData, 1, binaryLength);

            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.BinaryData, cmdData, (byte)cmdData.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            if (messageType == LlcProtocol.LlcMessageTypes.BinaryDataAck)
            {
                // The byte at offset+1 is compared with the sequence. An ack carrying another
                // sequence is ignored, so the command keeps waiting.
                if (data[offset + 1] == sequence)
                {
                    commandResult = Result.Success;
                    return true;
                }
            }
            else if (messageType == LlcProtocol.LlcMessageTypes.BinaryAbort)
            {
                commandResult = Result.ErrorAbort;
                return true;
            }

            return false;
        }
    }
}
