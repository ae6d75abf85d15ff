/*
 * Reads the manufacturing date of one device. Send requests MANUFACTURING_DATE with
 * TC_PARAMETER_READ. ReceiveMeltafenMonCommand checks the echoed id, parses eight ASCII digits
 * from offset 4 as day, month and a four-digit year, and builds a DateTime from them. A day or
 * month out of range for DateTime turns into ErrorResponse instead of an exception, and
 * BeaconManufactoringDate keeps its default value.
 */
using TaldaLia.Auxiliary;
using TaldaLia.Protocol;
using System;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonGetManufactoringDate : CommandMeltafenMon
    {
        /// <summary>
        /// Stays default(DateTime) unless a reply parses into a valid date.
        /// </summary>
        private DateTime beaconManufactoringDate;
        public DateTime BeaconManufactoringDate
        {
            get
            {
                return beaconManufactoringDate;
            }
        }

        public CommandMeltafenMonGetManufactoringDate(uint macAdr) : base(macAdr)
        {

        }

        protected override Result Send()
        {
            byte[] parameter = new byte[4];
            // The request holds only the 4-byte little-endian parameter id.
            ByteArrayHelper.WriteUInt32LittleEndian((uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.MANUFACTURING_DATE, parameter, 0);

            return SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(TaldaLia.Protocol.MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            switch (meltafenMonCommand)
            {
                case MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR:

                    commandResult = Result.ErrorResponse;
                    break;

                case MeltafenMonProtocol.NBVMON_COMMAND.TC_PARAMETER_READ:

                    // The id the reply must carry at offset 0.
                    uint parameterItem = (uint)MeltafenMonProtocol.READ_WRITE_PARAMETER.MANUFACTURING_DATE;

                    /* check received parameter */
                    if ((parameter.Length < 4) || (ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0) != parameterItem))
                    {
                        return false;
                    }

                    /* read date */
                    int day = 10 * (parameter[4] - '0') + (parameter[5] - '0');
                    // Month digits sit at offsets 6 and 7, after the two day digits.
                    int month = 10 * (parameter[6] - '0') + (parameter[7] - '0');
                    // Four year digits at offsets 8 to 11; for example '2','0','1','9' give
                    // 2000+0+10+9 = 2019.
                    int year = 1000 * (parameter[8] - '0') + 100 * (parameter[9] - '0') + 10 * (parameter[10] - '0') + (parameter[11] - '0');
                    try
                    {
                        // DateTime throws ArgumentOutOfRangeException for a month such as 13 or a
                        // day past the month's end.
                        beaconManufactoringDate = new System.DateTime(year, month, day);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // An unparseable date is reported like a device error, and true is still
                        // returned, so the reply counts as handled.
                        commandResult = Result.ErrorResponse;
                        break;
                    }

                    commandResult = Result.Success;
                    break;

                default:
                    // Commands other than the two handled ones are refused.
                    return false;
            }

            return true;
        }
    }
}
