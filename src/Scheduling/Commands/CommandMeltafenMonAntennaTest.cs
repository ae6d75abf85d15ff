/*
 * Requests an antenna measurement with TC_ANTENNA_TEST and keeps the four values the reply
 * carries. Send transmits four zero bytes. When the matching reply arrives,
 * ReceiveMeltafenMonCommand decodes the values into an AntennaValues struct, exposed through
 * AntennaValue, and marks the command successful. Until then AntennaValue holds the struct's
 * default, with all four fields zero.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to do an antenna check between MELTAFEN and BNG.
    /// </summary>
    public class CommandMeltafenMonAntennaTest : CommandMeltafenMon
    {
        // result
        private AntennaValues antennaValue; // measured average values

        /// <summary>
        /// Get the antenna values.
        /// </summary>
        public AntennaValues AntennaValue
        {
            get { return antennaValue; }
        }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonAntennaTest(UInt32 macAdr)
            : base(macAdr)
        {
        }

        protected override Result Send()
        {
            // A new byte array is zero-filled, so the request carries four zero bytes.
            byte[] parameter = new byte[4];

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_ANTENNA_TEST, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }
            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ANTENNA_TEST)
            {
                // The values are read as little-endian UInt16 from offsets 4, 6, 8 and 10, so the
                // reply must hold at least 12 bytes. For example, bytes 0x10, 0x02 at offset 4
                // give xAntennaRx 0x0210 = 528.
                UInt16 xAntennaRx = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 4);
                UInt16 yAntennaRx = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 6); ;
                UInt16 zAntennaRx = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 8); ;
                UInt16 xAntennaTx = ByteArrayHelper.ReadUInt16LittleEndian(parameter, 10); ;

                // The struct is replaced only on a matching reply, so a TC_ERROR reply leaves any
                // earlier values in place.
                antennaValue = new AntennaValues(xAntennaRx, yAntennaRx, zAntennaRx, xAntennaTx);
                commandResult = Result.Success;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Value holder for the four decoded readings. Because it is a struct, the AntennaValue
        /// property hands out a copy.
        /// </summary>
        public struct AntennaValues
        {
            public UInt16 xAntennaRx;
            public UInt16 yAntennaRx;
            public UInt16 zAntennaRx;
            public UInt16 xAntennaTx;

            public AntennaValues(UInt16 xAntennaRx, UInt16 yAntennaRx, UInt16 zAntennaRx, UInt16 xAntennaTx)
            {
                this.xAntennaRx = xAntennaRx;
                this.yAntennaRx = yAntennaRx;
                this.zAntennaRx = zAntennaRx;
                this.xAntennaTx = xAntennaTx;
            }
        }
    }
}
