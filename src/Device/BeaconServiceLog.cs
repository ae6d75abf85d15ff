/*
 * Holds read-only records of a beacon service, each with a date, self-test result, tester ID and
 * reset count set once in the constructor. A list type collects these records.
 */
using System;

namespace TaldaLia.Device
{
    public class BeaconServiceLog
    {
        private DateTime serviceDate;
        private BeaconSelfTestResult beaconSelfTestResult;
        private ushort testerID;
        private ushort resetCount;

        public DateTime ServiceDate
        {
            get { return serviceDate; }
        }

        public BeaconSelfTestResult BeaconSelfTestResult
        {
            get { return beaconSelfTestResult; }
        }

        public ushort TesterID
        {
            get { return testerID; }
        }

        public ushort ResetCount
        {
            get { return resetCount; }
        }

        public BeaconServiceLog(DateTime serviceDate, BeaconSelfTestResult beaconSelfTestResult, ushort testerID, ushort resetCount)
        {
            this.serviceDate = serviceDate;
            this.beaconSelfTestResult = beaconSelfTestResult;
            this.testerID = testerID;
            this.resetCount = resetCount;
        }
    }

    public class BeaconServiceLogList : System.Collections.ArrayList
    {
        public BeaconServiceLogList() : base()
        { }

        /// <summary>
        /// This hides ArrayList.Add only when called through a BeaconServiceLogList reference;
        /// through an ArrayList reference, any object can still be added.
        /// </summary>
        public new void Add(BeaconServiceLog beaconServiceLog)
        {
            base.Add(beaconServiceLog);
        }
    }
}
