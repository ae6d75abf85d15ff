/*
 * Writes a date to a device as parameter 528 and recognises the reply. Send encodes day, month and
 * year as eight ASCII digits after the four-byte id header, in the order DDMMYYYY.
 * ReceiveMeltafenMonCommand sets commandResult on an error reply, or on a parameter-write reply
 * that echoes the id.
 */
using System;
using log4net;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetWarrantyDate : CommandMeltafenMon
    {
        private DateTime beaconWarrantyDate;

        public CommandMeltafenMonSetWarrantyDate(uint macAdr, DateTime beaconWarrantyDate)
            : base(macAdr)
        {
            this.beaconWarrantyDate = beaconWarrantyDate;
        }

        protected override Result Send()
        {
            // Twelve bytes: four for the id and padding, then two digits each for day and month
            // and four for the year.
            byte[] data = new byte[12];

            Int32 beaconListInfoItemId = 528;

            /* Order High-Byte, Low-Byte */
            data[3] = 0x00;
            data[2] = 0x00;
            data[1] = (byte)(beaconListInfoItemId >> 8);
            // 528 is 0x0210, so data[1] gets 0x02 and data[0] gets 0x10.
            data[0] = (byte)beaconListInfoItemId;

            // Each digit gets 0x30 added to make ASCII; day 7 becomes '0' '7', and since a day is
            // at most 31, two digits always fit.
            int tmpInt = beaconWarrantyDate.Day;
            data[4] = (byte)(tmpInt / 10 + 0x30);
            data[5] = (byte)(tmpInt % 10 + 0x30);

            tmpInt = beaconWarrantyDate.Month;
            data[6] = (byte)(tmpInt / 10 + 0x30);
            data[7] = (byte)(tmpInt % 10 + 0x30);

            // DateTime years run from 1 to 9999, so four digits always suffice; a year below 1000
            // gets a leading '0'.
            tmpInt = beaconWarrantyDate.Year;
            data[8] = (byte)(tmpInt / 1000 + 0x30);
            data[9] = (byte)((tmpInt % 1000) / 100 + 0x30);
            data[10] = (byte)((tmpInt % 100) / 10 + 0x30);
            data[11] = (byte)(tmpInt % 10 + 0x30);

            return SendMeltafenMon(ReceiverMacAdr, Protocol.MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, data);
        }

        /// <summary>
        /// Returns true only after setting commandResult; the echoed date digits are not checked.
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
                Int32 beaconListInfoItemId = 528;
                if (parameter[0] == (byte)beaconListInfoItemId && parameter[1] == (byte)(beaconListInfoItemId >> 8))
                {

                    commandResult = Result.Success;
                    return true;
                }
            }
            return false;
        }
    }
}
