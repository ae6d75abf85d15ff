namespace TaldaLia.Scheduling.Commands
{
    using System;
    using Device;
    using Protocol;

    /// <summary>
    /// Arguments for the command started events.
    /// </summary>
    public class CommandStartedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Create new object.
        /// </summary>
        public CommandStartedEventArgs()
        {
        }

        #endregion
    }
}
