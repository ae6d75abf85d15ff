/*
 * Starts a device self-test with TC_SELF_TEST and no payload, and decodes the 32-bit result into
 * BeaconSelfTestResult. Both a TC_SELF_TEST reply and a TC_HW_ERROR reply can carry the result; on
 * the hardware-error path the error code in byte 4 is inspected first. An empty matching reply
 * returns false with Result.None, so the command does not finish and can take a later reply.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSelfTest : CommandMeltafenMon
    {
        private BeaconSelfTestResult beaconSelfTestResult;
        public BeaconSelfTestResult BeaconSelfTestResult
        {
            get { return this.beaconSelfTestResult; }
        }

        public CommandMeltafenMonSelfTest(uint macAdr)
            : base(macAdr)
        {
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_SELF_TEST, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            // For a hardware-error reply, code 4 ends the command at once with ErrorResponse and sets no
            // self-test result. The other codes drop through to be decoded like a self-test reply.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_HW_ERROR)
            {
                switch (parameter[4])
                {
                    case 1:  // KEY_PRESSED
                    case 2:  // HW_INDEX
                    case 3:  // ADV_ERROR
                    case 5:  // DUT_DETECTED
                    case 6:  // DUT_NOPOWER
                    case 7:  // DUT_OVERCURRENT
                    case 8:  // DUT_ERROR
                    case 9:  // DUT_PTT
                    case 10: // UMTS_QPST
                    case 11: // RECEIVER testerSelfTestResult
                        break;
                    case 4: // OVERCURRENT
                        UInt16 us;
                        us = BitConverter.ToUInt16(parameter, 5);
                        this.commandResult = Result.ErrorResponse;
                        return true;
                    default:
                        break;
                }
            }

            if ((meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_SELF_TEST) || (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_HW_ERROR))
            {
                // An empty reply is not treated as final here, unlike in
                // CommandMeltafenMonSelfTestResult, where an empty reply ends the command as an
                // error.
                if (parameterLength == 0)
                {
                    this.commandResult = Result.None;

                    return false;
                }

                UInt32 selfTest;
                // Offset 4 is read for both reply kinds, so for a TC_HW_ERROR reply the error-code
                // byte is part of the decoded word, in the position given by host byte order.
                selfTest = BitConverter.ToUInt32(parameter, 4);
                this.beaconSelfTestResult = new BeaconSelfTestResult(selfTest);
                
                this.commandResult = Result.Success;

                return true;
            }

            return false;
        }
    }
}
