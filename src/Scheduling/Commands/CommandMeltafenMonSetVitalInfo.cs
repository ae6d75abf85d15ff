/*
 * Writes the vital-info setting to a device as parameter 804 and recognises the reply. Send packs
 * the id and the enum value into a five-byte parameter-write payload. ReceiveMeltafenMonCommand
 * sets commandResult on an error reply, or on a parameter-write reply echoing the same id.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetVitalInfo : CommandMeltafenMon
    {
        private Device.BeaconConfig.VitalInfos vitalInfo;
        public CommandMeltafenMonSetVitalInfo(uint macAdr, Device.BeaconConfig.VitalInfos vitalInfo)
            : base(macAdr)
        {
            this.vitalInfo = vitalInfo;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconVitalInfoId = 804;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 804 is 0x0324, so data[1] gets 0x03 and data[0] gets 0x24.
            data[1] = (byte)(beaconVitalInfoId >> 8);
            data[0] = (byte)beaconVitalInfoId;
            // The VitalInfos value is sent as its underlying number, cast to one byte.
            data[4] = (byte)vitalInfo;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; other replies return false and leave it
        /// unchanged.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                Int32 beaconVitalInfoId = 804;
                if (parameter[0] == (byte)beaconVitalInfoId && parameter[1] == (byte)(beaconVitalInfoId >> 8))
                {
                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
