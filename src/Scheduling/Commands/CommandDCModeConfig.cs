/*
 * Sends the mode configuration value as a one-byte DC_MELTAFEN_MODE_CONFIG request.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Sends the mode configuration and completes on a DC_MELTAFEN_MODE_CONFIG reply or on DC_ERROR.
    /// Other DC messages leave it waiting.
    /// </summary>
    public class CommandDCModeConfig : CommandDC
    {
        #region Properties

        private DongleCommandProtocol.DcModeConfigParameters modeConfig;

        #endregion


        public CommandDCModeConfig(DongleCommandProtocol.DcModeConfigParameters modeConfig)
            : base()
        {
            this.modeConfig = modeConfig;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1];
            byte param_length = 0;

            // The configuration value is cast to one byte, so it has to fit in 8 bits to be sent
            // unchanged.
            dcCommandParameters[0] = (byte)modeConfig;
            param_length = (byte)dcCommandParameters.GetLength(0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_CONFIG, dcCommandParameters, param_length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_CONFIG)
            {
                // Returning false keeps Execute waiting until the matching reply, a DC_ERROR or
                // the timeout.
                return false;
            }

            // Any DC_MELTAFEN_MODE_CONFIG message counts as success; its parameters are not
            // examined.
            commandResult = Result.Success;
            return true;
        }
    }
}
