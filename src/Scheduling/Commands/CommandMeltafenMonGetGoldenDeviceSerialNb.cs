/*
 * Reads the golden device serial number from the dongle settings. Send requests
 * DONGLE_SETTINGS_GOLDEN_DEVICE. ReceiveMeltafenMonCommand checks the id at offset 0, then decodes
 * ten ASCII bytes from offset 4 into GoldenDeviceSerialNb. The property starts as an empty string,
 * so it is never null before a reply arrives.
 */
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;
using System.Text;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetGoldenDeviceSerialNb : CommandMeltafenMon
    {
        /// <summary>
        /// The empty string is kept when the read fails or an error reply comes back.
        /// </summary>
        private string goldenDeviceSerialNb = "";
        public string GoldenDeviceSerialNb
        {
            get
            {
                return goldenDeviceSerialNb;
            }
        }

        public CommandMeltafenMonGetGoldenDeviceSerialNb(uint macAdr) : base(macAdr)
        {

        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // The parameter id is the whole payload, written little-endian.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DONGLE_SETTINGS_GOLDEN_DEVICE, parameter, 0);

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

                    // The reply must repeat this id.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DONGLE_SETTINGS_GOLDEN_DEVICE;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read data */
                    Encoding encoding = Encoding.ASCII;
                    // Exactly ten bytes are decoded and trailing NULs are not trimmed, so a
                    // shorter serial keeps its '\0' padding in the string, unlike the device and
                    // inventory number reads.
                    goldenDeviceSerialNb = encoding.GetString(parameter, 4, 10);

                    commandResult = Result.Success;

                    break;

                default:
                    // Replies of other commands are not this command's answer.
                    return false;
            }

            return true;
        }
    }
}
