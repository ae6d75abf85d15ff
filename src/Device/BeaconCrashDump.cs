/*
 * Holds a 32-bit time value and a byte array, and renders both as one line of lowercase hex text.
 */
using System;

namespace TaldaLia.Device
{
    public class BeaconCrashDump
    {
        private uint time;
        private byte[] data;

        public UInt32 Time { get { return time; } }
        public byte[] Data { get { return data; } }

        public BeaconCrashDump(UInt32 time, byte[] data)
        {
            this.time = time;
            this.data = data;
        }

        public override string ToString()
        {
            // Example: time 26 with bytes {5, 255} gives "0000001a 05 ff".
            String returnValue = String.Format("{0:x8}", Time);
            String dataString = "";
            foreach (byte b in Data)
            {
                dataString += " " + string.Format("{0:x2}", b);
            }
            return returnValue + dataString;
        }
    }
}
