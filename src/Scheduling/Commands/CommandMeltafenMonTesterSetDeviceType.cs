/*
 * Sends a device type to a device with the set-device-type command, as a raw byte after four zero
 * bytes. A reply with the same code is success, and an error reply is failure.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonTesterSetDeviceType : CommandMeltafenMon
    {
        private DevType deviceType;

        public CommandMeltafenMonTesterSetDeviceType(uint macAdr, DevType deviceType) : base(macAdr)
        {
            this.deviceType = deviceType;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            data[0] = 0x00;
            data[1] = 0x00;
            data[2] = 0x00;
            data[3] = 0x00;
            // The device type goes out as its raw underlying value, with no 0x30 offset.
            data[4] = (byte)deviceType;

            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_SET_DEVICE_TYPE, data);
        }

        /// <summary>
        /// Any TC_SET_DEVICE_TYPE reply counts as success, without checking its payload.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_SET_DEVICE_TYPE)
            {
                commandResult = Result.Success;
                return true;
            }
            return false;
        }
    }
}
