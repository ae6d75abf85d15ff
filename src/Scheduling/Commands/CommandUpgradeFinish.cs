/*
 * Ends a firmware upgrade by sending the CRC and size of the uploaded code and turning the
 * beacon's answer into a result. Send packs both values into a fixed 8-byte frame.
 * ReceiveLlcPacket accepts either the finish acknowledgement, whose status byte CheckIeError maps
 * to Success, ErrorCrc or ErrorResponse, or an upgrade abort.
 */
namespace TaldaLia.Scheduling.Commands
{
    using Auxiliary;
    using Protocol;

    /// <summary>
    /// Command that checks for a successful upgrade on the beacon.
    /// </summary>
    public class CommandUpgradeFinish : CommandUpgrade
    {
        #region Fields

        private ushort codeCRC16;
        private uint codeSize;

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        /// <param name="codeCRC16">CRC of uploaded code.</param>
        /// <param name="codeSize">Length of uploaded code.</param>
        public CommandUpgradeFinish(uint macAddr, ushort codeCRC16, uint codeSize)
            : base(macAddr)
        {
            this.codeCRC16 = codeCRC16;
            this.codeSize = codeSize;
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send LLC data with 'upgrade finish' message.
        /// </summary>
        protected override Result Send()
        {
            // Template frame where byte 0 is 0x22 and byte 3 is 0x34; bytes 1 to 2 and 4 to 7 are
            // placeholders that the two writes below overwrite.
            var data = new byte[8]
                {
                    0x22,    // tme
                    0,       // ie
                    0,
                    0x34,    // tme
                    0,       // ie
                    0,
                    0,
                    0,
                };
            ByteArrayHelper.WriteUInt16BigEndian(codeCRC16, data, 1);
            ByteArrayHelper.WriteUInt32BigEndian(codeSize, data, 4);
            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.UpgradeFinished, data, (byte)data.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            if (messageType == LlcProtocol.LlcMessageTypes.UpgradeFinishedAck)
            {
                // The status byte is the one right after the first byte at offset; for example,
                // 0x0E there yields ErrorCrc.
                commandResult = CheckIeError(data[offset + 1]);
                return true;
            }
            // An abort from the beacon ends the command with ErrorAbort instead of an
            // acknowledgement.
            if (messageType == LlcProtocol.LlcMessageTypes.UpgradeAbort)
            {
                commandResult = Result.ErrorAbort;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the check in CommandUpgradeStart, this one gives status 0x0E its own ErrorCrc
        /// result; every other nonzero status becomes ErrorResponse.
        /// </summary>
        private Result CheckIeError(byte ieError)
        {
            Result result;
            switch (ieError)
            {
                case 0x00:
                    result = Result.Success;
                    break;
                case 0x0E:
                    result = Result.ErrorCrc;
                    break;
                default:
                    result = Result.ErrorResponse;
                    break;
            }
            return result;
        }

        #endregion
    }
}
