/*
 * Writes the startup channel, serial or WLink, to a device as parameter 264 and recognises the
 * reply. Send builds a five-byte parameter-write payload from the id and the channel.
 * ReceiveMeltafenMonCommand sets commandResult on an error reply, or on a parameter-write reply
 * echoing id 264.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetStartupChannel : CommandMeltafenMon
    {
        private StartupChannels startupChannel;

        /// <summary>
        /// These underlying values are written unchanged into the value byte, so renumbering them
        /// changes what the device receives.
        /// </summary>
        public enum StartupChannels
        {
            Serial = 0x00,
            WLink  = 0x01
        }

        public CommandMeltafenMonSetStartupChannel(uint macAdr, StartupChannels startupChannel) : base(macAdr)
        {
            this.startupChannel = startupChannel;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconStartupChannelId = 264;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 264 is 0x0108, so data[1] gets 0x01 and data[0] gets 0x08.
            data[1] = (byte)(beaconStartupChannelId >> 8);
            data[0] = (byte)beaconStartupChannelId;
            data[4] = (byte)startupChannel;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; a parameter-write echo of a different id
        /// returns false.
        /// </summary>
        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                // Must match the id used in Send; only the two id bytes of the reply are compared.
                Int32 beaconStartupChannelId = 264;
                if (parameter[0] == (byte)beaconStartupChannelId && parameter[1] == (byte)(beaconStartupChannelId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
