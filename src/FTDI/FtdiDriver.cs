/*
 * Turns a single FtdiDongle into an event-driven link. OpenDongle opens the device and, on
 * success, starts a background thread that polls the receive queue about every millisecond and
 * raises ReceiveEvent for each chunk it reads. Send writes synchronously on the caller's thread.
 * Failed status, read and write calls are logged and reported through FtdiErrorEvent rather than
 * thrown. The open flag gates Send and CloseDongle, CloseDongle stops the thread before closing
 * the handle, and Dispose calls only CloseDongle.
 */
using System;

using log4net;
using System.Reflection;


using System.Threading;


namespace TaldaLia.FTDI
{
    public class FtdiDriver : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Singelton
        private static FtdiDriver uniqueInstance = null;

        // open
        private bool open;

        // dongle is needed
        private FtdiDongle ftdiDongle;

        // receive thread
        private Thread receiveThread;
        /// <summary>
        /// Checked by ReceiveThread at the top of each pass; set true by StopReceiveThread and
        /// reset by StartReceiveThread.
        /// </summary>
        private bool receiveThreadAbort;

        // error events
        public enum Errors
        {
            ReadError,
            WriteError,
            StatusError
        }
        public delegate void FtdiErrorDelegate(Errors error);
        /// <summary>
        /// Raised on the thread where the failure happened, so ReadError and StatusError arrive on
        /// the receive thread and WriteError arrives on the caller of Send.
        /// </summary>
        public event FtdiErrorDelegate FtdiErrorEvent;

        // receive event
        public delegate void ReceiveDelegate(byte[] data, byte offset, byte length);
        /// <summary>
        /// Runs on the receive thread and gets the shared receive buffer with offset 0; the next
        /// read reuses that buffer, so handlers must copy any data they keep.
        /// </summary>
        public event ReceiveDelegate ReceiveEvent;


        /// <summary>
        /// Lazily creates one shared instance on first call; the public constructor still allows
        /// separate instances.
        /// </summary>
        public static FtdiDriver Instance()
        {
            if (uniqueInstance == null)
                uniqueInstance = new FtdiDriver();
            return uniqueInstance;
        }

        public FtdiDriver()
        {
            ftdiDongle = new FtdiDongle();
            receiveThread = null;

            open = false;
        }

        public bool OpenDongle()
        {
            FtdiWrapper.FT_STATUS status = ftdiDongle.Open();

            if (status == FtdiWrapper.FT_STATUS.FT_OK)
            {
                // start receive thread
                StartReceiveThread();
                // log
                log.Info("FTDI device opened");
                
                // The flag is set only after the receive thread has started.
                open = true;
                return (true);
            }
            else
            {
                log.Error("FTDI device couldn't be opened (Error: " + status.ToString() + ")");
                return (false);
            }
        }

        public void CloseDongle()
        {
            if (open)
            {
                // The thread is stopped before the handle is closed, so the loop does not poll a
                // handle that is being released.
                StopReceiveThread();
                ftdiDongle.Close();
                open = false;
                log.Info("FTDI device closed");
            }
        }

        /// <summary>
        /// Returns false without writing when not open; a failed write is logged, raises WriteError
        /// and also returns false.
        /// </summary>
        public bool Send(byte[] packetBuffer, uint packetLength)
        {
            if (open)
            {
                FtdiWrapper.FT_STATUS status = FtdiWrapper.FT_STATUS.FT_OTHER_ERROR; ;

                status = ftdiDongle.Write(packetBuffer, (uint)packetLength);
                if (status == FtdiWrapper.FT_STATUS.FT_OK)
                {
                    return (true);
                }
                else
                {
                    log.Info("FTDI device write error (Error: " + status.ToString() + ")");
                    ErrorTrigger(Errors.WriteError);
                }

            }
 
            return (false);
        }

        private void StartReceiveThread()
        {
            // The guard prevents a second polling thread while one is still referenced.
            if (receiveThread == null)
            {
                receiveThread = new Thread(ReceiveThread);
                receiveThread.Name = "BeaconCommDriver - ReceiveThread";
                receiveThread.Priority = ThreadPriority.AboveNormal;
                // The flag is cleared before Start, so a value left true by an earlier stop cannot
                // end the new loop at once.
                receiveThreadAbort = false;
                receiveThread.Start();
            }
        }

        private void StopReceiveThread()
        {
            if (receiveThread != null)
            {
                receiveThreadAbort = true;
                receiveThread.Abort();
                receiveThread = null;
            }
        }

        private void ReceiveThread()
        {
            uint rxBytes, txBytes;
            // 255 fits the byte length passed to ReceiveEvent; Read clamps larger counts to this
            // size, so 600 queued bytes arrive as 255, 255 and 90 over three passes.
            byte[] receiveBuffer = new byte[255];   // max
            uint bytesRead = 0;

            while (!receiveThreadAbort)
            {
                FtdiWrapper.FT_STATUS status = ftdiDongle.GetStatus(out rxBytes, out txBytes);

                if (status == FtdiWrapper.FT_STATUS.FT_OK)
                {
                    // A read is issued only when the queue reports pending bytes.
                    if (rxBytes > 0)
                    {
                        status = ftdiDongle.Read(receiveBuffer, rxBytes, out bytesRead);
                        if (status == FtdiWrapper.FT_STATUS.FT_OK)
                        {
                            if (bytesRead > 0)
                            {
                                if (ReceiveEvent != null)
                                {
                                    try
                                    {
                                        // Handler exceptions are logged and swallowed, so one
                                        // faulty subscriber does not end the polling loop.
                                        ReceiveEvent(receiveBuffer, 0, (byte)bytesRead);
                                    }
                                    catch (Exception e)
                                    {
                                        log.Fatal("Exception in Receivethread", e);
                                    }
                                }
                                else
                                {
                                    log.Warn("No Event receiver registered, ReceiveEvent FtdiDriver.receiveThread()");
                                }
                            }
                        }
                        else
                        {
                            log.Info("FTDI device read error (Error: " + status.ToString() + ")");
                            ErrorTrigger(Errors.ReadError);
                        }
                    }
                }
                else
                {
                    log.Info("FTDI device status error (Error: " + status.ToString() + ")");
                    // A failing status does not stop the loop, so the error repeats on each pass
                    // while the device keeps failing.
                    ErrorTrigger(Errors.StatusError);
                }
                // verzögern
                Thread.Sleep(1);
            }
        }

        private void ErrorTrigger(Errors error)
        {
            if (FtdiErrorEvent != null)
                FtdiErrorEvent(error);
        }

        public void Dispose()
        {
            CloseDongle();
        }
    }
}
