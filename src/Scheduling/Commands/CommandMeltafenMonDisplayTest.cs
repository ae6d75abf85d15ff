using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to control the Ambient display of the BNG.
    /// </summary>
    public class CommandMeltafenMonDisplayTest : CommandMeltafenMon
    {
        //Parameter
        private DisplayTestScreens testScreen;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        /// <param name="testScreen">Screen type</param>
        public CommandMeltafenMonDisplayTest(UInt32 macAdr, DisplayTestScreens testScreen)
            : base(macAdr)
        {
            this.testScreen = testScreen;
        }
                        
        protected override Result Send()
        {
            // Bytes 0..3 are zero placeholders, and the screen sits in byte 4.
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            // The screen index goes out as an ASCII digit: Idle '0', RotatingArrow '3'.
            parameter[4] = (byte)(48 + (int)this.testScreen);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_DISPLAY_TEST, parameter);
        }

        /// <summary>
        /// The values are implicit 0..3 and are sent on the wire, so the member order matters.
        /// </summary>
        public enum DisplayTestScreens
        {
            Idle,
            
            DisplaySwitchedOff,

            CheckerboardPattern,
            RotatingArrow

        }
        /// <summary>
        /// Evaluates the received response.
        /// </summary>
        /// <param name="meltafenMonCommand">Type of response command</param>
        /// <param name="parameter">Byte array containing the raw parameters</param>
        /// <param name="parameterLength">Length of the parameters</param>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_DISPLAY_TEST)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
