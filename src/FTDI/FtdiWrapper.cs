using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace TaldaLia.FTDI
{
    /// <summary>
    /// P/Invoke layer over FTDI's D2XX library (ftd2xx.dll on Windows, libftd2xx.so elsewhere).
    /// Status codes, constants and argument types are those of FTDI's D2XX programmer's guide.
    /// Where the library is not installed, the first call throws DllNotFoundException.
    /// The callers keep a device handle as a uint. The native FT_HANDLE is a pointer, which does
    /// not fit a uint in a 64-bit process, so FT_OpenEx hands out a number of its own for each
    /// opened device (never 0) and the other calls look the native handle up by it. An unknown
    /// number is passed on as a null handle, which D2XX answers with FT_INVALID_HANDLE.
    /// </summary>
    public static class FtdiWrapper
    {
        private const string ftd2xx = "ftd2xx";

        /// <summary>
        /// D2XX status codes.
        /// </summary>
        public enum FT_STATUS : uint
        {
            FT_OK = 0,
            FT_INVALID_HANDLE = 1,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3,
            FT_IO_ERROR = 4,
            FT_INSUFFICIENT_RESOURCES = 5,
            FT_INVALID_PARAMETER = 6,
            FT_INVALID_BAUD_RATE = 7,
            FT_DEVICE_NOT_OPENED_FOR_ERASE = 8,
            FT_DEVICE_NOT_OPENED_FOR_WRITE = 9,
            FT_FAILED_TO_WRITE_DEVICE = 10,
            FT_EEPROM_READ_FAILED = 11,
            FT_EEPROM_WRITE_FAILED = 12,
            FT_EEPROM_ERASE_FAILED = 13,
            FT_EEPROM_NOT_PRESENT = 14,
            FT_EEPROM_NOT_PROGRAMMED = 15,
            FT_INVALID_ARGS = 16,
            FT_NOT_SUPPORTED = 17,
            FT_OTHER_ERROR = 18,
            FT_DEVICE_LIST_NOT_READY = 19
        }

        // FT_OpenEx flags
        public const uint FT_OPEN_BY_DESCRIPTION = 2;

        // FT_SetDataCharacteristics values
        public const byte FT_DATA_BITS_8 = 8;
        public const byte FT_STOP_BITS_1 = 0;
        public const byte FT_PARITY_NONE = 0;

        // FT_SetFlowControl values
        public const ushort FT_FLOW_NONE = 0x0000;

        #region Handles

        private static readonly Dictionary<uint, IntPtr> handles = new Dictionary<uint, IntPtr>();
        private static uint lastHandle = 0;

        private static IntPtr NativeHandle(uint ftHandle)
        {
            lock (handles)
            {
                IntPtr nativeHandle;
                return handles.TryGetValue(ftHandle, out nativeHandle) ? nativeHandle : IntPtr.Zero;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// pArg1 points to the zero-terminated description (with FT_OPEN_BY_DESCRIPTION). On
        /// FT_OK, ftHandle receives the handle for the other calls; otherwise it is left as is.
        /// </summary>
        public static unsafe FT_STATUS FT_OpenEx(byte* pArg1, uint dwFlags, ref uint ftHandle)
        {
            IntPtr nativeHandle;
            FT_STATUS status = Native.FT_OpenEx(pArg1, dwFlags, out nativeHandle);
            if (status == FT_STATUS.FT_OK)
            {
                lock (handles)
                {
                    lastHandle++;
                    handles[lastHandle] = nativeHandle;
                    ftHandle = lastHandle;
                }
            }
            return status;
        }

        /// <summary>
        /// The handle is forgotten whatever the result.
        /// </summary>
        public static FT_STATUS FT_Close(uint ftHandle)
        {
            FT_STATUS status = Native.FT_Close(NativeHandle(ftHandle));
            lock (handles)
            {
                handles.Remove(ftHandle);
            }
            return status;
        }

        public static FT_STATUS FT_ResetDevice(uint ftHandle)
        {
            return Native.FT_ResetDevice(NativeHandle(ftHandle));
        }

        public static FT_STATUS FT_SetBaudRate(uint ftHandle, uint dwBaudRate)
        {
            return Native.FT_SetBaudRate(NativeHandle(ftHandle), dwBaudRate);
        }

        public static FT_STATUS FT_SetDataCharacteristics(uint ftHandle, byte uWordLength, byte uStopBits, byte uParity)
        {
            return Native.FT_SetDataCharacteristics(NativeHandle(ftHandle), uWordLength, uStopBits, uParity);
        }

        public static FT_STATUS FT_SetFlowControl(uint ftHandle, ushort usFlowControl, byte uXon, byte uXoff)
        {
            return Native.FT_SetFlowControl(NativeHandle(ftHandle), usFlowControl, uXon, uXoff);
        }

        /// <summary>
        /// Latency timer in milliseconds.
        /// </summary>
        public static FT_STATUS FT_SetLatencyTimer(uint ftHandle, byte ucTimer)
        {
            return Native.FT_SetLatencyTimer(NativeHandle(ftHandle), ucTimer);
        }

        /// <summary>
        /// Read and write timeouts in milliseconds.
        /// </summary>
        public static FT_STATUS FT_SetTimeouts(uint ftHandle, uint dwReadTimeout, uint dwWriteTimeout)
        {
            return Native.FT_SetTimeouts(NativeHandle(ftHandle), dwReadTimeout, dwWriteTimeout);
        }

        public static unsafe FT_STATUS FT_Write(uint ftHandle, byte* lpBuffer, uint dwBytesToWrite, ref uint lpdwBytesWritten)
        {
            return Native.FT_Write(NativeHandle(ftHandle), lpBuffer, dwBytesToWrite, ref lpdwBytesWritten);
        }

        public static unsafe FT_STATUS FT_Read(uint ftHandle, byte* lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned)
        {
            return Native.FT_Read(NativeHandle(ftHandle), lpBuffer, dwBytesToRead, ref lpdwBytesReturned);
        }

        /// <summary>
        /// dwMask: 1 (FT_PURGE_RX), 2 (FT_PURGE_TX) or both.
        /// </summary>
        public static FT_STATUS FT_Purge(uint ftHandle, uint dwMask)
        {
            return Native.FT_Purge(NativeHandle(ftHandle), dwMask);
        }

        /// <summary>
        /// Bytes in the receive queue, bytes in the transmit queue and the event status.
        /// </summary>
        public static FT_STATUS FT_GetStatus(uint ftHandle, ref uint lpdwAmountInRxQueue, ref uint lpdwAmountInTxQueue, ref uint lpdwEventStatus)
        {
            return Native.FT_GetStatus(NativeHandle(ftHandle), ref lpdwAmountInRxQueue, ref lpdwAmountInTxQueue, ref lpdwEventStatus);
        }

        #endregion

        #region Native

        private static class Native
        {
            [DllImport(ftd2xx)]
            public static extern unsafe FT_STATUS FT_OpenEx(byte* pArg1, uint dwFlags, out IntPtr pHandle);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_Close(IntPtr ftHandle);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_ResetDevice(IntPtr ftHandle);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_SetBaudRate(IntPtr ftHandle, uint dwBaudRate);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_SetDataCharacteristics(IntPtr ftHandle, byte uWordLength, byte uStopBits, byte uParity);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_SetFlowControl(IntPtr ftHandle, ushort usFlowControl, byte uXon, byte uXoff);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_SetLatencyTimer(IntPtr ftHandle, byte ucTimer);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_SetTimeouts(IntPtr ftHandle, uint dwReadTimeout, uint dwWriteTimeout);

            [DllImport(ftd2xx)]
            public static extern unsafe FT_STATUS FT_Write(IntPtr ftHandle, byte* lpBuffer, uint dwBytesToWrite, ref uint lpdwBytesWritten);

            [DllImport(ftd2xx)]
            public static extern unsafe FT_STATUS FT_Read(IntPtr ftHandle, byte* lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_Purge(IntPtr ftHandle, uint dwMask);

            [DllImport(ftd2xx)]
            public static extern FT_STATUS FT_GetStatus(IntPtr ftHandle, ref uint lpdwAmountInRxQueue, ref uint lpdwAmountInTxQueue, ref uint lpdwEventStatus);
        }

        #endregion
    }
}
