namespace TaldaLia.Scheduling.Commands
{
    using System.Linq;
    using Auxiliary;
    using Device;
    using Protocol;

    /// <summary>
    /// Write monitor protocol property 'direction tone' to beacon.
    /// </summary>
    public class CommandMeltafenMonSetDirectionTone : CommandMeltafenMon
    {
        #region Fields

        private BeaconConfig.Tones tone;

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        /// <param name="tone">Set direction to this tone</param>
        public CommandMeltafenMonSetDirectionTone(uint macAdr, BeaconConfig.Tones tone)
            : base(macAdr)
        {
            this.tone = tone;
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send the command with the configured parameters.
        /// </summary>
        protected override Result Send()
        {
            var data = new byte[5];
            // Parameter address 831 (0x033F) is written little-endian into bytes 0 to 3; the reply
            // must echo it, see the check below.
            int address = 831;
            data[3] =0;
            data[2] = 0;
            data[1] = (byte)(address >> 8);
            data[0] = (byte)(address);

            // The fifth byte carries the tone as its raw enum value.
            data[4] = (byte)tone;
            
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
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
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                int address = 831;
                // Only the two low address bytes are compared; a write reply for another parameter
                // returns false and is left for another command.
                if (parameter[0] != (byte)address || parameter[1] != (byte)(address >> 8))
                {
                    return false;
                }
                commandResult = Result.Success;
                return true;
            }

            return false;
        }

        #endregion
    }
}
