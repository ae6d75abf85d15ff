namespace TaldaLia.Scheduling.Commands
{
    using System.Linq;
    using Auxiliary;
    using Device;
    using Protocol;

    /// <summary>
    /// Read monitor protocol property 'direction tone' from beacon.
    /// </summary>
    public class CommandMeltafenMonGetDirectionTone : CommandMeltafenMon
    {
        public BeaconConfig.Tones Tone { get; private set; }

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        public CommandMeltafenMonGetDirectionTone(uint macAdr)
            : base(macAdr)
        {
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send a 'read property' command.
        /// </summary>
        protected override Result Send()
        {
            // The read request carries only the 4-byte little-endian parameter address 831.
            var data = new byte[4];

            ByteArrayHelper.WriteUInt32LittleEndian(831u, data, 0);
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, data);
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
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
            {
                uint address = 831u;
                // A reply for another address returns false rather than failing, since it may
                // answer another pending read.
                if (parameter.Length < 4 || ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != address)
                {
                    return false;
                }
                // Byte 4 holds the tone; a reply with the address but no value is ignored.
                if (parameter.Length < 5)
                {
                    return false;
                }

                // The byte is cast directly, so a value with no matching Tones member is kept as
                // an undefined enum value.
                Tone = (BeaconConfig.Tones)parameter[4];
                
                commandResult = Result.Success;
                return true;

            }

            return false;
        }

        #endregion
    }
}
