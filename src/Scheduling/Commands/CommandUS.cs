using System;

using TaldaLia.Device;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Class to start the download of Firmware Data to a beacon.
    /// </summary>
    class CommandUS : CommandMeltafenMon
    {
        #region private members
        private BeaconFirmware firmware;
        /// <summary>
        /// Counts the TC_BOOT_START replies seen so far; it starts at 0 for each new command
        /// instance.
        /// </summary>
        private int counter;
        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to start the download of Firmware Data
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="fw">firmware to be downloaded</param>
        public CommandUS(UInt32 macAdr, BeaconFirmware fw) :
            base(macAdr)
        {
            this.firmware = fw;
            counter = 0;
        }
        #endregion

        #region command execution and receive result methods

        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            // Bytes 0..3 are fixed 0xCC. They are followed by the load address and image size as
            // little-endian UInt32 values, the CRC16 low byte first, and the two fixed bytes 0x00,
            // 0x01. Total length is 16 bytes.
            Byte[] parameter =
            {
                0xCC,
                0xCC,
                0xCC,
                0xCC,
                (byte) ((firmware.m_BupHeader.nImageLoadAddress_0 >>  0) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageLoadAddress_0 >>  8) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageLoadAddress_0 >> 16) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageLoadAddress_0 >> 24) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageSize_0        >>  0) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageSize_0        >>  8) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageSize_0        >> 16) & 0xFF),
                (byte) ((firmware.m_BupHeader.nImageSize_0        >> 24) & 0xFF),
                (byte) (firmware.m_BupHeader.nCRC16_0 & 0xFF),
                (byte) ((firmware.m_BupHeader.nCRC16_0 >> 8) & 0xFF),
                (byte) 0x00,
                (byte) 0x01,
            };
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_BOOT_START, parameter);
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
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_BOOT_START)
            {
                return false;
            }

            // TL32 running with old interface (does need additional BupStart after boot load is finished)
            if(counter == 0)
            {
                commandResult = Result.None;
                counter++;
                return false;
            }

            commandResult = Result.Success;
            return true;
        }

        #endregion

    }
}
