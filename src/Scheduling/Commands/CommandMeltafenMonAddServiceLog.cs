/*
 * Sends a TC_ADD_SERVICE_LOG request carrying a service date, a beacon self-test result, a tester
 * id and a reset count, and records whether the receiver acknowledged it. The constructor only
 * stores the four values. Send packs them into a fresh 20-byte block on each call, and
 * ReceiveMeltafenMonCommand maps the reply code onto commandResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to add a new service log entry in the BNG
    /// </summary>
    public class CommandMeltafenMonAddServiceLog : CommandMeltafenMon
    {
        //parameter
        private DateTime serviceDate;
        private BeaconSelfTestResult beaconSelfTestResult;
        private UInt16 testerID;
        private UInt16 resetCount;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        /// <param name="serviceDate">DateTime</param>
        /// <param name="beaconSelfTestResult">BeaconSelfTestResult</param>
        /// <param name="testerID">UInt16</param>
        /// <param name="resetCount">UInt16</param>
        public CommandMeltafenMonAddServiceLog(UInt32 macAdr, DateTime serviceDate, BeaconSelfTestResult beaconSelfTestResult, UInt16 testerID, UInt16 resetCount)
            : base(macAdr)
        {
            this.serviceDate = serviceDate;
            this.beaconSelfTestResult = beaconSelfTestResult;
            this.testerID = testerID;
            this.resetCount = resetCount;
        }

        protected override Result Send()
        {
            // Bytes 0..3 stay zero. Bytes 4..11 hold the date as ASCII digits DDMMYYYY; 12..15
            // hold the self-test result; 16..17 hold testerID; 18..19 hold resetCount.
            byte[] parameter = new byte[20];

            // Each date part is written digit by digit as ASCII. Day 7 gives '0','7' (bytes 48,
            // 55) and day 23 gives '2','3'. The month uses the same two-digit split.
            int dac = serviceDate.Day;
            parameter[4] = (byte)(dac / 10 + '0');
            parameter[5] = (byte)(dac % 10 + '0');

            int mac = serviceDate.Month;
            parameter[6] = (byte)(mac / 10 + '0');
            parameter[7] = (byte)(mac % 10 + '0');

            // DateTime years run from 1 to 9999, so four digits always suffice. A year below 1000
            // gets leading '0' digits; for example 987 gives '0','9','8','7'.
            int yac = serviceDate.Year;
            parameter[8] = (byte)(yac / 1000 + '0');
            parameter[9] = (byte)((yac % 1000) / 100 + '0');
            parameter[10] = (byte)((yac % 100) / 10 + '0');
            parameter[11] = (byte)(yac % 10 + '0');

            // BitConverter writes in the machine's byte order, which is little-endian on common
            // hardware. CopyTo throws if the bytes would run past the end of the 20-byte array.
            BitConverter.GetBytes(this.beaconSelfTestResult.SelfTestResult).CopyTo(parameter, 12);

            // testerID and resetCount are UInt16, so each takes exactly two bytes, filling offsets
            // 16..17 and 18..19.
            BitConverter.GetBytes(this.testerID).CopyTo(parameter, 16);

            BitConverter.GetBytes(this.resetCount).CopyTo(parameter, 18);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_ADD_SERVICE_LOG, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Only the reply code is checked; the parameter bytes of an acknowledgement are
            // ignored. Codes other than TC_ERROR and TC_ADD_SERVICE_LOG return false with
            // commandResult unchanged.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ADD_SERVICE_LOG)
            {
                commandResult = Result.Success;
                return true;
            }

            return false;
        }
    }
}
