/*
 * Turns a device test mode on or off by writing parameter 544, and recognises the reply. Send
 * packs the id and the flag into a five-byte parameter-write payload. ReceiveMeltafenMonCommand
 * sets commandResult on an error reply, or on a parameter-write reply that echoes id 544.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetTestModeEnable : CommandMeltafenMon
    {
        /// <summary>
        /// The underlying values 0 and 1 are the bytes sent as the value.
        /// </summary>
        public enum EnableDisables
        {
            Disable = 0x00,
            Enable = 0x01
        }

        private EnableDisables testModeFlag;

        public CommandMeltafenMonSetTestModeEnable(uint macAdr, EnableDisables testModeFlag)
            : base(macAdr)
        {
            this.testModeFlag = testModeFlag;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconTestModeEnableId = 544;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 544 is 0x0220, so data[1] gets 0x02 and data[0] gets 0x20.
            data[1] = (byte)(beaconTestModeEnableId >> 8);
            data[0] = (byte)beaconTestModeEnableId;
            data[4] = (byte)testModeFlag;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; any other reply returns false and leaves
        /// it unchanged.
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
                // Only the two id bytes are compared against this id; the echoed flag is not
                // checked.
                Int32 beaconTestModeEnableId = 544;
                if (parameter[0] == (byte)beaconTestModeEnableId && parameter[1] == (byte)(beaconTestModeEnableId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
