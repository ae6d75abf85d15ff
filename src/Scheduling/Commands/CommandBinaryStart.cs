/*
 * Announces a binary transfer over LLC with the image type and total length. It completes on
 * BinaryStartAck, which is mapped through CheckIeError, or on BinaryAbort.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandBinaryStart : CommandBinary
    {
        /// <summary>
        /// Only StartupImage (0) is defined; its value is written as byte 1 of the payload.
        /// </summary>
        public enum ImageTypes
        {
            StartupImage = 0
        }

        private ImageTypes binaryDataType;
        public ImageTypes BinaryDataType
        {
            get { return binaryDataType; }
        }

        private uint length;
        public uint Length
        {
            get { return length; }
        }

        public CommandBinaryStart(uint macAddr, ImageTypes pictureType, uint length)
            : base(macAddr)
        {
            this.length = length;
            this.binaryDataType = pictureType;
        }

        protected override Result Send()
        {
            // 7-byte payload: fixed byte, image type, fixed byte, then the length big-endian in
            // bytes 3 to 6. A length of 70000 (0x00011170) goes out as 00 01 11 70.
            byte[] cmdData = new byte[1 + 2 + 4];

            cmdData[0] = 0x39;
            cmdData[1] = (byte)binaryDataType;
            cmdData[2] = 0x34;
            ByteArrayHelper.WriteUInt32BigEndian(length, cmdData, 3);

            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.BinaryStart, cmdData, (byte)cmdData.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            if (messageType == LlcProtocol.LlcMessageTypes.BinaryStartAck)
            {
                Result result = CheckIeError(data[offset + 1]);
                commandResult = result;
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
        /// Unlike the finish command there is no CRC case: zero is Success and any non-zero status
        /// is ErrorResponse.
        /// </summary>
        private Result CheckIeError(byte ieError)
        {
            if (ieError == 0)
            {
                return Result.Success;
            }
            else
            {
                return Result.ErrorResponse;
            }
        }
    }
}
