/*
 * Reads the group test mode of one device. Send asks for the GROUP_TEST_MODE parameter with
 * TC_PARAMETER_READ. ReceiveMeltafenMonCommand takes only a reply that names the same id in its
 * first four little-endian bytes, and casts the byte at offset 4 to GroupTestModes. An error reply
 * records ErrorResponse without changing the stored mode.
 */
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetGroupTestMode : CommandMeltafenMon
    {
        /// <summary>
        /// Holds the enum's default until a matching reply has been taken.
        /// </summary>
        private GroupTestModes groupTestMode;
        public GroupTestModes GroupTestMode
        {
            get
            {
                return groupTestMode;
            }
        }

        public CommandMeltafenMonGetGroupTestMode(uint macAdr) : base(macAdr)
        {

        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // Four little-endian bytes of the id form the request.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.GROUP_TEST_MODE, parameter, 0);

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            switch (meltafenMonCommand)
            {
                case MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR:

                    commandResult = Result.ErrorResponse;
                    break;

                case MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ:

                    // Compared with the id at offset 0 of the reply.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.GROUP_TEST_MODE;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read data */
                    groupTestMode = (GroupTestModes)parameter[4];

                    commandResult = Result.Success;
                    break;

                default:
                    // False leaves commandResult unchanged for replies that are not handled here.
                    return false;
            }

            return true;
        }
    }
}
