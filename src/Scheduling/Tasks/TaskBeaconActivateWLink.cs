/*
 * Sends a W-Link activate command with the Active8Min setting, either to one beacon's MAC address
 * or, with no target, as a broadcast sent twice. Highest priority makes the scheduler choose it
 * over other due tasks.
 */
using System.Threading;
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconActivateWLink : TaskBeacon
    {
        public TaskBeaconActivateWLink(Beacon target)
            : base(target)
        {
            Priority = TaskPriorities.Highest;
        }

        protected override Result ExecuteTask()
        {
            Result result;
            // A null Target maps to uint.MaxValue, the address this task uses for its broadcast
            // path.
            uint target = (Target == null) ? uint.MaxValue : Target.MacAddr;
            CommandMeltafenMonActivateWLink command = new CommandMeltafenMonActivateWLink(target, CommandMeltafenMonActivateWLink.WLinkActivities.Active8Min);

            if (Target == null)
            {
                // Makes two sends with a 250 pause only between them. The send results are not
                // examined, so the broadcast path reports Success.
                for (int i = 0; i < ActivateWLinkBroadcastRepetitionCount; ++i)
                {
                    if (i != 0)
                    {
                        Thread.Sleep(ActivateWLinkBroadcastRepetitionDelay);
                    }

                    ExecuteCommand(command);
                }
            }
            else
            {
                // The response timeout equals the broadcast repetition delay
                result = ExecuteCommand(command, ActivateWLinkBroadcastRepetitionDelay, 1);
                // With a target, a failing command result is returned as the task result; retry is
                // 1 here instead of the default 2.
                if (result != Result.Success)
                {
                    return result;
                }
            }

            return Result.Success;
        }

        public override string ToString()
        {
            if (Target == null)
            {
                return MultiLang.ml.ml_string(468, "Activate W-Link broadcast");
            }
            else
            {
                return MultiLang.ml.ml_string(469, "Activate W-Link of Barryvox") + " '" + Target.BeaconID + "'";
            }
        }

        private const int ActivateWLinkBroadcastRepetitionCount = 2;
        private const int ActivateWLinkBroadcastRepetitionDelay = 250;
    }
}
