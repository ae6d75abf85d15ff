/*
 * Builds a one-byte DC_MODE request from the mode given at construction; replies are handled like
 * the other dongle setters.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Sets the dongle mode and waits for the DC_MODE echo. DC_ERROR gives ErrorResponse; any other
    /// DC message is ignored.
    /// </summary>
    public class CommandDCMode : CommandDC
    {
        #region Properties

        private DongleConfig.Modes mode;

        #endregion


        public CommandDCMode(DongleConfig.Modes mode)
            : base()
        {
            this.mode = mode;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1] { 0xFF };
            byte param_length = 0;

            // The mode enum is cast to a single byte before sending.
            dcCommandParameters[0] = (byte)mode;
            param_length = (byte)dcCommandParameters.GetLength(0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_MODE, dcCommandParameters, param_length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_MODE)
            {
                // Returning false keeps Execute waiting until the echo, an error or the timeout.
                return false;
            }

            // The echo's parameters are not examined; any DC_MODE message counts as confirmation.
            commandResult = Result.Success;
            return true;
        }
    }
}
