/*
 * Fetches the stored self-test result with TC_CONTROL_COMMAND and a four-byte sub-command payload,
 * and decodes the matching reply into BeaconSelfTestResult. The result word starts at offset 0 of
 * the reply, not at the offset 4 used by TC_SELF_TEST replies. An empty reply ends the command
 * with ErrorResponse.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSelfTestResult : CommandMeltafenMon
    {
        private BeaconSelfTestResult beaconSelfTestResult;
        public BeaconSelfTestResult BeaconSelfTestResult
        {
            get { return this.beaconSelfTestResult; }
        }

        public CommandMeltafenMonSelfTestResult(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            parameter[0] = 0x01;    // subCommand selfTestResult
            parameter[1] = 0xdf;    // nicht irritieren lassen
            parameter[2] = 0x00;
            parameter[3] = 0x00;

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND)
            {
                // Without data there is no result word to read, so the command finishes as an
                // error rather than returning false.
                if (parameterLength == 0)
                {
                    this.commandResult = Result.ErrorResponse;

                    return true;
                }

                UInt32 selfTest;
                // Read in host byte order: on a little-endian host, the bytes 0x01, 0x00, 0x00,
                // 0x00 give 1.
                selfTest = BitConverter.ToUInt32(parameter, 0);
                this.beaconSelfTestResult = new BeaconSelfTestResult(selfTest);

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
