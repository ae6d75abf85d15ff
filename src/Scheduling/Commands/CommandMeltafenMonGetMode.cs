/*
 * Queries the mode of one device through a control command instead of a parameter read. Send sends
 * a fixed 4-byte payload with TC_CONTROL_COMMAND. ReceiveMeltafenMonCommand reads the first four
 * bytes of a non-empty reply as a UInt32 and casts it to Modes. The reply carries no parameter id,
 * so no id is checked.
 */
using static TaldaLia.Device.BeaconInformation;
using TaldaLia.Protocol;
using System;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetMode : CommandMeltafenMon
    {
        private Modes mode;
        public Modes Mode
        {
            get
            {
                return mode;
            }
        }

        public CommandMeltafenMonGetMode(uint macAdr) : base(macAdr)
        {

        }

        protected override Result Send()
        {
            // A fixed payload that is sent unchanged on every call.
            byte[] parameter = new byte[4]
            {
                (byte) 0x05,
                (byte) 0xDF,
                (byte) 0x00,
                (byte) 0x00
            };

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            switch (meltafenMonCommand)
            {
                case MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR:

                    commandResult = Result.ErrorResponse;
                    break;

                case MeltafenMonProtocol.NBVMON_COMMAND.TC_CONTROL_COMMAND:

                    // An empty reply is treated like an error reply.
                    if (parameterLength == 0)
                    {
                        commandResult = Result.ErrorResponse;
                        break;
                    }

                    // BitConverter reads the four bytes in the host's byte order, unlike
                    // ByteArrayHelper, whose byte order is named explicitly.
                    mode = (Modes)BitConverter.ToUInt32(parameter, 0);

                    commandResult = Result.Success;

                    break;

                default:
                    // Any other reply command is not taken.
                    return false;
            }

            return true;
        }
    }
}
