namespace TaldaLia.Scheduling.Commands
{
    using Protocol;

    /// <summary>
    /// Command that sends ping message to test if the beacon is available.
    /// </summary>
    public class CommandPing : Command
    {
        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        public CommandPing()
            : base(0xFFFFFFFF, Options.NoResponse)
        {
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send LLC data with "ping" message and no data.
        /// </summary>
        protected override Result Send()
        {
            // A ping carries no payload; the length passed is therefore zero.
            var data = new byte[0];
            return SendLlc(MacAddr, LlcProtocol.LlcMessageTypes.PingReq, data, (byte)data.Length);
        }

        /// <summary>
        /// Any non-zero ie byte counts as an error response.
        /// </summary>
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
