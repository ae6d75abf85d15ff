/*
 * Asks the dongle for its status and collects four separate replies into properties: mode, radio
 * power, MAC setting and channel. The replies may arrive in any order, and only DC_ERROR or the
 * last missing reply completes the command.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandDCGetStatus : CommandDC
    {
        #region Properties

        /// <summary>
        /// Also an input: Send writes its current value as the request parameter, which is 0 unless
        /// set through Mode.
        /// </summary>
        private DongleConfig.Modes mode;
        public DongleConfig.Modes Mode
        {
            get { return mode; }

            set { mode = value; }
        }

        private DongleConfig.WlinkPowers wlinkPower;
        public DongleConfig.WlinkPowers WlinkPower
        {
            get { return wlinkPower; }

            set { wlinkPower = value; }
        }

        private DongleConfig.WlinkMacs wlinkMac;
        public DongleConfig.WlinkMacs WlinkMac
        {
            get { return wlinkMac; }

            set { wlinkMac = value; }
        }

        private DongleConfig.WlinkFrequencies wlinkFrequency;
        public DongleConfig.WlinkFrequencies WlinkFrequency
        {
            get { return wlinkFrequency; }

            set { wlinkFrequency = value; }
        }

        private DongleConfig.WlinkChannels wlinkChannel;
        public DongleConfig.WlinkChannels WlinkChannel
        {
            get { return wlinkChannel; }

            set { wlinkChannel = value; }
        }

        #endregion

        /// <summary>
        /// Each flag is set by the matching reply. A repeated reply of one kind sets its flag again
        /// and does not count twice.
        /// </summary>
        bool receivedMode;
        bool receivedPower;
        bool receivedMac;
        bool receivedChannel;


        public CommandDCGetStatus()
            : base()
        {

        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1] { 0xFF };
            byte param_length = 0;

            dcCommandParameters[0] = (byte)mode;
            param_length = (byte)dcCommandParameters.GetLength(0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_GET_STATUS, dcCommandParameters, param_length);
        }

        /// <summary>
        /// Properties filled by earlier replies stay set when the command ends with ErrorResponse
        /// or a timeout.
        /// </summary>
        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            // DC_ERROR ends the command at once, even after some replies have been stored.
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_MODE)
            {
                // Each of these replies stores only its first parameter byte, cast to the matching
                // enum.
                mode = (DongleConfig.Modes)parameter[0];
                receivedMode = true;
            }
            else if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_WLINK_POWER)
            {
                wlinkPower = (DongleConfig.WlinkPowers)parameter[0];
                receivedPower = true;
            }
            else if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_WLINK_MAC)
            {
                wlinkMac = (DongleConfig.WlinkMacs)parameter[0];
                receivedMac = true;
            }
            else if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_WLINK_CHANNEL)
            {
                // The channel reply needs at least 5 bytes: the channel comes from bytes 0 to 3
                // little-endian and the frequency from byte 4. For example, 05 00 00 00 02 gives
                // channel value 5 and frequency value 2.
                wlinkFrequency = (DongleConfig.WlinkFrequencies)parameter[4];
                wlinkChannel = (DongleConfig.WlinkChannels)ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0);
                receivedChannel = true;
            }

            // The command completes only after all four messages have arrived. A DC_ERROR ends it
            // earlier with ErrorResponse.
            if (receivedMode && receivedPower && receivedMac && receivedChannel)
            {
                commandResult = Result.Success;
                return true;
            }

            return false;
        }
    }
}
