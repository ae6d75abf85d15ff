namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command interface for upgrades.
    /// </summary>
    public abstract class CommandUpgrade : Command
    {
        #region Constructor

        /// <summary>
        /// Create with default options.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        protected CommandUpgrade(uint macAddr)
            : this(macAddr, Options.None)
        {
        }

        /// <summary>
        /// Create with custom options.
        /// </summary>
        /// <param name="macAddr">Mac address.</param>
        /// <param name="option">Option.</param>
        protected CommandUpgrade(uint macAddr, Options option)
            : base(macAddr, option)
        {
        }

        #endregion
    }
}
