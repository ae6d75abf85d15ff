/*
 * Selects the codec sound source through TC_CODEC_SOURCE, sending the CodecSources value as a raw
 * byte after four zero bytes, and reports whether the receiver acknowledged it.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to select the CODEC sound source of the BNG.
    /// </summary>
    public class CommandMeltafenMonCodecSourceBNG : CommandMeltafenMon
    {
        //parameter
        CodecSources codecSource;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonCodecSourceBNG(UInt32 macAdr, CodecSources codecSource)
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

            // No '0' offset is added here, so MIC goes out as byte 2, not '2'.
            // CommandMeltafenMonCodecSourceMELTAFEN encodes its own enum as an ASCII digit.
            parameter[4] = (byte)codecSource;

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CODEC_SOURCE, parameter);
        }

        /// <summary>
        /// The explicit values are exactly what goes on the wire, so renumbering a member changes
        /// the byte sent.
        /// </summary>
        public enum CodecSources
        {
            IF = 0,
            
            HEADSET = 1,
            
            MIC = 2
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Only the reply code matters. TC_ERROR gives ErrorResponse, the TC_CODEC_SOURCE echo
            // gives Success, and other codes return false.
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
