/*
 * Collects a device's vital log. Send requests TC_PRINT_VITAL_LOG with no payload, and every
 * non-empty matching reply adds one BeaconVitalLog to the list behind BeaconVitalLogList. The read
 * finishes only on an empty matching reply, which gives Success, or on a TC_ERROR reply, which
 * gives ErrorResponse; replies to other commands return false.
 */
using System;

using TaldaLia.Device;
using TaldaLia.Protocol;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandMeltafenMonPrintVitalLog : CommandMeltafenMon
    {
        private BeaconVitalLogList beaconVitalLogList;
        public BeaconVitalLogList BeaconVitalLogList
        {
            get { return this.beaconVitalLogList; }
        }
        public CommandMeltafenMonPrintVitalLog(uint macAdr)
            : base(macAdr)
        {
            this.beaconVitalLogList = new BeaconVitalLogList();
        }
        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return SendMeltafenMon(this.ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_PRINT_VITAL_LOG, parameter);
        }
        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                this.commandResult = Result.ErrorResponse;

                return true;
            }

            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_PRINT_VITAL_LOG)
            {
                // A record reply returns false with Result.None, so the read does not finish and
                // further records can follow.
                if (parameterLength > 0)
                {
                    BeaconVitalLog beaconVitalLog;
                    uint mins;
                    uint sumVolt;
                    uint maxTemp;

                    // Three 32-bit fields at offsets 4, 8 and 12 are read in host byte order. The
                    // first two are counts of minutes turned into TimeSpans, so mins = 90 becomes
                    // 1 h 30 min, while maxTemp is passed on unchanged.
                    mins = BitConverter.ToUInt32(parameter, 4);
                    sumVolt = BitConverter.ToUInt32(parameter, 8);
                    maxTemp = BitConverter.ToUInt32(parameter, 12);

                    beaconVitalLog = new BeaconVitalLog(new TimeSpan(0, (int)mins, 0), new TimeSpan(0, (int)sumVolt, 0), maxTemp);
                    this.beaconVitalLogList.Add(beaconVitalLog);

                    this.commandResult = Result.None;

                    return false;
                }
                else
                {
                    this.commandResult = Result.Success;

                    return true;
                }
            }

            return false;
        }
    }
}
