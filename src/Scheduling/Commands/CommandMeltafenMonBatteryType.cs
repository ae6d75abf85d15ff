namespace TaldaLia.Scheduling.Commands
{
    using System.Linq;
    using Auxiliary;
    using Device;
    using Protocol;

    /// <summary>
    /// Read monitor protocol property 'battery type' from beacon.
    /// </summary>
    public class CommandMeltafenMonBatteryType : CommandMeltafenMon
    {
        #region Properties

        public TaldaLia.Device.BatteryType BatteryType { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        public CommandMeltafenMonBatteryType(uint macAdr)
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
            // The request is the parameter address 256 as 4 little-endian bytes: 00 01 00 00.
            var data = new byte[4];

            ByteArrayHelper.WriteUInt32LittleEndian(256u, data, 0);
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
                uint address = 256u;
                // A reply for another address returns false so it can match a different pending
                // read.
                if (parameter.Length < 4 || ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != address)
                {
                    return false;
                }
                // Check for valid parameter length: address and battery type
                if (parameter.Length < 6)
                {
                    return false;
                }

                // Unlike the address, the type value is read big-endian, e.g. bytes 00 01 give
                // Lithium.
                ushort paraBatteryType = ByteArrayHelper.ReadUInt16BigEndian(parameter, 4);

                switch (paraBatteryType)
                {
                    case 0:
                        BatteryType = TaldaLia.Device.BatteryType.Alkaline;
                        break;
                    case 1:
                        BatteryType = TaldaLia.Device.BatteryType.Lithium;
                        break;
                    // Unknown values still count as Success, so callers must check for Unknown
                    // themselves.
                    default:
                        BatteryType = TaldaLia.Device.BatteryType.Unknown;
                        break;

                }
                commandResult = Result.Success;
                return true;

            }

            return false;
        }

        #endregion
    }
}
