using System;

using static TaldaLia.Device.BeaconInformation;
using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Writes the device region as a one-byte value under parameter id 6.
    /// </summary>
    class CommandSetDeviceRegion : CommandMeltafenMon
    {
        #region private members
        private Device.DeviceType Region { get; set; }
        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to write the region of the device.
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="region">New region of the device</param>
        public CommandSetDeviceRegion(UInt32 macAdr, Device.DeviceType region) :
            base(macAdr)
        {
            this.Region = region;
        }
        #endregion

        #region command execution and receive result methods
        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            Byte[] parameter = new Byte[5];
            // A new byte array is already zeroed, and every byte is then set explicitly, so this
            // call changes nothing.
            parameter.Initialize();
            // Id 6 is sent as 0x06, 0x00 in bytes 0 and 1.
            UInt16 parameter2write = 6;
            parameter[3] = 0;
            parameter[2] = 0;
            parameter[1] = (Byte)(parameter2write >> 8);
            parameter[0] = (Byte)(parameter2write);
            parameter[4] = (Byte)Region;
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_PARAMETER_WRITE, parameter);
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
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false;
            }
            // Has to match the id in Send, because the reply is recognised only by the echoed id
            // in bytes 0 and 1.
            var test = 6;
            if ((parameter[0] != (byte)test) || (parameter[1] != (byte)(test >> 8)))
            {
                return false;
            }
            commandResult = Result.Success;
            return true;
        }
        #endregion
    }
}
