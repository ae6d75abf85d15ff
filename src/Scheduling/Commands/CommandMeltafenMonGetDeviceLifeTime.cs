/*
 * Reads the device life time counter as one unsigned 32-bit value. Send asks for
 * CTLTOP_PARAMETERS_DEVICE_LIFE_TIME with TC_PARAMETER_READ. The reply's id is checked
 * little-endian, while the value after it is read big-endian. DeviceLifeTime stays 0 until a
 * matching reply has been taken.
 */
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetDeviceLifeTime : CommandMeltafenMon
    {
        private uint deviceLifeTime;
        public uint DeviceLifeTime
        {
            get
            {
                return deviceLifeTime;
            }
        }

        public CommandMeltafenMonGetDeviceLifeTime(uint macAdr) : base(macAdr)
        {
            // Gives the value a defined 0 before any reply arrives.
            deviceLifeTime = 0;
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // The request id goes out little-endian in the first four bytes.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.CTLTOP_PARAMETERS_DEVICE_LIFE_TIME, parameter, 0);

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

                    // The reply has to name the same parameter id again at offset 0.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.CTLTOP_PARAMETERS_DEVICE_LIFE_TIME;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read data */
                    deviceLifeTime = ByteArrayHelper.ReadUInt32BigEndian(parameter, 4);

                    commandResult = Result.Success;
                    break;

                default:
                    // Replies of any other command are refused with false.
                    return false;
            }

            return true;
        }
    }
}
