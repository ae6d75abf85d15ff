using System;

using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
	/// <summary>
	/// Class to send MeltafenMon command 'Write Parameter' to set the auto revert to send mode of a beacon.
	/// </summary>
	class CommandMeltafenMonSetAutoRevertToSendMode : CommandMeltafenMon
	{
        #region private members
        private Device.BeaconConfig.AutoRevertToSend _autoRevertToSendMode;
		#endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to set the current auto revert to send mode
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="autoRevertToSendMode">The new auto revert to send mode</param>
        public CommandMeltafenMonSetAutoRevertToSendMode(UInt32 macAdr, Device.BeaconConfig.AutoRevertToSend autoRevertToSendMode) :
            base(macAdr)
        {
            this._autoRevertToSendMode = autoRevertToSendMode;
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
			// Parameter id 834 = 0x0342, sent low byte first as 0x42, 0x03 in bytes 0 and 1.
			// Receive checks the same id, so both places must change together.
			UInt16 parameter2write = 834;
			parameter[3] = 0;
			parameter[2] = 0;
			parameter[1] = (Byte)(parameter2write >> 8);
			parameter[0] = (Byte)(parameter2write);
			// The enum value is sent as a single byte, so only values 0..255 reach the device
			// unchanged.
			parameter[4] = (Byte)_autoRevertToSendMode;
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
			// A write reply counts only if it echoes this parameter id, so replies to other
			// parameter writes are not taken as this command's result.
			UInt16 test = 834;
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
