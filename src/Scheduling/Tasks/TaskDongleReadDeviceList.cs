/*
 * Fetches the list of MAC addresses known to the dongle with a single command and exposes it
 * through MacAddrArray.
 */
using System;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleReadDeviceList : TaskDongle
    {
        private UInt32[] macAddrArray;

        public UInt32[] MacAddrArray
        {
            get { return macAddrArray; }
        }

        public TaskDongleReadDeviceList()
        {
            Priority = TaskPriorities.Low;
            // Stays null until a run succeeds. A failed run leaves the previous array in place.
            macAddrArray = null;
        }

        protected override Result ExecuteTask()
        {
            CommandDCMacAddr command =  new CommandDCMacAddr();
            Result result = ExecuteCommand(command);
            if (result != Result.Success) return result;

            // The command's array reference is stored as returned; this task makes no copy.
            macAddrArray = command.MacAddrArray;

            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(482, "Read device list");
        }
    }
}
