/*
 * Clears logs on one beacon according to a bit mask given at construction, at High priority.
 */
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconClearInformation : TaskBeacon
    {
        public TaskBeaconClearInformation(Beacon target, uint dataSelection)
            : base(target)
        {
            this.dataSelection = dataSelection;
            Priority = TaskPriorities.High;
        }

        public uint DataSelection
        {
            get
            {
                return this.dataSelection;
            }
        }

        protected override Result ExecuteTask()
        {
            Result result;

            // Each of the two tested bits selects one command, the service-log clear and then the
            // vital-log clear, run in this order. The first failure returns at once. A mask with
            // neither bit set returns Success without sending anything, and all other bits are
            // ignored.
            if ((this.dataSelection & 2048u) != 0)
            {
                CommandMeltafenMonClearServiceLog command = new CommandMeltafenMonClearServiceLog(Target.MacAddr);
                result = ExecuteCommand(command);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            if ((this.dataSelection & 4096u) != 0)
            {
                CommandMeltafenMonClearVitalLog command = new CommandMeltafenMonClearVitalLog(Target.MacAddr);
                result = ExecuteCommand(command);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(471, "Erase information of Barryvox") + " '" + Target.BeaconID + "'";
        }

        private uint dataSelection;
    }
}
