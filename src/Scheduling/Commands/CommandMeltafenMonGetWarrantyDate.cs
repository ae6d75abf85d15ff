/*
 * Reads the warranty expiry date of one device: Send sends TC_PARAMETER_READ with parameter id 528
 * as a four-byte little-endian payload, and ReceiveMeltafenMonCommand parses the reply's ASCII
 * digits into a DateTime, reporting ErrorResponse when they do not form a valid date.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetWarrantyDate : CommandMeltafenMon
    {
        /// <summary>
        /// Keeps DateTime.MinValue until a valid date is parsed; a failed parse leaves the previous
        /// value.
        /// </summary>
        private DateTime beaconWarrantyDate;

        public DateTime BeaconWarrantyDate
        {
            get { return beaconWarrantyDate; }
        }

        // Konstruktoren
        // -------------

        public CommandMeltafenMonGetWarrantyDate(uint macAdr)
            : base(macAdr)
        {


        }


        // !!! PROTECTED !!!
        // -----------------

        protected override Result Send()
        {
            // Parameter aufbereiten
            byte[] parameter = new byte[4];

            // Parameter vorbereiten
            ByteArrayHelper.WriteUInt32LittleEndian(528, parameter, 0);

            // Parameter lesen
            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);

        }




        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            // Fehler
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }


            // Ist dieses Kommando gemeint ...
            if (meltafenMonCommand != MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ)
                return false;

            // Parameter
            uint parameterId = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.WARRANTY_EXP_DATE;


            if (parameter.Length < 4 ||
                ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterId) return false;


            // Bytes 4 to 11 hold digits in day, month, year order; subtracting 0x30 turns each
            // ASCII digit into its value, so '1','2' give 1*10+2 = 12.
            int day = (parameter[4] - 0x30) * 10 + (parameter[5] - 0x30);
            int month = (parameter[6] - 0x30) * 10 + (parameter[7] - 0x30);

            // Four digits build the year the same way, thousands first.
            int year = (parameter[8] - 0x30) * 1000 + (parameter[9] - 0x30) * 100 + (parameter[10] - 0x30) * 10 + (parameter[11] - 0x30);

            // Parts outside DateTime's ranges, such as month 13, year 0 or day 31 in a 30-day
            // month, make the constructor throw; this is caught and reported as ErrorResponse.
            try
            {
                beaconWarrantyDate = new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            commandResult = Result.Success;

            return true;
        }


    }
}
