using System;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to switch the CODEC on/off in the BNG.
    /// </summary>
    public class CommandMeltafenMonCodecOnBNG : CommandMeltafenMon
    {
        //parameter

        BeaconConfig.Switchs codecState;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonCodecOnBNG(UInt32 macAdr, BeaconConfig.Switchs codecState)
            : base(macAdr)
        {
            this.codecState = codecState;
        }

        protected override Result Send()
        {
            // Bytes 0..3 are zero placeholders, and the state sits in byte 4.
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            // The switch value goes out as a raw byte, with no '0' offset. The MELTAFEN variant of this
            // command adds 48 and sends it as an ASCII digit.
            parameter[4] = (byte)this.codecState;

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CODEC_ON, parameter);
        }

        /// <summary>
        /// A TC_ERROR reply or a TC_CODEC_ON reply ends the exchange.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_CODEC_ON)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
