namespace TaldaLia.Scheduling.Commands
{
    using System;
    using Protocol;

    /// <summary>
    /// Command that uploads a data packet to the beacon.
    /// </summary>
    public class CommandUpgradeData : CommandUpgrade
    {
        #region Fields

        /// <summary>
        /// Echoed back in the UpgradeDataAck; only an ack with this same number completes the
        /// command.
        /// </summary>
        private byte sequence;
        private byte[] firmwareData;
        private int firmwareOffset;
        private int firmwareLength;

        #endregion

        #region Properties

        /// <summary>
        /// Get data packet's sequence number.
        /// </summary>
        public byte Sequence
        {
            get { return sequence; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        /// <param name="sequence">Packet sequence number.</param>
        /// <param name="firmwareData">Firmware hex data.</param>
        /// <param name="firmwareOffset">Offset in hex data to send from.</param>
        /// <param name="firmwareLength">Length of packet from hex data to send.</param>
        public CommandUpgradeData(uint macAddr, byte sequence, byte[] firmwareData, int firmwareOffset, int firmwareLength)
            : base(macAddr)
        {
            this.sequence = sequence;
            this.firmwareData = firmwareData;
            this.firmwareOffset = firmwareOffset;
            this.firmwareLength = firmwareLength;
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send LLC data with 'upgrade data' message and data.
        /// </summary>
        protected override Result Send()
        {
            // A packet is always 23 bytes: one sequence byte and a 22-byte payload. firmwareLength
            // must be at most 22, or the copy throws.
            var data = new byte[1 + 22];
            data[0] = sequence;
            // Zero the payload so a short final packet is padded with zeros, e.g. 10 firmware
            // bytes leave bytes 11 to 22 zero.
            Array.Clear(data, 1, 22);
            Array.Copy(firmwareData, this.firmwareOffset, data, 1, this.firmwareLength);
            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.UpgradeData, data, (byte)data.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            // An ack for a different sequence number returns false, so a late ack for an earlier
            // packet does not complete this one.
            if (messageType == LlcProtocol.LlcMessageTypes.UpgradeDataAck)
            {
                if (data[offset + 1] == sequence)
                {
                    commandResult = Result.Success;
                    return true;
                }
            }
            else if (messageType == LlcProtocol.LlcMessageTypes.UpgradeAbort)
            {
                commandResult = Result.ErrorAbort;
                return true;
            }

            return false;
        }

        #endregion
    }
}
