/*
 * Opens a firmware upgrade by sending the start address to a beacon and, from a successful
 * acknowledgement, reading back its hardware and software versions. The constructor sets both
 * version fields to null, and they are filled only when the status byte is zero. Callers should
 * check for a Success result before reading BeaconHwVersion or BeaconSwVersion. If an upgrade
 * abort arrives instead, the command ends with ErrorAbort.
 */
namespace TaldaLia.Scheduling.Commands
{
    using Auxiliary;
    using Device;
    using Protocol;

    /// <summary>
    /// Command that check the start of the upgrade.
    /// </summary>
    public class CommandUpgradeStart : CommandUpgrade
    {
        #region Fields

        private uint startAddress;
        private BeaconHwVersion beaconHwVersion;
        private SwVersion beaconSwVersion;

        #endregion

        #region Properties

        /// <summary>
        /// Get start address that was used for upgrade.
        /// </summary>
        public uint StartAddress
        {
            get { return startAddress; }
        }

        /// <summary>
        /// Get beacon hardware version.
        /// </summary>
        public BeaconHwVersion BeaconHwVersion
        {
            get { return beaconHwVersion; }
        }

        /// <summary>
        /// Get beacon software version.
        /// </summary>
        public SwVersion BeaconSwVersion
        {
            get { return beaconSwVersion; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        /// <param name="startAddress">Start address.</param>
        public CommandUpgradeStart(uint macAddr, uint startAddress)
            : base(macAddr)
        {
            this.startAddress = startAddress;
            this.beaconSwVersion = null;
            this.beaconHwVersion = null;
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send LLC data with 'upgrade start' message and type.
        /// </summary>
        protected override Result Send()
        {
            // Byte 0 is fixed at 0x2C; the four zero bytes are placeholders that the next write
            // replaces with startAddress.
            var data = new byte[5]
                {
                    0x2C,    // tme
                    0,       // ie
                    0,
                    0,
                    0,
                };
            ByteArrayHelper.WriteUInt32BigEndian(startAddress, data, 1);
            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.UpgradeStart, data, (byte)data.Length);
        }

        public override bool ReceiveLlcPacket(uint macAddr, LlcProtocol.LlcMessageTypes messageType, byte[] data, byte offset, byte length)
        {
            if (messageType == LlcProtocol.LlcMessageTypes.UpgradeStartAck)
            {
                // The status byte is the one right after the first byte at offset; any nonzero
                // value leaves both versions null.
                var result = CheckIeError(data[offset + 1]);
                if (result == Result.Success)
                {
                    // The hardware version comes from the byte at offset + 7; offset + 6 is not
                    // read.
                    this.beaconHwVersion = new BeaconHwVersion(data[offset + 7]);
                    // Bytes offset + 2 to offset + 5 are ASCII digits; subtracting 48 ('0') gives
                    // their values, so '0','3','1','2' becomes 3 and 12 as the two SwVersion
                    // arguments.
                    this.beaconSwVersion = new SwVersion((data[offset + 2] - 48) * 10 + (data[offset + 3] - 48),
                        (data[offset + 4] - 48) * 10 + (data[offset + 5] - 48));
                }
                commandResult = result;
                return true;
            }
            else if (messageType == LlcProtocol.LlcMessageTypes.UpgradeAbort)
            {
                commandResult = Result.ErrorAbort;
                return true;
            }

            // Other message types are not this command's response.
            return false;
        }

        private Result CheckIeError(byte ieError)
        {
            if (ieError != 0)
            {
                return Result.ErrorResponse;
            }

            return Result.Success;
        }

        #endregion
    }
}
