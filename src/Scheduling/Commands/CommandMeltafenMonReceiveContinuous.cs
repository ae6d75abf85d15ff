/*
 * Starts continuous reception on one antenna axis at a chosen gain. The axis picks which of three
 * command codes is sent (TC_RECEIVE_X, TC_RECEIVE_Y or TC_RECEIVE_Z), and the gain goes into byte
 * 4 of a five-byte payload. A reply is accepted only when it carries the same code as the one
 * sent, and the command then completes with Success without reading any reply data.
 */
using System;

using TaldaLia.Scheduling;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonReceiveContinuous : CommandMeltafenMon
    {
        public enum AntennaDirections
        {
            AntennaX,
            AntennaY,
            AntennaZ
        }
        /// <summary>
        /// The members are declared in order without explicit values, so Gain0 to Gain8 are sent as
        /// the bytes 0 to 8.
        /// </summary>
        public enum RxGains
        {
            Gain0,
            Gain1,
            Gain2,
            Gain3,
            Gain4,
            Gain5,
            Gain6,
            Gain7,
            Gain8
        }

        private AntennaDirections antennaDirection;
        private RxGains rxGain;

        public CommandMeltafenMonReceiveContinuous(uint macAdr, AntennaDirections antennaDirection, RxGains rxGain)
            : base(macAdr)
        {
            this.antennaDirection = antennaDirection;
            this.rxGain = rxGain;
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[5];

            parameter[4] = (byte)this.rxGain;

            // Only the three defined axes have a code. A value cast from outside the enum reaches
            // the default branch and throws before anything is sent.
            switch (this.antennaDirection)
            {
                case AntennaDirections.AntennaX:

                    return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_X, parameter);

                case AntennaDirections.AntennaY:

                    return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_Y, parameter);

                case AntennaDirections.AntennaZ:

                    return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_Z, parameter);

                default:

                    throw new Exception("illigal AntennaDirection -> CommandMeltafenMonReceiveContinuous.Send() ");
            }

        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            // Mirrors the switch in Send, so a reply to another axis's receive command returns
            // false instead of completing this command.
            switch (this.antennaDirection)
            {
                case AntennaDirections.AntennaX:
                    if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_X)
                    {
                        return false;
                    }
                    break;

                case AntennaDirections.AntennaY:
                    if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_Y)
                    {
                        return false;
                    }
                    break;

                case AntennaDirections.AntennaZ:
                    if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_RECEIVE_Z)
                    {
                        return false;
                    }
                    break;
                
                default:

                    // Reached only for an AntennaDirection outside the enum, the same case that
                    // already throws in Send.
                    throw new Exception("illigal AntennaDirection -> CommandMeltafenMonReceiveContinuous.Send() ");
            }

            this.commandResult = Result.Success;

            return true;
        }

    }
}
