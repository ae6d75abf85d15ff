/*
 * Sends the channel value as a four-byte DC_WLINK_CHANNEL request.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Sets the radio channel and completes on a DC_WLINK_CHANNEL reply or on DC_ERROR.
    /// </summary>
    public class CommandDCWlinkChannel : CommandDC
    {
        #region Properties

        private DongleConfig.WlinkChannels channel;

        #endregion


        public CommandDCWlinkChannel(DongleConfig.WlinkChannels channel)
            : base()
        {
            this.channel = channel;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[4];

            // Written little-endian, the same layout CommandDCGetStatus reads back from bytes 0 to
            // 3. A channel value of 3 goes out as 03 00 00 00.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)channel, dcCommandParameters, 0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_WLINK_CHANNEL, dcCommandParameters, (byte)dcCommandParameters.Length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_WLINK_CHANNEL)
            {
                // Other commands are ignored and leave Execute waiting for this reply, an error or
                // the timeout.
                return false;
            }

            // The reply's parameters are not compared with the requested channel.
            commandResult = Result.Success;
            return true;
        }
    }
}
