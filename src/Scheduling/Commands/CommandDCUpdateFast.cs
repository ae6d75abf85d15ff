/*
 * Sends the fast-mode value as a one-byte DC_UPDATE_FAST request.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Sends the fast mode and waits for the DC_UPDATE_FAST echo. DC_ERROR yields ErrorResponse;
    /// other DC messages are ignored.
    /// </summary>
    public class CommandDCUpdateFast : CommandDC
    {
        #region Properties

        /// <summary>
        /// Fixed at construction; Send writes it cast to a single byte.
        /// </summary>
        private DongleConfig.WlinkFastMode mode;

        #endregion


        public CommandDCUpdateFast(DongleConfig.WlinkFastMode mode)
            : base()
        {
            this.mode = mode;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1] { 0xFF };
            byte param_length = 0;

            dcCommandParameters[0] = (byte)mode;
            param_length = (byte)dcCommandParameters.GetLength(0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_UPDATE_FAST, dcCommandParameters, param_length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_UPDATE_FAST)
            {
                // Returning false keeps Execute polling until the echo, a DC_ERROR or the timeout
                // ends the attempt.
                return false;
            }

            // The echo's parameters are not compared with the requested mode.
            commandResult = Result.Success;
            return true;
        }
    }
}
