/*
 * Writes the startup image choice to a device as parameter 577 and recognises the reply. Send
 * packs the id and the image value into a five-byte parameter-write payload.
 * ReceiveMeltafenMonCommand sets commandResult on an error reply, or on a parameter-write reply
 * whose first two bytes echo the id.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetStartupImage : CommandMeltafenMon
    {

        /// <summary>
        /// The underlying value is the byte sent: Default goes out as 0xFF and Image0 as 0x00.
        /// </summary>
        public enum StartupImages
        {
            Default = 0xFF,
            Image0 = 0x00
        }
        private StartupImages startupImage;
        public CommandMeltafenMonSetStartupImage(uint macAdr, StartupImages startupImage)
            : base(macAdr)
        {
            this.startupImage = startupImage;
        }

        protected override Result Send()
        {
            byte[] data = new byte[5];

            Int32 beaconStartupImageId = 577;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            // 577 is 0x0241, so data[1] gets 0x02 and data[0] gets 0x41.
            data[1] = (byte)(beaconStartupImageId >> 8);
            data[0] = (byte)beaconStartupImageId;
            data[4] = (byte)startupImage;
            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; other replies, including echoes of other
        /// ids, return false.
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
                // Must stay equal to the id in Send for the echo to match.
                Int32 beaconStartupImageId = 577;
                if (parameter[0] == (byte)beaconStartupImageId && parameter[1] == (byte)(beaconStartupImageId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
