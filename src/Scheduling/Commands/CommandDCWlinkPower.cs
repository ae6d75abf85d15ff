/*
 * Sends the power setting as a one-byte DC_WLINK_POWER request.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Sets the radio power and completes on a DC_WLINK_POWER reply or on DC_ERROR.
    /// </summary>
    public class CommandDCWlinkPower : CommandDC
    {
        #region Properties

        private DongleConfig.WlinkPowers power;

        #endregion


        public CommandDCWlinkPower(DongleConfig.WlinkPowers power)
            : base()
        {
            this.power = power;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[1];

            // The enum value is cast to one byte, matching the single byte CommandDCGetStatus
            // reads from a DC_WLINK_POWER reply.
            dcCommandParameters[0] = (byte)power;

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_WLINK_POWER, dcCommandParameters, (byte)dcCommandParameters.Length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_WLINK_POWER)
            {
                // Other commands leave Execute waiting for this reply, an error or the timeout.
                return false;
            }

            // Reply parameters are not checked against the requested power.
            commandResult = Result.Success;
            return true;
        }
    }
}
