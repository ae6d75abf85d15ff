using System;
using System.Collections.Generic;
using TaldaLia.Protocol;
using TaldaLia.Auxiliary;
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Commands
{
    /// <summary>
    /// Command to read the Crash Dump in the BNG.
    /// </summary>
    public class CommandMeltafenMonCrashDump : CommandMeltafenMon
    {
        //result
        BeaconCrashDumpList crashDumpList;

        /// <summary>
        /// Get the crash dump List.
        /// </summary>
        public BeaconCrashDumpList CrashDumpList
        {
            get { return crashDumpList; }
        }


        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="macAdr">MAC address of receiver</param>
        public CommandMeltafenMonCrashDump(UInt32 macAdr)
            : base(macAdr)
        {
            // The list is created here and filled reply by reply, so it is never null. It keeps
            // any entries already received even if an error follows.
            this.crashDumpList = new BeaconCrashDumpList();
        }

        protected override Result Send()
        {
            byte[] parameter = new byte[0];

            return base.SendMeltafenMon(ReceiverMacAdr, MeltafenMonProtocol.NBVMON_COMMAND.TC_CRASH_DUMP, parameter);
        }

        public override bool ReceiveMeltafenMonCommand(MeltafenMonProtocol.NBVMON_COMMAND meltafenMonCommand, byte[] parameter, byte parameterLength)
        {
            if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_ERROR)
            {
                commandResult = Result.ErrorResponse;
                return true;
            }

            else if (meltafenMonCommand == MeltafenMonProtocol.NBVMON_COMMAND.TC_CRASH_DUMP)
            {
                // Each entry is 4 bytes of type plus 16 bytes of data. A shorter reply is ignored,
                // and the wait continues.
                if (parameter.Length >= 20)
                {
                    UInt32 crashDumpType = ByteArrayHelper.ReadUInt32LittleEndian(parameter, 0);

                    // type 0 marks the end of the list (no error, no crash)
                    if (crashDumpType == 0)
                    {
                        commandResult = Result.Success;
                        return true;
                    }

                    //copy crash dump
                    byte[] crashDump = new byte[16];
                    Array.Copy(parameter, 4, crashDump, 0, 16);
                    // add crash dump entry
                    BeaconCrashDump beaconCrashDump = new BeaconCrashDump(crashDumpType, crashDump);
                    crashDumpList.Add(beaconCrashDump);
                }
                // Returning false keeps the exchange open so that further dump entries can arrive,
                // until an entry of type 0 ends it.
                return false;
            }

            else return false;
        }
    }
}
