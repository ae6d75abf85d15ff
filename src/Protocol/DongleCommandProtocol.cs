using log4net;
using TaldaLia.FTDI;
using System;
using System.Reflection;

namespace TaldaLia.Protocol
{
    /// <summary>
    /// Every constructed instance, not just the one from Instance(), subscribes to UsartProtocol,
    /// so each one receives every dongle command.
    /// </summary>
    public class DongleCommandProtocol
    {
        public enum DC_COMMAND
        {
            DC_ERROR            = 0x00,
            DC_MODE             = 0x01,
            DC_MACADR           = 0x02,
            DC_WLINK_POWER      = 0x03,
            DC_GET_STATUS       = 0x04,		//Request and receive the Dongle status
            DC_WLINK_MAC        = 0x05,
            DC_WLINK_CHANNEL    = 0x06,
            DC_MELTAFEN_ADD_IND      = 0x07,		//Dongle gives info that a new Meltafen is connected
            DC_MELTAFEN_REMOVE_IND   = 0x08,		//Dongle gives info that a meltafen is not connected anymore
            DC_MELTAFEN_MODE_CONFIG  = 0x09,		//Config: The dongle sends the mode on a timing scheme request
            DC_MELTAFEN_MODE_REQ     = 0x0A,		//Request: The test app requests a specific mode of a specific Meltafen
            DC_MELTAFEN_MODE_IND     = 0x0B,		//Information: The dongle sends the mode of a new Meltafen
            DC_UPDATE_FAST      = 0x0D,     //Launch the DC/MELTAFEN Update to fast memory
        }

        public enum DcModeConfigParameters
        {
            DC_MODE_SEND_NONE = 0,
            DC_MODE_SEND_MODE = 1,
        }

        private const byte DC_COMMAND_POSTION = 0;
        private const byte DC_COMMAND_SIZE = 1;
        /// <summary>
        /// The frame is one command byte followed by the data, so the data starts at index 1.
        /// </summary>
        private const byte DC_DATA_START_POSITION = DC_COMMAND_POSTION + DC_COMMAND_SIZE;
        private const byte DC_DATA_SIZE = 4;
        
        // Member fields
        private static DongleCommandProtocol uniqueInstance = null;

        #region Data

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Data
                
        public event ReceiveDcCommandDelegate ReceiveDcCommandEvent;

        public static DongleCommandProtocol Instance()
        {
            if (uniqueInstance == null)
            {
                uniqueInstance = new DongleCommandProtocol();
            }

            return uniqueInstance;
        }

        public DongleCommandProtocol()
        {
            UsartProtocol.Instance().ReceiveDongleCommandEvent  += new UsartProtocol.ReceivedDongleCommandDelegate(ReceiveDongleCommandHandler);
                        
        }
        public bool Send(FTDI.FtdiDriver driver, DC_COMMAND command, byte[] data, byte data_len)
        {   
            // The buffer holds data_len + 1 bytes; for example, data_len 4 gives 5 bytes. data may
            // be at most data_len bytes long, or CopyTo throws. When data is null, the data bytes
            // stay zero.
            byte[] buffer = new byte[DC_COMMAND_SIZE + data_len];

            buffer[DC_COMMAND_POSTION] = (byte)command;
            if (data != null)
            {
                data.CopyTo(buffer, DC_DATA_START_POSITION);
            }

            return UsartProtocol.Instance().Send(ref driver, UsartProtocol.USART_PROTOCOL.USART_PROTOCOL_DONGLE, buffer, (byte)buffer.GetLength(0), false); 
        }

        private void ReceiveDongleCommandHandler(uint timeStamp, byte[] data, byte offset, byte length)
        {
            // The byte at offset is the command and the rest are parameters, so length must be at
            // least 1.
            byte[] parameter = new byte[length - 1];
            Array.Copy(data, offset + 1, parameter, 0, parameter.Length);

            if (ReceiveDcCommandEvent != null) { ReceiveDcCommandEvent(timeStamp, (DongleCommandProtocol.DC_COMMAND)data[offset], parameter, (byte)(length-1)); }                       
        }

        public delegate void ReceiveDcCommandDelegate(uint timeStamp, DC_COMMAND command, byte[] parameter, byte parameterLength);
    }
}
