using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to request Genaral Boot Configuration.
    /// </summary>
    public class CommandUC : CommandMeltafenMon
    {
        #region private members

        private uint m_nFlashAreaStartAddress = 0;
        private uint m_nFlashAreaSize = 0;
        private int m_nBootLoaderPassword = 0;
        private ushort m_nFlashPageSize = 0;
        private char m_nCodeBytesPerMessage;
        private int nHW_VERSION;
        private uint m_nHardwareVersion = 0;

        #endregion

        #region public properties

        /// <summary>
        /// Start Adress of the Flash Area
        /// </summary>
        public uint FlashAreaStartAddress
        {
            get { return m_nFlashAreaStartAddress; }
        }

        /// <summary>
        /// Size of the Flash Area
        /// </summary>
        public uint FlashAreaSize
        {
            get { return m_nFlashAreaSize; }
        }

        /// <summary>
        /// BootLoader Password
        /// </summary>
        public int BootLoaderPassword
        {
            get { return m_nBootLoaderPassword; }
        }

        /// <summary>
        /// Desired Size of a Flash Page
        /// If 0 then byte read-/write-operation are supported
        /// If 255 (=ALL_PAGES) then complete memory must be erased
        /// </summary>
        public UInt16 FlashPageSize
        {
            get { return m_nFlashPageSize; }
        }

        /// <summary>
        /// Desired Size of a BootLoaderSend Data Block
        /// </summary>
        public char CodeBytesPerMessage
        {
            get { return m_nCodeBytesPerMessage; }
        }

        /// <summary>
        /// Desired Hardware Version from Sw
        /// </summary>
        public int HwVersionFromSW
        {
            get { return nHW_VERSION; }
        }

        /// <summary>
        /// Desired Hardware Version from Pcb
        /// </summary>
        public uint HwVersionPCB
        {
            get { return m_nHardwareVersion; }
        }

        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to request Genaral Boot Configuration
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        public CommandUC(UInt32 macAdr) :
            base(macAdr)
        {
        }
        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            // The boot configuration request carries no parameters.
            byte[] parameter = new byte[0];
            
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_BOOT_CONFIGURATION, parameter);
        }

        /// <summary>
        /// Receives a Meltafen command
        /// In order to receive a command an instance of this class has to be created.
        /// </summary>
        /// <param name="meltafenMonCommand">MeltafenMon command</param>
        /// <param name="parameter">Received data bytes</param>
        /// <param name="parameterLength">length of the parameter</param>
        /// <returns>true, if the response is relevant for this command</returns>
        public override bool ReceiveMeltafenMonCommand(NBVMON_COMMAND meltafenMonCommand, Byte[] parameter, Byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_BOOT_CONFIGURATION)
            {
                return false;
            }
            // An empty reply is consumed but leaves the result at None and the configuration
            // fields unchanged.
            if (parameterLength == 0)
            {
                //Ignore empty messages
                commandResult = Result.None;
                return true;
            }
            // Fields start at byte 4. Bytes 4..15 hold three little-endian UInt32 values: start
            // address, size and password.
            m_nFlashAreaStartAddress = ByteArrayHelper.ReadUInt32LittleEndian(parameter, 4);
            m_nFlashAreaSize = ByteArrayHelper.ReadUInt32LittleEndian(parameter, 8);
            // Cast to int, so a password of 0x80000000 or above shows up as a negative number.
            m_nBootLoaderPassword = (int) ByteArrayHelper.ReadUInt32LittleEndian(parameter, 12);
            // Byte 16 counts pages in units of 256 bytes, for example 2 -> 512. Values up to 255
            // give at most 65280, so the mask never removes anything.
            m_nFlashPageSize = (UInt16)((parameter[16] * 256) & 0xffff);
            // Byte 17 is the block size used for TC_BOOT_DATA; it is stored as a char holding the
            // raw value 0..255.
            m_nCodeBytesPerMessage = (char)parameter[17];
            // Bytes 18 and 19 are single-byte hardware versions. A reply shorter than 20 bytes
            // throws here or earlier.
            nHW_VERSION = parameter[18];
            m_nHardwareVersion = parameter[19];
            commandResult = Result.Success;
            return true;
        }

        #endregion
    }
}
