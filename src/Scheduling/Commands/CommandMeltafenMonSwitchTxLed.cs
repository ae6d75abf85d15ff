/*
 * Switches a device's TX LED with its own command code, sending the state as one ASCII digit in
 * byte 4. A TC_TX_LED reply is success, and an error reply is failure.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using static TaldaLia.Device.BeaconConfig;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSwitchTxLed : CommandMeltafenMon
    {
        private Switchs txLedState;

        public CommandMeltafenMonSwitchTxLed(uint macAdr, Switchs txLedState) : base(macAdr)
        {
            this.txLedState = txLedState;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];
          
            // Bytes 0-3 stay zero; an underlying switch value of 0 is sent as 0x30, the ASCII
            // digit '0'.
            data[4] = (byte)(0x30 + txLedState);

            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED, data);
        }

        /// <summary>
        /// Returns false for every reply code other than TC_ERROR and TC_TX_LED; the payload is not
        /// read.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else
            {
                switch (meltafenMonCommand)
                {
                    case Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_TX_LED:
                        commandResult = Result.Success;
                        return true;
                }
            }
            return false;
        }
    }
}
