/*
 * Builds the TC_ACTIVATE_WLINK request that sets how long WLink stays active, and turns the reply
 * into commandResult. The constructor stores the chosen duration. For the broadcast address
 * UInt32.MaxValue it also adds Options.NoResponse. Send writes a five-byte parameter block and,
 * for that same address, marks the command successful itself, since no reply is expected.
 * ReceiveMeltafenMonCommand settles the command on TC_ERROR or on the matching echo, and returns
 * false for anything else.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to activate WLink.
    /// </summary>
    public class CommandMeltafenMonActivateWLink : CommandMeltafenMon
    {
        //parameter
        private WLinkActivities wLinkActive;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonActivateWLink(UInt32 macAdr, WLinkActivities wLinkActive)
            : base(macAdr)
        {
            this.wLinkActive = wLinkActive;
            // UInt32.MaxValue is treated as the broadcast address here and again in Send, so the
            // two checks have to test the same value.
            if (macAdr == UInt32.MaxValue)
            {
                this.Option |= Options.NoResponse;
            }
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            // The duration goes out as one ASCII digit: Active5Min (5) becomes '5', byte 53, and
            // ActivePermanent (9) becomes '9', byte 57. All ten members map onto '0' to '9'.
            parameter[4] = (byte)((int)wLinkActive + (int)'0');

            Result result = base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_ACTIVATE_WLINK, parameter);

            // With no reply expected for a broadcast, the result is set to success here. The
            // caller still gets the value returned by SendMeltafenMon.
            if (this.ReceiverMacAdr == UInt32.MaxValue)
            {
                commandResult = Result.Success;
            }
            return result;
        }

        /// <summary>
        /// The range of possible values
        /// </summary>
        public enum WLinkActivities
        {
            Off = 0,

            Active1Min = 1,

            Active2Min = 2,

            Active3Min = 3,

            Active4Min = 4,
            
            Active5Min = 5,
            
            Active6Min = 6,
            
            Active7Min = 7,
            
            Active8Min = 8,
            
            ActivePermanent = 9
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // A TC_ERROR reply ends the command as ErrorResponse. Any code that matches neither
            // branch returns false and leaves commandResult as it was.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ACTIVATE_WLINK)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
