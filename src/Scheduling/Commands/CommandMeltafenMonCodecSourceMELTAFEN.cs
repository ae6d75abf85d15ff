/*
 * Selects the codec sound source through TC_CODEC_SOURCE, sending this class's own CodecSources
 * value as an ASCII digit after four zero bytes, and reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to select the CODEC sound source of the BNG.
    /// </summary>
    public class CommandMeltafenMonCodecSourceMELTAFEN : CommandMeltafenMon
    {
        //parameter
        CodecSources codecSource;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonCodecSourceMELTAFEN(UInt32 macAdr, CodecSources codecSource)
            : base(macAdr)
        {
            this.codecSource = codecSource;
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            // Microphone (0) becomes '0', byte 48, and HeadsetPlug (1) becomes '1', byte 49.
            parameter[4] = (byte)(48 + (int)codecSource);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CODEC_SOURCE, parameter);
        }

        /// <summary>
        /// The members carry implicit values 0 and 1 in declaration order, so reordering them
        /// changes the digit sent. This enum is separate from the one in
        /// CommandMeltafenMonCodecSourceBNG, whose numbering differs.
        /// </summary>
        public enum CodecSources
        {
            Microphone,
            
            HeadsetPlug
        }
        
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // TC_ERROR or the TC_CODEC_SOURCE echo settles the command. Other codes return false
            // with commandResult unchanged.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_CODEC_SOURCE)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
