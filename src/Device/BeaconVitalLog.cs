using System;

namespace TaldaLia.Device
{
    /// <summary>
    /// Holds the burial time and vital time of one entry; maxTemp is stored but is not exposed.
    /// </summary>
    public class BeaconVitalLog
    {
        private TimeSpan burialDuration;
        private TimeSpan vitalDuration;
        private uint maxTemp;

        public TimeSpan BurialDuration
        {
            get { return burialDuration; }
        }

        public TimeSpan VitalDuration
        {
            get { return vitalDuration; }
        }

        public BeaconVitalLog(TimeSpan burialDuration, TimeSpan vitalDuration, uint maxTemp)
        {
            this.burialDuration = burialDuration;
            this.vitalDuration = vitalDuration;
            this.maxTemp = maxTemp;
        }
    }

    /// <summary>
    /// Only this Add restricts the type; calls through ArrayList can still add any object.
    /// </summary>
    public class BeaconVitalLogList : System.Collections.ArrayList
    {
        public BeaconVitalLogList() : base()
        { }

        public new void Add(BeaconVitalLog beaconVitalLog)
        {
            base.Add(beaconVitalLog);
        }
    }
}
