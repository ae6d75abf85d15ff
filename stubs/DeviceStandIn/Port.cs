// Stand-in for the USB HID connection to one simulated device (the radio dongle or the tester).
// HID_Driver_dot_NET's HIDDriver hands Read, Write, DeviceConnected and Close to a Port when
// DEVICE_STANDIN=1; the device behind it answers what the program writes.
using System;
using System.Collections.Generic;
using System.Threading;

namespace DeviceStandIn
{
    /// <summary>
    /// One open device. Each packet the device sends becomes one input report: report id 0, the
    /// packet, zero padding.
    /// </summary>
    public class Port
    {
        /// <summary>
        /// Length of an input report, report id included.
        /// </summary>
        public const int ReportLength = 64;

        /// <summary>
        /// How long one Read waits for a report before it returns 0 bytes, as the HID driver does.
        /// </summary>
        private const int ReadTimeoutMs = 100;

        private readonly object sync = new object();
        private readonly Queue<byte[]> reports = new Queue<byte[]>();
        private readonly Action<byte[]> receive;
        private bool connected;

        /// <summary>
        /// receive handles everything the program writes to the device.
        /// </summary>
        internal Port(Action<byte[]> receive)
        {
            this.receive = receive;
        }

        public bool DeviceConnected
        {
            get
            {
                lock (sync)
                {
                    return connected;
                }
            }
        }

        internal Port Open()
        {
            lock (sync)
            {
                connected = true;
                reports.Clear();
            }
            return this;
        }

        /// <summary>
        /// Returns the next input report (bytesRead = its length), or bytesRead 0 when none came
        /// within the read timeout.
        /// </summary>
        public byte[] Read(out uint bytesRead)
        {
            lock (sync)
            {
                if (reports.Count == 0)
                {
                    Monitor.Wait(sync, ReadTimeoutMs);
                }
                if (connected && (reports.Count > 0))
                {
                    bytesRead = ReportLength;
                    return reports.Dequeue();
                }
            }
            bytesRead = 0;
            return new byte[0];
        }

        /// <summary>
        /// Hands one write of the program to the device; throws when the port is closed, as the
        /// HID driver does.
        /// </summary>
        public void Write(byte[] buffer)
        {
            if (!DeviceConnected)
            {
                throw new InvalidOperationException("HID device is not connected.");
            }
            receive(buffer);
        }

        public void Close()
        {
            lock (sync)
            {
                connected = false;
                reports.Clear();
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// Queues one packet from the device for the program to read.
        /// </summary>
        internal void Send(byte[] packet)
        {
            byte[] report = new byte[ReportLength];
            Array.Copy(packet, 0, report, 1, packet.Length);
            lock (sync)
            {
                if (connected)
                {
                    reports.Enqueue(report);
                    Monitor.PulseAll(sync);
                }
            }
        }
    }
}
