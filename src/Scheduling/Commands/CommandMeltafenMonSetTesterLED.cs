/*
 * Sends one small number to a device as an ASCII digit, under a command code the caller chooses.
 * Success is accepted from either of two reply codes. The payload is four zero bytes followed by
 * the digit.
 */
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetTesterLED : CommandMeltafenMon
    {
        /// <summary>
        /// If one of these is cast to int and passed as value, Red (2) is sent as 0x32, the ASCII
        /// digit '2'.
        /// </summary>
        public enum Color
        {
            Off = 0,
            Green = 1,
            Red = 2,
            Orange = 3
        }

        /// <summary>
        /// The request's command code comes from the caller, not from this class.
        /// </summary>
        private Protocol.MeltafenMonProtocol.NBVMON_COMMAND nBVMON_COMMAND;
        private int value;

        public CommandMeltafenMonSetTesterLED(uint macAdr, int value, Protocol.MeltafenMonProtocol.NBVMON_COMMAND nBVMON_COMMAND)
            : base(macAdr)
        {
            this.nBVMON_COMMAND = nBVMON_COMMAND;
            this.value = value;
        }
        
        protected override Result Send()
        {
            byte[] data = new byte[5];
          
            data[0] = 0x00;
            data[1] = 0x00;
            data[2] = 0x00;
            data[3] = 0x00;
            // Adding 0x30 turns 0 to 9 into the ASCII digits '0' to '9'; for example, value 3
            // gives 0x33.
            data[4] = (byte)(0x30 + value);

            return SendMeltafenMon(ReceiverMacAdr, nBVMON_COMMAND, data);
        }

        /// <summary>
        /// A TC_TX_LED or TC_CALIBRATE_COMPASS reply counts as success whichever code was sent, and
        /// the reply payload is not inspected.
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
                    case Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS:
                        commandResult = Result.Success;
                        return true;
                }
            }
            return false;
        }   
    }
}
