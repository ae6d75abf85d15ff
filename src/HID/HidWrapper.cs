/*
 * Provides one shared wrapper over two HID driver instances, the beacon device and the tester, and
 * turns their incoming reports into DataReceived events. Connect opens the beacon device and, on
 * success, starts polling threads for both drivers. ConnectTester only opens the tester link, so
 * tester data is read only once Connect has started the threads. Both threads run until Close sets
 * the shared abort flag and aborts them. DeviceConnected is a single flag written by both connect
 * methods, so it reflects whichever one ran last.
 */
using log4net;
using System;
using System.Threading;
using System.Reflection;
using HID_Driver_dot_NET;

namespace TaldaLia.HID
{
    /// <summary>
    /// HID driver wrapper for communication with beacons
    /// </summary>
    public class HidWrapper
    {
        /// <summary>
        /// Delegate for data received events
        /// </summary>
        /// <param name="message">packets received</param>
        /// <param name="offset">non data octets in the message</param>
        /// <param name="length">length of the data message</param>
        public delegate void dataReceivedEvent(byte[] message, byte offset, byte length);

        /// <summary>
        /// Event for registration of data received callbacks on HID driver.
        /// </summary>
        public event dataReceivedEvent DataReceived;

        /// <summary>
        /// connect to the HID
        /// </summary>
        /// <returns>true if successful, otherwise false</returns>
        public bool Connect()
        {
            // Vendor and product IDs passed to the driver to select the beacon device; the tester
            // uses the same vendor ID with a different product ID.
            UInt16 VendorId = 0x1FCD;
            UInt16 ProductId = 0x166C;
            UInt16 DeviceCount = 1;
            bool Overlapped = false;

            // A driver exception is treated like a failed connect and yields false instead of
            // propagating.
            try
            {
                DeviceConnected = HidDriverInstance.Connect(VendorId, ProductId, DeviceCount, Overlapped);
            }
            catch
            {
                DeviceConnected = false;
            }

            // Threads start only after a successful connect. StartReceiveThread skips any thread
            // that already exists, so repeated connects do not create duplicates.
            if (DeviceConnected) StartReceiveThread();

            return DeviceConnected;
        }

        /// <summary>
        /// On failure or exception this returns false and also clears DeviceConnected, even if the
        /// beacon device was connected earlier.
        /// </summary>
        public bool ConnectTester()
        {
            UInt16 VendorId = 0x1FCD;
            UInt16 ProductId = 0x0006;
            UInt16 DeviceCount = 0;
            bool Overlapped = false;

            try
            {
                DeviceConnected = HidDriverInstanceTester.Connect(VendorId, ProductId, DeviceCount, Overlapped);
            }
            catch
            {
                DeviceConnected = false;
            }

            return DeviceConnected;
        }

        public void Close()
        {
            // Close acts while DeviceConnected is true or a receive thread exists, and it stops both
            // receive threads.
            if (DeviceConnected == true || receiveThread != null || receiveThreadTester != null)
            {
                DeviceConnected = false;
                StopReceiveThread();
            }
        }

        /// <summary>
        /// Passes the buffer straight to the driver without checking DeviceConnected.
        /// </summary>
        public void Write(byte[] buffer)
        {
            HidDriverInstance.Write(buffer);
        }

        public void WriteTester(byte[] buffer)
        {
            HidDriverInstanceTester.Write(buffer);
        }

        private static HidWrapper uniqueInstance = null;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool DeviceConnected { get; set; }

        /// <summary>
        /// access method to the HID driver instance
        /// </summary>
        /// <returns></returns>
        public static HidWrapper Instance()
        {
            // Created on the first call and the same object is returned afterwards.
            if (uniqueInstance == null)
            {
                uniqueInstance = new HidWrapper();
            }

            return uniqueInstance;
        }

        private Thread receiveThread;
        private Thread receiveThreadTester;
        /// <summary>
        /// One abort flag is shared by both receive loops, so setting it ends both.
        /// </summary>
        private bool receiveThreadAbort = false;


        /// <summary>
        /// starts the receive thread of the HID driver
        /// </summary>
        private void StartReceiveThread()
        {
            if (receiveThread == null)
            {
                receiveThread = new Thread(ReceiveThread);
                receiveThread.Name = "BeaconCommDriver - ReceiveThread HID";
                receiveThread.Priority = ThreadPriority.AboveNormal;
                // The flag is reset before each start so that a thread started after Close does
                // not exit at once.
                receiveThreadAbort = false;
                receiveThread.Start();
            }

            if (receiveThreadTester == null)
            {
                receiveThreadTester = new Thread(ReceiveThreadTester);
                receiveThreadTester.Name = "BeaconCommDriver - ReceiveThread HID";
                receiveThreadTester.Priority = ThreadPriority.AboveNormal;
                receiveThreadAbort = false;
                receiveThreadTester.Start();
            }
        }

        /// <summary>
        /// stops the receive thread of the HID driver
        /// </summary>
        private void StopReceiveThread()
        {
            if (receiveThread != null)
            {
                // The flag is set before Abort so the loop condition also ends the thread. The
                // reference is cleared so a later Connect creates a new thread.
                receiveThreadAbort = true;
                receiveThread.Abort();
                receiveThread = null;
            }

            if (receiveThreadTester != null)
            {
                receiveThreadAbort = true;
                receiveThreadTester.Abort();
                receiveThreadTester = null;
            }
        }

        /// <summary>
        /// Receive thread function for HID driver
        /// </summary>
        private void ReceiveThread()
        {
            // The initial buffer is replaced by whatever the driver's Read returns on each pass.
            byte[] packet = new byte[255];
            UInt32 bytesRead = 0;

            while (receiveThreadAbort == false)
            {
                //HID driver read function.
                packet = HID_Driver_dot_NET.HIDDriver.Instance().Read(out bytesRead);

                // Empty reads are skipped. For a report the first byte is excluded: with 65 bytes
                // read, handlers get offset 1 and length 64.
                if (bytesRead > 0)
                {
                    if (DataReceived != null)
                    {
                        try
                        {
                            DataReceived(packet, 1, (byte)(bytesRead - 1));
                        }
                        catch (Exception ex)
                        {
                            // Handler exceptions are logged and the loop carries on, so one
                            // failing packet does not stop reception.
                            log.Fatal("Exception in Receivethread", ex);
                        }
                    }
                    else
                    {
                        // Without a subscriber the packet is dropped after this warning.
                        log.Warn("No Event receiver registered, ReceiveEvent FtdiDriver.receiveThread()");
                    }
                }

                // Sleeps briefly on each pass, whether or not data arrived, so the loop does not
                // spin continuously.
                Thread.Sleep(1);
            }
        }

        private void ReceiveThreadTester()
        {
            byte[] packet = new byte[255];
            UInt32 bytesRead = 0;

            while (receiveThreadAbort == false)
            {
                // Reads only while the tester driver reports a connection; otherwise the loop just
                // sleeps, so the thread can start before ConnectTester is called.
                if (this.HidDriverInstanceTester.DeviceConnected)
                {
                    //HID driver read function.
                    packet = HID_Driver_dot_NET.HIDDriver.InstanceTester().Read(out bytesRead);

                    if (bytesRead > 0)
                    {
                        if (DataReceived != null)
                        {
                            try
                            {
                                DataReceived(packet, 1, (byte)(bytesRead - 1));
                            }
                            catch (Exception ex)
                            {
                                log.Fatal("Exception in Receivethread", ex);
                            }
                        }
                        else
                        {
                            log.Warn("No Event receiver registered, ReceiveEvent FtdiDriver.receiveThread()");
                        }
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Replacing these properties changes which driver Connect and Write use, but the receive
        /// loops read through HIDDriver.Instance() and HIDDriver.InstanceTester() directly.
        /// </summary>
        public HID_Driver_dot_NET.HIDDriver HidDriverInstance { get; set; }
        public HID_Driver_dot_NET.HIDDriver HidDriverInstanceTester { get; set; }

        /// <summary>
        /// Both driver instances are fetched here at construction, before any connect is attempted.
        /// </summary>
        public HidWrapper()
        {
            HidDriverInstance = HID_Driver_dot_NET.HIDDriver.Instance();
            HidDriverInstanceTester = HID_Driver_dot_NET.HIDDriver.InstanceTester();
        }
    }
}
