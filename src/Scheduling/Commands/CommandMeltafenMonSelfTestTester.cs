/*
 * Runs or queries a self-test on either a beacon or the tester, depending on the receiver address.
 * With resultsOnly, the request carries a five-byte payload whose byte 4 is 1; otherwise the
 * payload is empty. A TC_SELF_TEST reply fills BeaconSelfTestResult for any address except
 * 0xAFAFAFAF, and TesterSelfTestResult for that address. Whichever property is not filled keeps
 * the value it held before.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSelfTestTester : CommandMeltafenMon
    {
        private BeaconSelfTestResult beaconSelfTestResult;
        private TesterSelfTestResult testerSelfTestResult;

        private bool resultsOnly;


        public BeaconSelfTestResult BeaconSelfTestResult
        {
            get { return this.beaconSelfTestResult; }
        }
        public TesterSelfTestResult TesterSelfTestResult
        {
            get { return this.testerSelfTestResult; }
        }

        public CommandMeltafenMonSelfTestTester(uint macAdr, bool resultsOnly)
            : base(macAdr)
        {
            this.resultsOnly = resultsOnly;
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            if (this.resultsOnly)
            {
                parameter = new byte[5];

                parameter[0] = 0x00;
                parameter[1] = 0x00;
                parameter[2] = 0x00;
                parameter[3] = 0x00;

                parameter[4] = 1;    // ResultOnly
            }

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_SELF_TEST, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_SELF_TEST)
            {
                // A beacon reply carries a 32-bit result at offset 4, read in host byte order. The
                // tester reply instead has an id byte at offset 4 and a flag byte at offset 5.
                if (this.ReceiverMacAdr != 0xAFAFAFAF)
                {
                    UInt32 selfTest;
                    selfTest = BitConverter.ToUInt32(parameter, 4);
                    this.beaconSelfTestResult = new BeaconSelfTestResult(selfTest);
                }
                else
                {
                    byte pid = (byte)parameter[4];

                    // Only a flag of exactly 1 gives false; 0, 2 or any other value gives true.
                    if (parameter[5] == 1)
                    {
                        this.testerSelfTestResult = new TesterSelfTestResult(pid, false);
                    }
                    else
                    {
                        this.testerSelfTestResult = new TesterSelfTestResult(pid, true);
                    }
                }

                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
