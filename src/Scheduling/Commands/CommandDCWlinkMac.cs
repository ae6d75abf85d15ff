/*
 * Sends the MAC setting as a one-byte DC_WLINK_MAC request.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Selects the radio MAC setting and completes on a DC_WLINK_MAC reply or on DC_ERROR.
    /// </summary>
    public class CommandDCWlinkMac : CommandDC
    {
        #region Properties

        private DongleConfig.WlinkMacs mac;

        #endregion


        public CommandDCWlinkMac(DongleConfig.WlinkMacs mac)
            : base()
        {
            this.mac = mac;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1];

            // The enum value is cast to one byte, matching the single byte CommandDCGetStatus
            // reads from a DC_WLINK_MAC reply.
            dcCommandParameters[0] = (byte)mac;

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_WLINK_MAC, dcCommandParameters, (byte)dcCommandParameters.Length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_WLINK_MAC)
            {
                // Other commands leave Execute waiting for this reply, an error or the timeout.
                return false;
            }

            // Reply parameters are not checked against the requested setting.
            commandResult = Result.Success;
            return true;
        }
    }
}
