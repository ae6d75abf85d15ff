// Stand-in for the vendor USB HID driver assembly HID_Driver_dot_NET (class HIDDriver), which no
// package source serves. It holds only the members the program calls and hands the device work on
// to HidSharp, or, with DEVICE_STANDIN=1, to the simulated devices of stubs/DeviceStandIn.
using System;
using System.IO;
using System.Linq;
using HidSharp;

namespace HID_Driver_dot_NET
{
    /// <summary>
    /// One HID device connection. Instance() serves the dongle, InstanceTester() the tester; each is
    /// a single object that lives for the whole program.
    /// </summary>
    public class HIDDriver
    {
        /// <summary>
        /// How long one Read waits for an input report before it returns 0 bytes, so a caller's
        /// read loop stays responsive.
        /// </summary>
        private const int ReadTimeoutMs = 100;

        private static readonly object instanceLock = new object();
        private static HIDDriver instance;
        private static HIDDriver instanceTester;

        private readonly object streamLock = new object();
        private HidStream stream;
        private DeviceStandIn.Port standIn;
        private int maxInputReportLength;
        private int maxOutputReportLength;

        /// <summary>
        /// Creating the object touches no device and cannot fail.
        /// </summary>
        private HIDDriver()
        {
        }

        /// <summary>
        /// The driver object for the dongle.
        /// </summary>
        public static HIDDriver Instance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                    instance = new HIDDriver();
                return instance;
            }
        }

        /// <summary>
        /// The driver object for the tester, separate from Instance().
        /// </summary>
        public static HIDDriver InstanceTester()
        {
            lock (instanceLock)
            {
                if (instanceTester == null)
                    instanceTester = new HIDDriver();
                return instanceTester;
            }
        }

        /// <summary>
        /// True while a device is open.
        /// </summary>
        public bool DeviceConnected
        {
            get
            {
                DeviceStandIn.Port port = StandInPort;
                if (port != null)
                {
                    return port.DeviceConnected;
                }
                lock (streamLock)
                {
                    return stream != null;
                }
            }
        }

        /// <summary>
        /// The simulated device this object opened, or null.
        /// </summary>
        private DeviceStandIn.Port StandInPort
        {
            get
            {
                lock (streamLock)
                {
                    return standIn;
                }
            }
        }

        /// <summary>
        /// Opens a HID device with the given vendor and product id; a device already open is closed
        /// first. deviceCount picks which of several matching devices is opened, counted from 1
        /// (0 means the first one, like 1). overlapped is accepted for the callers' sake: HidSharp
        /// streams serve blocking calls from any thread, so it changes nothing. Returns false, and
        /// throws nothing, when no such device exists or it cannot be opened. With DEVICE_STANDIN=1
        /// the simulated device with these ids is opened, where there is one.
        /// </summary>
        public bool Connect(ushort vendorId, ushort productId, ushort deviceCount, bool overlapped)
        {
            Close();

            if (DeviceStandIn.StandIn.Enabled)
            {
                DeviceStandIn.Port port = DeviceStandIn.StandIn.Open(vendorId, productId);
                lock (streamLock)
                {
                    standIn = port;
                }
                if (port != null)
                {
                    return true;
                }
            }

            try
            {
                HidDevice[] devices = DeviceList.Local.GetHidDevices(vendorId, productId, null, null).ToArray();
                int index = deviceCount > 0 ? deviceCount - 1 : 0;
                if (index >= devices.Length)
                    return false;

                HidDevice device = devices[index];
                HidStream opened;
                if (!device.TryOpen(out opened))
                    return false;

                opened.ReadTimeout = ReadTimeoutMs;
                lock (streamLock)
                {
                    stream = opened;
                    maxInputReportLength = device.GetMaxInputReportLength();
                    maxOutputReportLength = device.GetMaxOutputReportLength();
                }
                return true;
            }
            catch (Exception)
            {
                // No HID support on this system (e.g. no libudev) counts as no device.
                return false;
            }
        }

        /// <summary>
        /// Reads one input report. The returned array holds the report id in byte 0 followed by
        /// the report data; bytesRead is the number of valid bytes in it. When no report arrives
        /// within the read timeout, or no device is open, bytesRead is 0. A device that fails
        /// (e.g. is unplugged) is closed, so DeviceConnected turns false.
        /// </summary>
        public byte[] Read(out uint bytesRead)
        {
            DeviceStandIn.Port port = StandInPort;
            if (port != null)
            {
                return port.Read(out bytesRead);
            }
            bytesRead = 0;
            HidStream current;
            int length;
            lock (streamLock)
            {
                current = stream;
                length = maxInputReportLength;
            }
            if (current == null || length <= 0)
                return new byte[0];

            byte[] buffer = new byte[length];
            try
            {
                int count = current.Read(buffer, 0, buffer.Length);
                bytesRead = (uint)Math.Max(count, 0);
            }
            catch (TimeoutException)
            {
            }
            catch (IOException)
            {
                CloseStream(current);
            }
            catch (ObjectDisposedException)
            {
            }
            return buffer;
        }

        /// <summary>
        /// Sends the data as output reports: each report starts with report id 0, followed by up
        /// to (output report length - 1) data bytes, zero padded. Throws InvalidOperationException
        /// when no device is open, and IOException when the device refuses the write.
        /// </summary>
        public void Write(byte[] buffer)
        {
            DeviceStandIn.Port port = StandInPort;
            if (port != null)
            {
                port.Write(buffer);
                return;
            }
            HidStream current;
            int length;
            lock (streamLock)
            {
                current = stream;
                length = maxOutputReportLength;
            }
            if (current == null)
                throw new InvalidOperationException("HID device is not connected.");
            if (length < 2)
                throw new IOException("HID device has no output report.");

            int chunk = length - 1;
            int offset = 0;
            do
            {
                byte[] report = new byte[length];
                int count = Math.Min(chunk, buffer.Length - offset);
                Array.Copy(buffer, offset, report, 1, count);
                current.Write(report, 0, report.Length);
                offset += count;
            } while (offset < buffer.Length);
        }

        /// <summary>
        /// Closes the device if one is open; safe to call at any time.
        /// </summary>
        public void Close()
        {
            HidStream current;
            lock (streamLock)
            {
                if (standIn != null)
                {
                    standIn.Close();
                    standIn = null;
                }
                current = stream;
            }
            if (current != null)
                CloseStream(current);
        }

        private void CloseStream(HidStream current)
        {
            lock (streamLock)
            {
                if (stream == current)
                    stream = null;
            }
            try
            {
                current.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
