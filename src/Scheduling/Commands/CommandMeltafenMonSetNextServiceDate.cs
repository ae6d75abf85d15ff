/*
 * Writes a next service date into a device as eight ASCII digits, in day, month, year order,
 * through a parameter write. Send turns the DateTime's day, month and year into characters after
 * the two-byte ID and two zero bytes. It sends the twelve bytes to the base class's receiver
 * address. ReceiveMeltafenMonCommand ends the command on an error reply or on a write reply
 * echoing the service-date parameter ID.
 */
using System;
using TaldaLia.Protocol;
using TaldaLia.Device;


namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonSetNextServiceDate : CommandMeltafenMon
    {
        DateTime beaconNextServiceDate;

        public CommandMeltafenMonSetNextServiceDate(UInt32 macAdr, DateTime beaconNextServiceDate)
            : base(macAdr)
        {
            this.beaconNextServiceDate = beaconNextServiceDate;
        }

        // wenn commandstart:
        protected override Result Send()
        {
            int day;
            int month;
            int year;

            byte[] parameterData = new byte[4 + 8];
            UInt32 parameter = 529;
            parameterData[3] = 0x00; // reserved
            parameterData[2] = 0x00; // reserved
            // 529 is 0x0211, so byte 0 is 0x11 and byte 1 is 0x02.
            parameterData[1] = (byte)(parameter >> 8);
            parameterData[0] = (byte)parameter;
            day = beaconNextServiceDate.Day;
            // Adding 0x30 turns a digit 0–9 into the ASCII character '0'–'9'. Day 7 gives 7/10 = 0
            // and 7%10 = 7, so bytes 4–5 read "07".
            parameterData[4] = (byte)(day / 10 + 0x30);
            parameterData[5] = (byte)(day % 10 + 0x30);
            month = beaconNextServiceDate.Month;
            parameterData[6] = (byte)(month / 10 + 0x30);
            parameterData[7] = (byte)(month % 10 + 0x30);
            year = beaconNextServiceDate.Year;
            // DateTime years run from 1 to 9999, so each of the four quotients is a single digit,
            // and years below 1000 get leading zeros. The time of day is not sent.
            parameterData[8] = (byte)(year / 1000 + 0x30);
            parameterData[9] = (byte)(year % 1000 / 100 + 0x30);
            parameterData[10] = (byte)(year % 100 / 10 + 0x30);
            parameterData[11] = (byte)(year % 10 + 0x30);
            return this.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE, parameterData);
        }

        // wenn von usb empfangen(ReceiveMeltafenMonCommand) und dieses commandobjekt hängt
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;
                return true;
            }
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_WRITE)
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            // es kam das was erwartet wurde aus dem beacon?
            UInt32 parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.NEXT_SERVICE_DATE;
            if (parameter[0] != (byte)parameterId || parameter[1] != (byte)(parameterId >> 8))
            {
                return false; // es kam was anderes zurück -> ignorieren
            }

            this.commandResult = Result.Success;
            return true; // command abgeschlossen
        }
    }
}
