/*
 * Wraps one FTDI device handle behind instance methods that pin managed byte arrays and pass them
 * to the FtdiWrapper calls. Open finds the device by a fixed description string and stores the
 * handle in the shared field. Only if that succeeds does it reset the device and apply 115200
 * baud, 8 data bits, 1 stop bit, no parity, no flow control, a 2 ms latency timer and 100 ms read
 * and write timeouts. Every other method uses that stored handle, so Open must succeed first;
 * Close releases the handle and sets it back to 0.
 */
using System;
using System.Text;
using System.Linq;
using System.Text;


namespace TaldaLia.FTDI
{
    public class FtdiDongle
    {
        /// <summary>
        /// Filled by FT_OpenEx through ref; 0 means no device is held, which Close checks before
        /// calling the driver.
        /// </summary>
        private uint ftHandle;

        public FtdiDongle()
        {
            ftHandle = 0;
        }

        public FtdiWrapper.FT_STATUS Open()
        {
            unsafe
            {
                // open by description
                string name = "MELTAFEN Dongle";
                // The name is turned into ASCII bytes and pinned with fixed so the native call
                // gets a pointer that cannot move during the call.
                byte[] ftName = new System.Text.ASCIIEncoding().GetBytes(name);
                fixed (byte* pName = ftName)
                {
                    FtdiWrapper.FT_STATUS status = FtdiWrapper.FT_OpenEx(pName, FtdiWrapper.FT_OPEN_BY_DESCRIPTION, ref ftHandle);
                    // The settings calls below return statuses that are not checked, so the caller
                    // only ever sees the result of the open itself.
                    if (status == FtdiWrapper.FT_STATUS.FT_OK)
                    {
                        // reset
                        FtdiWrapper.FT_ResetDevice(ftHandle);

                        // default settings
                        FtdiWrapper.FT_SetBaudRate(ftHandle, 115200);
                        FtdiWrapper.FT_SetDataCharacteristics(ftHandle, FtdiWrapper.FT_DATA_BITS_8, FtdiWrapper.FT_STOP_BITS_1, FtdiWrapper.FT_PARITY_NONE);
                        FtdiWrapper.FT_SetFlowControl(ftHandle, FtdiWrapper.FT_FLOW_NONE, 0, 0);
                        FtdiWrapper.FT_SetLatencyTimer(ftHandle, 2);
                        FtdiWrapper.FT_SetTimeouts(ftHandle, 100, 100);
                    }
                    return (status);
                }
            }
        }

        public FtdiWrapper.FT_STATUS Close()
        {
            FtdiWrapper.FT_STATUS status = FtdiWrapper.FT_STATUS.FT_OK;
            // A Close without Open, or a second Close, returns FT_OK without a native call.
            if (ftHandle != 0)
            {
                status = FtdiWrapper.FT_Close(ftHandle);
                // The handle is cleared even when FT_Close reported an error, so later calls will
                // not reuse it.
                ftHandle = 0;
            }
            return (status);
        }

        public FtdiWrapper.FT_STATUS Write(byte[] writeBuffer, uint bytesToWrite)
        {
            uint bytesWritten = 0;
            unsafe
            {
                fixed (byte* pBuffer = writeBuffer)
                {
                    // The count actually written ends up in a local and is dropped, so callers
                    // only learn the status.
                    return (FtdiWrapper.FT_Write(ftHandle, pBuffer, bytesToWrite, ref bytesWritten));
                }
            }
        }

        // returns FT_STATUS and fills bytes read
        public FtdiWrapper.FT_STATUS Read(byte[] readBuffer, uint bytesToRead, out uint bytesRead)
        {
            bytesRead = 0;
            unsafe
            {
                fixed (byte* pBuffer = readBuffer)
                {
                    // The request is clamped to the buffer length, so the driver cannot write past
                    // readBuffer; with 300 bytes queued and a 255-byte buffer, 255 are read.
                    return (FtdiWrapper.FT_Read(ftHandle, pBuffer, (uint)Math.Min((long)readBuffer.Length, (long)bytesToRead), ref bytesRead));
                }
            }
        }

        public FtdiWrapper.FT_STATUS SetBaudRate(uint dwBaudRate)
        {
            return FtdiWrapper.FT_SetBaudRate(ftHandle, dwBaudRate);
        }

        public FtdiWrapper.FT_STATUS Purge(uint dwMask)
        {
            return FtdiWrapper.FT_Purge(ftHandle, dwMask);
        }

        public FtdiWrapper.FT_STATUS Reset()
        {
            return FtdiWrapper.FT_ResetDevice(ftHandle);
        }

        public FtdiWrapper.FT_STATUS GetStatus(out uint rxBytes, out uint txBytes)
        {
            uint pdwEventsDummy = 0;
            uint rxBytesDummy = 0;
            uint txBytesDummy = 0;
            // The queue counts are read into locals and then copied to the out parameters, and the
            // event flags are dropped.
            FtdiWrapper.FT_STATUS status = FtdiWrapper.FT_GetStatus(ftHandle, ref rxBytesDummy, ref txBytesDummy, ref pdwEventsDummy);
            rxBytes = rxBytesDummy;
            txBytes = txBytesDummy;
            return (status);
        }
    }
}
