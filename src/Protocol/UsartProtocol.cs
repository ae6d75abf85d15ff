/*
 * Frames and unframes byte packets exchanged with the dongle and the tester over HID or an FTDI
 * serial link. Send wraps a payload in an 8-byte header (0xAA start byte, payload size, protocol
 * id, pad, zero timestamp). It writes by HID when a device is connected and otherwise through the
 * given FtdiDriver; tester payloads go out unframed. OnReceiveHandler is fed by both the FTDI and
 * HID receive events. It appends bytes to one shared buffer under a lock, cuts out each complete
 * frame, raises the event for its protocol id and shifts the rest forward. Handlers see the live
 * buffer, so they must copy their bytes before returning.
 */
using System;
using System.Collections.Generic;
using TaldaLia.FTDI;
using TaldaLia.Auxiliary;
using log4net;
using System.Reflection;

namespace TaldaLia.Protocol
{
    public class UsartProtocol
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static UsartProtocol uniqueInstance = null;

        public delegate void ReceivedDongleCommandDelegate(uint timeStamp, byte[] data, byte offset, byte length);
        public event ReceivedDongleCommandDelegate ReceiveDongleCommandEvent;

        public delegate void ReceiveLlcCommandDelegate(uint timeStamp, byte[] data, byte offset, byte length);
        public event ReceiveLlcCommandDelegate ReceiveLlcCommandEvent;
        public event ReceiveLlcCommandDelegate ReceiveLlcCommandEventTester;

        public delegate void ReceivedMeltafenMonCommandDelegate(uint timeStamp, byte[] data, byte offset, byte length);
        public event ReceivedMeltafenMonCommandDelegate ReceiveMeltafenMonCommandEvent;

        /// <summary>
        /// receiveBufferIndex counts the pending bytes, which always start at index 0 of this
        /// array.
        /// </summary>
        private byte[] receiveBufferData;
        private int receiveBufferIndex;
        /// <summary>
        /// Pending bytes may not exceed 1024; OnReceiveHandler throws rather than grow the buffer.
        /// </summary>
        private const int USART_RECEIVE_BUFFER_SIZE = 1024;
        private const byte USART_SOH = 0xAA;
        private const byte USART_SOH_POSITION = 0;
        private TaldaLia.HID.HidWrapper hidInstance;
        /// <summary>
        /// Header layout: [0] start byte 0xAA, [1] payload size, [2] protocol id, [3] pad, [4..7]
        /// little-endian timestamp, payload from [8]. A single size byte limits a payload to 255
        /// bytes.
        /// </summary>
        public const byte USART_HEADER_SIZE = 8;
        private const byte USART_SIZE_POSITION = (USART_SOH_POSITION + 1);
        private const byte USART_PROTOCOL_POSTION = (USART_SIZE_POSITION + 1);
        private const byte PAD_BYTE = 0;
        private const byte USART_PAD_POSITION = (USART_PROTOCOL_POSTION +1);
        private const byte TIMESTAMP_START_POSTION = (USART_PAD_POSITION+1);
        private const byte USART_DATA_START_POSITION = (TIMESTAMP_START_POSTION + 4);

        /// <summary>
        /// Send writes these four zero bytes as the timestamp of every outgoing frame.
        /// </summary>
        private byte[] dummyTimestamp = { 0,0,0,0 };

        /// <summary>
        /// Protocol id at header byte 2. The receiver dispatches LLC, DONGLE and NBVMON frames;
        /// ALIVE, SNIFFER and unknown ids are only logged and then discarded.
        /// </summary>
        public enum USART_PROTOCOL
        {
            USART_PROTOCOL_ALIVE = 0x08,
            USART_PROTOCOL_SNIFFER = 0x09,
            USART_PROTOCOL_NBVMON = 0x0A,
            USART_PROTOCOL_DONGLE = 0x0B,
            USART_PROTOCOL_LLC = 0x0C
        }

        /// <summary>
        /// Creates the object on the first call, which also hooks it to both receive sources; later
        /// calls return that same object.
        /// </summary>
        public static UsartProtocol Instance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new UsartProtocol();
            }

            return uniqueInstance;
        }

        public HID.HidWrapper HidInstance
        {
            get { return hidInstance; }
            set { hidInstance = value; }
        }

        /// <summary>
        /// The FTDI and HID receive events feed the same handler and buffer, so bytes from both
        /// sources end up in one stream.
        /// </summary>
        public UsartProtocol()
        {
            ResetReceiveBuffer();
            FtdiDriver.Instance().ReceiveEvent += new FtdiDriver.ReceiveDelegate(this.OnReceiveHandler);
            TaldaLia.HID.HidWrapper.Instance().DataReceived += new HID.HidWrapper.dataReceivedEvent(this.OnReceiveHandler);
            HidInstance = TaldaLia.HID.HidWrapper.Instance();
        }

        /// <summary>
        /// Returns whether the write succeeded. For the tester, upperLayerData is written whole and
        /// unframed, and false comes back when no tester is connected. Otherwise the framed packet
        /// goes by HID if connected, else through driver. A HID write that throws yields false.
        /// Example: a 22-byte NBVMON payload makes a 30-byte frame AA 16 0A 00 00 00 00 00 followed
        /// by the payload.
        /// </summary>
        public bool Send(ref FtdiDriver driver, USART_PROTOCOL protocol, byte[] upperLayerData, byte upperLayerDataLength, bool tester)
        {
            // Sized for header plus payload; it is filled only on the non-tester path.
            byte[] data = new byte[USART_HEADER_SIZE + upperLayerDataLength];
            
            bool retval = false;

            if (tester == false)
            {
                data[USART_SOH_POSITION] = USART_SOH;
                data[USART_SIZE_POSITION] = upperLayerDataLength;
                data[USART_PROTOCOL_POSTION] = (byte)protocol;
                data[USART_PAD_POSITION] = PAD_BYTE;
                dummyTimestamp.CopyTo(data, TIMESTAMP_START_POSTION);
                // Copies just upperLayerDataLength bytes, so a longer upperLayerData is cut short;
                // this is why MeltafenMon frames sent to the dongle lose their LRC.
                Array.Copy(upperLayerData, 0, data, USART_DATA_START_POSITION, upperLayerDataLength);
            }

            if(tester)
            {
                if (HidInstance.HidDriverInstanceTester.DeviceConnected)
                 {
                     try
                     {
                         HidInstance.WriteTester(upperLayerData);
                         retval = true;
                     }
                    catch
                     {
                         retval = false;
                     }
                 }
                else
                {
                return false;
                }
            }
            else if (HidInstance.DeviceConnected)
            {
                try
                {
                    HidInstance.Write(data);
                    retval = true;
                }
                catch
                {
                    retval = false;
                }
            }
            else
            { 
            // With no HID device connected, the framed packet goes out through the FTDI driver and
            // that call's result is returned.
            return driver.Send(data, (uint)data.Length);}
            return retval;
        }

        /// <summary>
        /// Allocates a new zeroed buffer, which drops every pending byte.
        /// </summary>
        private void ResetReceiveBuffer()
        {
            receiveBufferData = new byte[USART_RECEIVE_BUFFER_SIZE];
            receiveBufferIndex = 0;
        }

        /// <summary>
        /// Called for every received chunk from either source; the lock stops the two sources from
        /// interleaving buffer updates.
        /// </summary>
        private void OnReceiveHandler(byte[] data, byte offset, byte length)
        {
            uint timeStamp = 0;
            lock (this)
            {
                // A chunk that would push pending bytes past 1024 throws; it is not appended, and
                // the bytes already buffered remain.
                if ((receiveBufferIndex + length) > receiveBufferData.Length)
                {
                    throw new System.Exception("USART: Receive Buffer Overflow!");
                }
                Array.Copy(data, offset, receiveBufferData, receiveBufferIndex, length);
                receiveBufferIndex += length;

                bool packetFound;
                // Repeats while whole frames keep being cut, so a chunk holding several frames
                // dispatches all of them. An incomplete frame ends the loop and waits for more
                // bytes.
                do
                {
                    packetFound = false;
                    if (receiveBufferIndex >= USART_HEADER_SIZE)
                    {
                        if (receiveBufferData[USART_SOH_POSITION] == USART_SOH)
                        {
                            // Full frame length is header plus size byte. Example: size 0x16 gives
                            // 30, so with 35 bytes pending one frame is dispatched. Then 5 bytes
                            // move to the front, and the loop stops because 5 is below 8.
                            int protocollLength = USART_HEADER_SIZE + receiveBufferData[USART_SIZE_POSITION];
                            if (receiveBufferIndex >= protocollLength)
                            {
                                // Timestamp from bytes 4..7, little-endian.
                                timeStamp = ByteArrayHelper.ReadUInt32LittleEndian(receiveBufferData, 4);
                            // found complete packet, parse data
                            switch (receiveBufferData[USART_PROTOCOL_POSTION])
                            {
                                // Each event gets the live buffer, offset 8 and the size byte. The
                                // buffer is shifted right afterwards, so handlers must copy
                                // whatever they keep.
                                case (byte)UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_LLC:
                                    if (this.ReceiveLlcCommandEvent != null)
                                    {
                                        this.ReceiveLlcCommandEvent(timeStamp, receiveBufferData, UsartProtocol.USART_HEADER_SIZE, receiveBufferData[UsartProtocol.USART_SIZE_POSITION]);
                                    }
                                    break;

                                case (byte)UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE:
                                    if (this.ReceiveDongleCommandEvent != null)
                                    {
                                        this.ReceiveDongleCommandEvent(timeStamp, receiveBufferData, UsartProtocol.USART_HEADER_SIZE, receiveBufferData[UsartProtocol.USART_SIZE_POSITION]);
                                    }
                                    break;

                                case (byte)UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_NBVMON:
                                    if (this.ReceiveMeltafenMonCommandEvent != null)
                                    {
                                        this.ReceiveMeltafenMonCommandEvent(timeStamp, receiveBufferData, UsartProtocol.USART_HEADER_SIZE, receiveBufferData[UsartProtocol.USART_SIZE_POSITION]);
                                    }
                                    break;
                                case (byte)UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_ALIVE:
                                    log.Info("Protocol " + receiveBufferData[USART_PROTOCOL_POSTION].ToString() + " not yet supported, UsartProtocol.OnReceiveEvent()");
                                    break;

                                case (byte)UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_SNIFFER:
                                                log.Info("Protocol " + receiveBufferData[USART_PROTOCOL_POSTION].ToString() + " not yet supported, UsartProtocol.OnReceiveEvent()");
                                    break;

                                default:
                                    log.Info("Protocol " + receiveBufferData[USART_PROTOCOL_POSTION].ToString() + " not yet supported, UsartProtocol.OnReceiveEvent()");
                                    break;
                            }

                            // Moves the bytes after the frame down to index 0, so that any next
                            // frame starts at the start-byte position.
                            if (receiveBufferIndex > protocollLength)
                            {
                                for (int i = 0; i < (receiveBufferIndex - protocollLength); i++)
                                {
                                    receiveBufferData[i] = receiveBufferData[protocollLength + i];
                                }
                                        receiveBufferIndex -= protocollLength;
                            }
                            else
                            {
                                receiveBufferIndex = 0;
                            }
                                packetFound = true;
                            }
                        }
                       else if (receiveBufferData[USART_SOH_POSITION] == 0x01)
                    {
                        // Frames starting with 0x01 use the same size byte and length rule but
                        // read the timestamp from bytes 3..6. They go only to the tester event,
                        // with offset 8 and the length from byte 1.
                        int protocollLength = USART_HEADER_SIZE + receiveBufferData[USART_SIZE_POSITION];
                        if (receiveBufferIndex >= protocollLength)
                        {
                            timeStamp = ByteArrayHelper.ReadUInt32LittleEndian(receiveBufferData, 3);
                            if (this.ReceiveLlcCommandEventTester != null)
                            {
                                this.ReceiveLlcCommandEventTester(timeStamp, receiveBufferData, 8, receiveBufferData[1]);
                            }
                            if (receiveBufferIndex > protocollLength)
                            {
                                for (int i = 0; i < (receiveBufferIndex - protocollLength); i++)
                                {
                                    receiveBufferData[i] = receiveBufferData[protocollLength + i];
                                }
                                receiveBufferIndex -= protocollLength;
                            }
                            else
                            {
                                receiveBufferIndex = 0;
                            }
                            packetFound = true;
                        }
                    }
                    else
                        {
                            // Error in Protocol, ResetBuffer
                            ResetReceiveBuffer();
                        }
                    }
                } while (packetFound);
            }
        }
    }
}
