/*
 * Reads a device's service log as a series of replies to one request. Send transmits
 * TC_PRINT_SERVICE_LOG with no payload, and ReceiveMeltafenMonCommand turns each non-empty
 * matching reply into one BeaconServiceLog, which it appends to the list exposed by
 * BeaconServiceLogList. An empty matching reply closes the exchange with Success, and a TC_ERROR
 * reply closes it with ErrorResponse; in both cases the entries already collected stay in the
 * list.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Protocol;
using TaldaLia.Scheduling;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonPrintServiceLog : CommandMeltafenMon
    {
        /// <summary>
        /// Created in the constructor and only appended to here, so entries appear in the order the
        /// replies arrived, including after an error reply.
        /// </summary>
        private BeaconServiceLogList beaconServiceLogList;
        public BeaconServiceLogList BeaconServiceLogList
        {
            get { return this.beaconServiceLogList; }
        }
        public CommandMeltafenMonPrintServiceLog(uint macAdr)
            : base(macAdr)
        {
            this.beaconServiceLogList = new BeaconServiceLogList();
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PRINT_SERVICE_LOG, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PRINT_SERVICE_LOG)
            {
                // A non-empty reply carries one record and returns false with Result.None, the
                // same return as an unmatched reply, so only the empty reply ends the read with
                // Success.
                if (parameterLength > 0)
                {
                    BeaconServiceLog beaconServiceLog;
                    BeaconSelfTestResult beaconSelfTestResult;
                    UInt16 workmins;
                    UInt16 resetCount;

                    // Bytes 4 to 11 hold the date as ASCII digits: day, month, then a four-digit
                    // year. Each digit is its byte minus '0', so the bytes '1','2' give 1*10+2 =
                    // 12. A day, month or year outside DateTime's range makes the constructor
                    // throw.
                    int iDay = (parameter[4] - '0') * 10 + (parameter[5] - '0');
                    int iMonth = (parameter[6] - '0') * 10 + (parameter[7] - '0');
                    int iYear = (parameter[8] - '0') * 1000 + (parameter[9] - '0') * 100 + (parameter[10] - '0') * 10 + (parameter[11] - '0');
                    DateTime date = new DateTime(iYear, iMonth, iDay);

                    // Bytes 12-15, 16-17 and 18-19 are read by BitConverter in host byte order,
                    // giving the raw self-test word, the working minutes and the reset count.
                    beaconSelfTestResult = new BeaconSelfTestResult(BitConverter.ToUInt32(parameter, 12));

                    workmins = BitConverter.ToUInt16(parameter, 16);
                    resetCount = BitConverter.ToUInt16(parameter, 18);

                    beaconServiceLog = new BeaconServiceLog(date, beaconSelfTestResult, workmins, resetCount);
                    this.beaconServiceLogList.Add(beaconServiceLog);

                    this.commandResult = Result.None;

                    return false;
                }
                else
                {
                    this.commandResult = Result.Success;

                    return true;
                }
            }

            return false;
        }
    }
}
