namespace TaldaLia.Scheduling.Commands
{
    using Auxiliary;
    using Device;
    using Protocol;

    /// <summary>
    /// Read monitor protocol property 'controller chip version' from beacon.
    /// </summary>
    public class CommandMeltafenMonGetControllerChip : CommandMeltafenMon
    {
        #region Properties

        /// <summary>
        /// Get the BLE controller chip read from the beacon.
        /// </summary>
        public ControllerChip ControllerChip { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Create command with needed parameters.
        /// </summary>
        /// <param name="macAdr">Mac address of beacon to connect.</param>
        public CommandMeltafenMonGetControllerChip(uint macAdr)
            : base(macAdr)
        {
            // Starts as Unkown so a failed or unanswered read never leaves a stale chip value.
            ControllerChip = ControllerChip.Unkown;
        }

        #endregion

        #region Protected/Overriden methods

        /// <summary>
        /// Send a 'read memory' command.
        /// </summary>
        protected override Result Send()
        {
            var data = new byte[5];
            // Reads 1 byte (data[4]) of memory at 0xFFFFF240, which the reply must echo as 40 F2
            // FF FF.
            ByteArrayHelper.WriteUInt32LittleEndian(0xFFFFF240, data, 0);
            data[4] = 1;
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_MEMORY_READ, data);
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
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_MEMORY_READ)
            {
                // Unlike the parameter reads, a wrong echoed address or a too-short reply is
                // treated as this command's error, not as someone else's reply.
                if (parameterLength < 5 || parameter[0] != 0x40 || parameter[1] != 0xf2 || parameter[2] != 0xff || parameter[3] != 0xff)
                {
                    // Invalid start address
                    commandResult = Result.ErrorResponse;
                    return true;
                }
                // Only the four values 0x40 to 0x43 are known; any other byte still succeeds but
                // reports Unkown.
                switch (parameter[4])
                {
                    case 0x40:
                        ControllerChip = ControllerChip.ARM_A;
                        break;
                    case 0x41:
                        ControllerChip = ControllerChip.ARM_B;
                        break;
                    case 0x42:
                        ControllerChip = ControllerChip.ARM_C;
                        break;
                    case 0x43:
                        ControllerChip = ControllerChip.ARM_D;
                        break;
                    default:
                        ControllerChip = ControllerChip.Unkown;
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
