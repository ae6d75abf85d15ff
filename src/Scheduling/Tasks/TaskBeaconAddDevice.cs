/*
 * Sets one beacon's W-Link mode to RegionEu through a temporary-mode command, with a long retry
 * budget and High priority.
 */
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconAddDevice : TaskBeacon
    {
        public TaskBeaconAddDevice(Beacon target)
            : base(target)
        {
            Priority = TaskPriorities.High;
        }

        protected override Result ExecuteTask()
        {
            Result result;

            int timeout = 1000;
            int retry = 30;
            // Uses 30 retries with a timeout of 1000, far more than the ExecuteCommand defaults of
            // 2 and 1500. A null Target throws here, and Task.Execute reports that as
            // Result.Exception.
            CommandMeltafenMonWLinkModeTemporary commandWLink = new CommandMeltafenMonWLinkModeTemporary(this.Target.MacAddr, BeaconConfig.WLinkModes.RegionEu);
            result = ExecuteCommand(commandWLink, timeout, retry);
            if (result != Result.Success)
            {
                return result;
            }

            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(470, "Manually add a Barryvox") + " '" + Target.BeaconID + "'";
        }
    }
}
