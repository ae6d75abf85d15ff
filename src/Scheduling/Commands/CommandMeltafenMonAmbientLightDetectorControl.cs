/*
 * Switches the BNG's ambient light detector through TC_AMB_ON, using the BeaconConfig.Switchs
 * value given at construction, and reports whether the receiver accepted it. Send builds a
 * five-byte block with the state in the last byte. ReceiveMeltafenMonCommand sets commandResult
 * from the reply code.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to control the Ambient Light Detector of the BNG.
    /// </summary>
    public class CommandMeltafenMonAmbientLightDetectorControl : CommandMeltafenMon
    {
        //Parameter
        private BeaconConfig.Switchs detectorState;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        /// <param name="detectorState">Switching state of detector</param>
        public CommandMeltafenMonAmbientLightDetectorControl(UInt32 macAdr, BeaconConfig.Switchs detectorState)
            : base(macAdr)
        {
            this.detectorState = detectorState;
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;

            // 48 is the ASCII code of '0', so the state travels as a digit character. A state with
            // value 1 is sent as '1', byte 49, while bytes 0..3 stay zero.
            parameter[4] = (byte)(48 + (int)detectorState);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_AMB_ON, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // TC_ERROR and the TC_AMB_ON echo both settle the command and return true. Any other
            // code returns false and leaves commandResult alone.
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_AMB_ON)
            {
                commandResult = Result.Success;
                return true;
            }

            else return false;
        }
    }
}
