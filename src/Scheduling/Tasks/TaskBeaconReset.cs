/*
 * Restarts one beacon. It tries a soft reset first and falls back to a hard reset when the soft
 * one fails for any reason other than a timeout. It then activates WLink with the Active8Min
 * setting, returning the first non-Success result.
 */
using System.Windows.Forms;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconReset : TaskBeacon
    {
        private const int StartupTimeout = 15000;

        public TaskBeaconReset(Beacon target)
            : base(target)
        {
            this.Priority = TaskPriorities.Medium;
        }

        protected override Result ExecuteTask()
        {
            Result r;

            CommandMeltafenMonSoftreset cSRes = new CommandMeltafenMonSoftreset(Target.MacAddr);
            r = ExecuteCommand(cSRes);
            if (r == Result.ErrorTimeout) return r; // Out of range

            // If the devices doesn't answer the soft reset, make a hard reset via I2C
            if (r != Result.Success)
            {
                // Reached for any failure other than a timeout, so a beacon that answers with an
                // error still gets the hard reset; a failed hard reset ends the task.
                CommandMeltafenMonReset cmd = new CommandMeltafenMonReset(Target.MacAddr);
                r = ExecuteCommand(cmd);
                if (r != Result.Success)
                    return r;
            }

            CommandMeltafenMonActivateWLink cmdActivateWLink = new CommandMeltafenMonActivateWLink(Target.MacAddr, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);
            // Passes the default command timeout together with an extra argument of 10, unlike the
            // single-argument calls above.
            r = ExecuteCommand(cmdActivateWLink, CommandTimeoutDefault, 10);
            if (r != Result.Success)
                return r;

            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(477, "Restarting Barryvox") + " '" + Target.BeaconID + "'";
        }
    }
}
