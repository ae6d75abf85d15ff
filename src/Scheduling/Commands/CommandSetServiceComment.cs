/*
 * Writes text into one of sixteen comment slots on a beacon with a MeltafenMon parameter-write
 * telegram, and recognizes the matching reply. The constructor converts the string to at most 16
 * bytes and maps the slot index to a parameter id once. Send puts that id little endian into bytes
 * 0 and 1, followed by the text from byte 4. ReceiveMeltafenMonCommand treats TC_ERROR as an error
 * result, and accepts TC_PARAMETER_WRITE only when its first two bytes echo the same id.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Protocol;
using static TaldaLia.Protocol.MeltafenMonProtocol;

namespace TaldaLia.Scheduling.Commands
{
    class CommandSetServiceComment : CommandMeltafenMon
    {
        #region private members
        /// <summary>
        /// Caps both the accepted string length and the number of text bytes copied into the
        /// telegram in Send.
        /// </summary>
        public const int COMMENTTEXTLENGTH = 16;
        private byte[] commentText;
        private READ_WRITE_PARAMETER parameter2write;
        #endregion

        #region construction and initialization
        /// <summary>
        /// Constructs a command to write the new value for a
        /// servicecomment to the blueprintdata of the target beacon
        /// </summary>
        /// <param name="macAdr">mac address of receiver</param>
        /// <param name="commentIndex">commentindex defines the textfield of the blueprint updatet by the new text of this command</param>
        /// <param name="commentText">new text of the comment</param>
        public CommandSetServiceComment(UInt32 macAdr, CommandSetServiceComment.COMMENTS commentIndex, string commentText) :
            base(macAdr)
        {
            this.commentText = new byte[commentText.Length];

            // Strings longer than 16 characters throw before any slot is mapped. A null string
            // already throws a NullReferenceException on the allocation above.
            if (commentText.Length <= COMMENTTEXTLENGTH)
            {
                this.commentText = BeaconFont.Instance().ConvertStringToByteArray(commentText, COMMENTTEXTLENGTH);
            }
            else
            {
                throw(new Exception("text too long CommandSetServiceComment()"));
            }

            // Each of the sixteen COMMENTS values selects its own READ_WRITE_PARAMETER id. Any
            // other value, such as an integer 16 cast to COMMENTS, reaches default and throws.
            switch (commentIndex)
            {
                case COMMENTS.Comment0:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT0_S;
                    break;
                case COMMENTS.Comment1:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT1_S;
                    break;
                case COMMENTS.Comment2:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT2_S;
                    break;
                case COMMENTS.Comment3:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT3_S;
                    break;
                case COMMENTS.Comment4:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT4_S;
                    break;
                case COMMENTS.Comment5:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT5_S;
                    break;
                case COMMENTS.Comment6:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT6_S;
                    break;
                case COMMENTS.Comment7:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT7_S;
                    break;
                case COMMENTS.Comment8:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT8_S;
                    break;
                case COMMENTS.Comment9:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT9_S;
                    break;
                case COMMENTS.Comment10:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT10_S;
                    break;
                case COMMENTS.Comment11:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT11_S;
                    break;
                case COMMENTS.Comment12:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT12_S;
                    break;
                case COMMENTS.Comment13:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT13_S;
                    break;
                case COMMENTS.Comment14:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT14_S;
                    break;
                case COMMENTS.Comment15:
                    parameter2write = READ_WRITE_PARAMETER.COMMENT15_S;
                    break;
                default:
                    throw(new Exception("illigal parameter CommandSetServiceComment()"));
            }
        }
        #endregion

        #region command execution and receive result methods
        /// <summary>
        /// Sends a Meltafen command
        /// </summary>
        /// <returns> State of sending</returns>
        protected override Result Send()
        {
            // 20 bytes are a 4-byte header (id in bytes 0 and 1, zeros in bytes 2 and 3) plus 16
            // text bytes in bytes 4 to 19. Text bytes that are not filled stay zero from the new
            // array.
            Byte[] parameter = new Byte[20];
            // This local shadows the field of the same name. Example: an id of 0x0123 gives byte 0
            // = 0x23 and byte 1 = 0x01.
            UInt16 parameter2write = (UInt16)this.parameter2write;
            parameter[3] = 0;
            parameter[2] = 0;
            parameter[1] = (Byte)(parameter2write >> 8);
            parameter[0] = (Byte)(parameter2write);
            // copy comment-bytes into parameter array.
            Array.Copy(commentText, 0, parameter, 4, ((commentText.Length < COMMENTTEXTLENGTH) ? commentText.Length : COMMENTTEXTLENGTH));
            return SendMeltafenMon(ReceiverMacAdr, NBVMON_COMMAND.TC_PARAMETER_WRITE, parameter);
        }

        /// <summary>
        /// Receives a Meltafen command
        /// In order to receive a command an instance of this class has to be created.
        /// </summary>
        /// <param name="meltafenMonCommand">MeltafenMon command</param>
        /// <param name="parameter">Received data bytes</param>
        /// <param name="parameterLength">length of the parameter</param>
        /// <returns>true, if the response is relevant for this command</returns>
        public override bool ReceiveMeltafenMonCommand(NBVMON_COMMAND meltafenMonCommand, Byte[] parameter, Byte parameterLength)
        {
            // A TC_ERROR is claimed whatever its content, so an error from the beacon ends this
            // command with ErrorResponse.
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false;
            }
            // The reply is matched by comparing its low and high bytes with the id sent in Send. A
            // write acknowledgement for another parameter returns false and leaves commandResult
            // unchanged.
            var test = (int)this.parameter2write;
            if ((parameter[0] != (byte)test) || (parameter[1] != (byte)(test >> 8)))
            {
                return false;
            }
            commandResult = Result.Success;
            return true;
        }
        #endregion

        #region public enums
        /// <summary>
        /// Only the constructor switch reads these values, to choose the parameter id. The ordinal
        /// itself is never placed in the telegram.
        /// </summary>
        public enum COMMENTS
        {
            Comment0,
            Comment1,
            Comment2,
            Comment3,
            Comment4,
            Comment5,
            Comment6,
            Comment7,
            Comment8,
            Comment9,
            Comment10,
            Comment11,
            Comment12,
            Comment13,
            Comment14,
            Comment15
        }
        #endregion public enums
    }
}
