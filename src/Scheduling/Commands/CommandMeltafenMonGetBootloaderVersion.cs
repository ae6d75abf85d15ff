namespace TaldaLia.Scheduling.Commands
{
    using Device;
    using Protocol;

    /// <summary>
    /// Read bootloader version from beacon.
    /// </summary>
    public class CommandMeltafenMonGetBootloaderVersion : CommandMeltafenMon
    {
        /// <summary>
        /// Stays null until a successful reply has been received.
        /// </summary>
        public BootloaderVersion BootloaderVersion { get; private set; }

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        public CommandMeltafenMonGetBootloaderVersion(uint macAdr)
            : base(macAdr)
        {
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send a 'get bootloader version' command.
        /// </summary>
        protected override Result Send()
        {
            // The request has no parameters.
            var data = new byte[0];
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_BOOTLOADER_VERSION, data);
        }

        /// <summary>
        /// Receive the response from the beacon for the command.
        /// </summary>
        /// <param name="meltafenMonCommand">Received command.</param>
        /// <param name="parameter">Command parameters.</param>
        /// <param name="parameterLength">Length of parameters.</param>
        /// <returns>True: Command response has been received.</returns>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_GET_BOOTLOADER_VERSION)
            {
                // Major and minor are the bytes at offsets 4 and 5; the reply length is not
                // checked, so a reply shorter than 6 bytes throws.
                byte major = parameter[4];
                byte minor = parameter[5];
                BootloaderVersion = new BootloaderVersion(major, minor);
                commandResult = Result.Success;
                return true;
            }

            return false;
        }

        #endregion

    }
}
