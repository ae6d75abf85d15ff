/*
 * Frames LLC messages for sending through a UsartProtocol and turns received LLC frames into
 * events. Send builds a fixed 28-byte frame: one message-type byte, a four-byte big-endian MAC
 * address, then up to 23 payload bytes. It hands that frame to UsartInstance under the LLC
 * protocol id. The constructor subscribes to UsartProtocol's two LLC receive events, so incoming
 * frames reach ReceiveLlcEvent or ReceiveLlcEventTester with the type, the MAC and the payload's
 * offset and length past the 5-byte header. Instance creates one shared object on its first call.
 */
using System;
using log4net;
using TaldaLia.FTDI;
using System.Reflection;

namespace TaldaLia.Protocol
{
    public class LlcProtocol
    {
     
        //LLC MessageTypes
        public enum LlcMessageTypes
        {
            MeltafenMonOutput            = 0x00,
            MeltafenMonInput             = 0x01,
            PingReq                 = 0x02,
            /// <summary>
            /// This has the same numeric value as MeltafenMonInput, so a received type byte of 0x01
            /// compares equal to both members.
            /// </summary>
            PingInd                 = 0x01,
            UpgradeStart            = 0xE2,
            UpgradeStartAck         = 0xE3,
            UpgradeData             = 0xE4,
            UpgradeDataAck          = 0xE5,
            UpgradeFinished         = 0xE6,
            UpgradeFinishedAck      = 0xE7,
            UpgradeAbort            = 0xE8,
            BinaryStart             = 0xE9,			//new for dongle access
            BinaryStartAck          = 0xEA,			//new for dongle access
            BinaryData              = 0xEB,			//new for dongle access
            BinaryDataAck           = 0xEC,			//new for dongle access
            BinaryFinished          = 0xED,			//new for dongle access
            BinaryFinishedAck       = 0xEE,			//new for dongle access
            BinaryAbort             = 0xEF,			//new for dongle access

        }

        // External size constants
        public const byte LLC_HEADER_SIZE = 5;
        /// <summary>
        /// Payload capacity per frame; with the header it gives the 28-byte buffer that Send always
        /// transmits.
        /// </summary>
        public const byte LLC_DATA_SIZE = 23;

        // Internal size constants
        private const byte MESSAGE_TYPE_POSTION = 0;
        private const byte MESSAGE_TYPE_SIZE = 1;
        private const byte MACADR_POSITION = MESSAGE_TYPE_POSTION + MESSAGE_TYPE_SIZE;
        private const byte MACADR_SIZE = 4;
        /// <summary>
        /// Resolves to 0 + 1 + 4 = 5, the same value as LLC_HEADER_SIZE, which the receive handlers
        /// use to skip the header.
        /// </summary>
        private const byte DATA_POSITION = MACADR_POSITION + MACADR_SIZE;

        // Member fields
        private static LlcProtocol uniqueInstance = null;
        /// <summary>
        /// Target of every Send; the constructor points it at the UsartProtocol singleton, and the
        /// setter can replace it.
        /// </summary>
        private UsartProtocol usartInstance;

        #region Data

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Data
                 
        public event ReceiveLlcEventDelegate ReceiveLlcEvent;
        public event ReceiveLlcEventDelegate ReceiveLlcEventTester;

        public static LlcProtocol Instance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new LlcProtocol();
            }

            return uniqueInstance;
        }

        public UsartProtocol UsartInstance
        {
            get { return usartInstance; }
            set { usartInstance = value; }
        }

        public LlcProtocol()
        {
            // Each constructed LlcProtocol adds its own handlers, so every instance raises its
            // events for every LLC frame.
            UsartProtocol.Instance().ReceiveLlcCommandEvent += new UsartProtocol.ReceiveLlcCommandDelegate(ReceiveLlcCommandHandler);
            UsartProtocol.Instance().ReceiveLlcCommandEventTester += new UsartProtocol.ReceiveLlcCommandDelegate(ReceiveLlcCommandHandlerTester);
            UsartInstance = UsartProtocol.Instance();
        }

        /// <summary>
        /// The whole 28-byte buffer is sent whatever upperLayerDataLength says, and unused payload
        /// bytes stay zero. Example: a 3-byte payload still goes out as 28 bytes, with bytes 8 to
        /// 27 zero.
        /// </summary>
        public bool Send(FTDI.FtdiDriver driver, uint macAdr, LlcMessageTypes messageType, byte[] upperLayerData, byte upperLayerDataLength, bool tester)
        {
            byte[] buffer = new byte[LLC_HEADER_SIZE + LLC_DATA_SIZE];


            // Only the length argument is checked. CopyTo below copies the whole array, so an
            // array longer than 23 bytes makes CopyTo throw ArgumentException, and a null array
            // throws.
            if (upperLayerDataLength > LLC_DATA_SIZE)
            {
                throw new Exception("upperLayerDataLenght > LLC_DATA_SIZE, llcprotocol.send()");
            }

            buffer[MESSAGE_TYPE_POSTION] = (byte)messageType;
            // Writes the MAC at bytes 1 to 4, most significant byte first.
            MacAddrToByteArray(macAdr, buffer, MACADR_POSITION);
            upperLayerData.CopyTo(buffer, DATA_POSITION);

            return UsartInstance.Send(ref driver, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_LLC, buffer, (byte)buffer.GetLength(0), tester);
        }
        

        private void ReceiveLlcCommandHandler(uint timeStamp, byte[] data, byte offset, byte length)
        {
            // The MAC follows the type byte and occupies data[offset+1] to data[offset+4].
            uint macAddr = (uint)ByteArrayToMacAddr(data, (int)offset + 1);

            // Passes the whole receive buffer and moves the window past the header. Example: with
            // offset 3 and length 12, the payload starts at 8 and is 7 bytes long. A length under
            // 5 wraps in the byte cast, so 3 gives 254.
            if (ReceiveLlcEvent != null) { ReceiveLlcEvent(timeStamp, macAddr, (LlcProtocol.LlcMessageTypes)data[offset], data, (byte)(offset + LLC_HEADER_SIZE), (byte)(length - LLC_HEADER_SIZE)); }
            else
            {
                // With no subscriber the frame is dropped after this warning.
                log.Warn("ReceiveLlcCommandHandler : no event receiver registered");
            }
        }
        private void ReceiveLlcCommandHandlerTester(uint timeStamp, byte[] data, byte offset, byte length)
        {
            // The tester path reports this constant MAC and does not read the address bytes.
            uint macAddr = 0xAFAFAFAF;

            if (ReceiveLlcEventTester != null) { ReceiveLlcEventTester(timeStamp, macAddr, (LlcProtocol.LlcMessageTypes)data[offset], data, (byte)(offset + LLC_HEADER_SIZE), (byte)(length - LLC_HEADER_SIZE)); }
            else
            {
                log.Warn("ReceiveLlcCommandHandler : no event receiver registered");
            }
        }

        /// <summary>
        /// Big-endian encoding, so 0x12345678 becomes 12 34 56 78 starting at dataOffset.
        /// </summary>
        private void MacAddrToByteArray(uint input, byte[] data, int dataOffset)
        {
            data[dataOffset + 3] = (byte)(input >> 0);
            data[dataOffset + 2] = (byte)(input >> 8);
            data[dataOffset + 1] = (byte)(input >> 16);
            data[dataOffset + 0] = (byte)(input >> 24);
        }

        /// <summary>
        /// Inverse of MacAddrToByteArray, so bytes 12 34 56 78 give 0x12345678.
        /// </summary>
        public uint ByteArrayToMacAddr(byte[] data, int dataOffset)
        {
            return (uint)(((uint)data[dataOffset + 0] << 24) |
                          ((uint)data[dataOffset + 1] << 16) |
                          ((uint)data[dataOffset + 2] << 8) |
                          ((uint)data[dataOffset + 3] << 0));
        }

        /// <summary>
        /// data is the full receive buffer, and offset and length locate the payload within it, not
        /// the frame.
        /// </summary>
        public delegate void ReceiveLlcEventDelegate(uint timeStamp, uint macAddr, LlcMessageTypes messageType, byte[] data, byte offset, byte length);
    }
}
