/*
 * Optionally clears the dongle's device list at address 0, then sends a ping. It then blocks the
 * calling thread for a fixed wait: 6 seconds when wlinkRegion is MonoRegion and 12 seconds for any
 * other value.
 */
using System.Threading;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleRefreshDeviceList : TaskDongle
    {
        private bool delete;
        private DongleConfig.WlinkMacs wlinkRegion;

        public TaskDongleRefreshDeviceList(bool delete, DongleConfig.WlinkMacs wlinkRegion)
        {
            this.delete = delete;
            this.wlinkRegion = wlinkRegion;
            Priority = TaskPriorities.Low;
        }

        protected override Result ExecuteTask()
        {
            Result result;
            
            if (delete)
            {
                CommandMeltafenMonResetBDB command = new CommandMeltafenMonResetBDB(0);
                result = ExecuteCommand(command);
                if (result != Result.Success) return result;
            }

            CommandPing command2 = new CommandPing();

            // The ping's result is ignored. Unless the reset failed, the task reports Success once
            // the wait ends.
            ExecuteCommand(command2);

            if (wlinkRegion == DongleConfig.WlinkMacs.MonoRegion)
                Thread.Sleep(6000);
            else
                Thread.Sleep(12000);
            
            return Result.Success;
        }
        
        
        public override string ToString()
        {
            return MultiLang.ml.ml_string(484, "Rebuild device list");
        }

    }
}
