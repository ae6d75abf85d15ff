/*
 * An ArrayList with an Add overload typed for BeaconCrashDump, which forwards to the base Add.
 */
using System.Collections;

namespace TaldaLia.Device
{
    public class BeaconCrashDumpList : ArrayList
    {
        public BeaconCrashDumpList()
        {
        }

        public void Add(BeaconCrashDump beaconCrashDump) => base.Add(beaconCrashDump);
    }
}
