namespace TaldaLia.Scheduling.Commands
{
    using Protocol;

    /// <summary>
    /// Command that sends a 'abort upgrade' to the beacon.
    /// </summary>
    public class CommandUpgradeAbort : CommandUpgrade
    {
        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        public CommandUpgradeAbort(uint macAddr)
            : base(macAddr, Options.NoResponse)
        {
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send LLC data with 'upgrade abort' message and type.
        /// </summary>
        protected override Result Send()
        {
            // Two bytes, a tme value of 1 and an ie value of 0x0F; NoResponse means the abort is
            // not acknowledged.
            var data = new byte[2]
                {
                    1,    // tme
                    0x0F,    // ie
                };
            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.UpgradeAbort, data, (byte)data.Length);
        }

        #endregion
    }
}
