/*
 * Sends one of two control codes through TC_CONTROL_COMMAND and treats a reply carrying that same
 * command code as success.
 */
using System;
using System.Text;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to send to BNG
    /// </summary>
    public class CommandMeltafenMonControlCommand : CommandMeltafenMon
    {
        //Parameter
        ControlCommands controlCommand;

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonControlCommand(UInt32 macAdr, ControlCommands controlCommand)
            : base(macAdr)
        {
            this.controlCommand = controlCommand;
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];

            // The code becomes the four bytes of a UInt32 in the machine's byte order,
            // little-endian on common hardware. The two codes differ only in the lowest bit.
            parameter = BitConverter.GetBytes((UInt32)controlCommand);

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND, parameter);
        }

        public enum ControlCommands
        {
            EnableAccelerationTrace = 49665,
            
            DisableAccelerationTrace = 49664
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // This handler never returns false. Every reply code other than TC_CONTROL_COMMAND,
            // TC_ERROR included, ends the command as ErrorResponse.
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            commandResult = Result.Success;
            return true;
        }
    }
}
