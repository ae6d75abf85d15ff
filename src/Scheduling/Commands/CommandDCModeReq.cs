/*
 * Asks the dongle for the mode linked to the given address and exposes the answer in Mode.
 */
using TaldaLia.Protocol;
using TaldaLia.Device;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandDCModeReq : CommandDC
    {
        #region Properties

        /// <summary>
        /// Request target, kept separate from the base MacAddr, which is 0 for all dongle commands.
        /// </summary>
        private uint macAdr;

        private BeaconInformation.Modes mode;
        public BeaconInformation.Modes Mode
        {
            get { return mode; }
        }

        #endregion


        public CommandDCModeReq(uint macAdr)
            : base()
        {
            this.macAdr = macAdr;
        }

        protected override Result Send()
        {
            byte[] dcCommandParameters = new byte[4];

            // Written little-endian in four bytes, so 0x12345678 goes out as 78 56 34 12.
            ByteArrayHelper.WriteUInt32LittleEndian(macAdr, dcCommandParameters, 0);

            return SendDongleCommand(DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_REQ, dcCommandParameters, (byte)dcCommandParameters.Length);
        }

        public override bool ReceiveDcCommand(DongleCommandProtocol.DC_COMMAND dcCommand, byte[] parameter, byte parameterLength)
        {
            if (dcCommand == DongleCommandProtocol.DC_COMMAND.DC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (dcCommand != DongleCommandProtocol.DC_COMMAND.DC_MELTAFEN_MODE_IND)
            {
                // Other commands, including an echo of DC_MELTAFEN_MODE_REQ, are ignored and leave
                // the command waiting.
                return false;
            }

            // The answer comes as DC_MELTAFEN_MODE_IND, not as the request code. The mode is byte 4, so
            // the reply needs at least 5 bytes.
            mode = (BeaconInformation.Modes)parameter[4];

            commandResult = Result.Success;
            return true;
        }
    }
}
