using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    /// <summary>
    /// Reads the tester's software version, then its serial number, over MeltafenMon. A property is
    /// filled only after its command succeeds. On a failure the method returns that result at once
    /// and later values keep their initial state.
    /// </summary>
    public class TaskTesterReadInformation : TaskDongle
    {
        private string testerSerialNb = "";
        private SwVersion testerSwVersion;

        public string TesterSerialNb
        {
            get { return testerSerialNb; }
        }

        public SwVersion TesterSwVersion
        {
            get { return testerSwVersion; }
        }

        public TaskTesterReadInformation()
        {
            Priority = TaskPriorities.Highest;
        }

        protected override Result ExecuteTask()
        {
            Result result;

            // Both commands are sent to this fixed tester address.
            uint testerMacAddr = 0xAFAFAFAF;

            // -------------------------------------
            // The command CommandMeltafenMonVersion
            // -------------------------------------
            CommandMeltafenMonVersion commandVersion =
                new CommandMeltafenMonVersion(testerMacAddr);

            result = ExecuteCommand(commandVersion);
            if (result != Result.Success)
            {
                return result;
            }

            testerSwVersion = commandVersion.SwVersion;

            // -------------------------------------
            // The command CommandMeltafenMonGetSerialNb
            // -------------------------------------
            CommandMeltafenMonGetSerialNb commandGetSerialNb =
                new CommandMeltafenMonGetSerialNb(testerMacAddr);

            result = ExecuteCommand(commandGetSerialNb);
            if (result != Result.Success)
            {
                return result;
            }

            testerSerialNb = commandGetSerialNb.SerialNb;

            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(483, "Read information");
        }
    }
}
