/*
 * Reads the device number as text. Send requests the DEVICE_NB parameter.
 * ReceiveMeltafenMonCommand checks the echoed id, then decodes ten ASCII bytes starting at offset
 * 4 and trims trailing NUL characters. DeviceNb is null until a matching reply has been taken.
 */
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;
using System;
using System.Text;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetDeviceNb : CommandMeltafenMon
    {
        private string deviceNb;
        public string DeviceNb
        {
            get
            {
                return deviceNb;
            }
        }

        public CommandMeltafenMonGetDeviceNb(uint macAdr) : base(macAdr)
        {

        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // The only payload is the parameter id, as four little-endian bytes.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DEVICE_NB, parameter, 0);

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

                    // A reply whose first four bytes, read little-endian, differ from this id is
                    // not taken.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.DEVICE_NB;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read data */
                    Encoding encoding = Encoding.ASCII;
                    // The text field is fixed at ten bytes after the 4-byte id, so the reply must
                    // hold at least 14 bytes.
                    deviceNb = encoding.GetString(parameter, 4, 10);
                    // Padding NULs at the end are removed; for example "AB12" followed by six zero
                    // bytes becomes "AB12".
                    deviceNb = deviceNb.TrimEnd('\0');

                    commandResult = Result.Success;
                    break;

                default:
                    // Commands other than TC_ERROR and TC_PARAMETER_READ are not this command's
                    // answer.
                    return false;
            }

            return true;
        }
    }
}
