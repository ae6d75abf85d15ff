/*
 * Starts the compass calibration on the receiver with TC_CALIBRATE_COMPASS and follows the replies
 * until one settles the result. Send always asks for a start. Each reply carries an ASCII digit
 * for the reply type in byte 4 and one for the message kind in byte 5. ReceiveMeltafenMonCommand
 * maps these onto commandResult through the two nested enums, and unknown digits raise an
 * exception instead of being passed over.
 */
using System;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to start full calibration and adjust procedure of all compass sensors.
    /// </summary>
    public class CommandMeltafenMonCalibrateCompass : CommandMeltafenMon
    {
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonCalibrateCompass(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[5];
            //Dummy
            parameter[0] = (byte)0;
            parameter[1] = (byte)0;
            parameter[2] = (byte)0;
            parameter[3] = (byte)0;
            
            // StartCalibrationMsg (1) plus '0' sends the digit '1', byte 49. StopCalibrationMsg is
            // never sent by this class.
            parameter[4] = (byte)((int)ReplyTypes.StartCalibrationMsg + (int)'0');

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS, parameter);
        }

        /// <summary>
        /// Digit values carried in byte 5 of a calibration reply.
        /// </summary>
        public enum ReplyMsgs
        {
            /// <summary>
            /// reject receives TC
            /// </summary>
	        Reject = 0,
            
            /// <summary>
            /// accept receives TC
            /// </summary>
            Confirmation = 1,
            
            /// <summary>
            /// notify result on TC
            /// </summary>
            Indication = 2
        }

        /// <summary>
        /// Digit values used in byte 4 of the request and of each reply.
        /// </summary>
        public enum ReplyTypes
        {
	        StopCalibrationMsg = 0,

	        StartCalibrationMsg = 1
        };

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_CALIBRATE_COMPASS)
            {
                // The received ASCII digit is turned back into an enum value by subtracting '0':
                // byte 49 gives 1, which is StartCalibrationMsg. The message kind in byte 5 is
                // decoded the same way.
                ReplyTypes replyType = (ReplyTypes)parameter[4] - '0';
                ReplyMsgs replyMsg = (ReplyMsgs)parameter[5] - '0';

                switch (replyType)
                {
                    // For a stop-type reply only Indication counts as success. Reject and
                    // Confirmation both end the command as ErrorResponse.
                    case ReplyTypes.StopCalibrationMsg:
                        switch (replyMsg)
                        {
                            case ReplyMsgs.Reject:
                                this.commandResult = Result.ErrorResponse;
                                return true;
                            case ReplyMsgs.Confirmation:
                                this.commandResult = Result.ErrorResponse;
                                return true;
                            case ReplyMsgs.Indication:
                                this.commandResult = Result.Success;
                                return true;
                            default:
                                throw new Exception("illigal replyMsg -> CommandMeltafenMonCalibrateCompass.receive() ");
                        }
                    // For a start-type reply, a Reject ends the command. A Confirmation returns
                    // false and leaves commandResult unset, so the command stays open for a later
                    // reply. An Indication here falls through to default and throws.
                    case ReplyTypes.StartCalibrationMsg:
                        switch (replyMsg)
                        {
                            case ReplyMsgs.Reject:
                                this.commandResult = Result.ErrorResponse;
                                return true;
                            case ReplyMsgs.Confirmation:
                                return false;
                            default:
                                throw new Exception("illigal replyMsg -> CommandMeltafenMonCalibrateCompass.receive() ");
                        }
                    // Any reply-type digit other than '0' or '1' throws.
                    default:
                        throw new Exception("illigal replyTyp -> CommandMeltafenMonCalibrateCompass.receive() ");
                }
            }

            else return false;
        }
    }
}
