/*
 * Runs one self-test command and turns its report into a task result.
 */
using TaldaLia.Device;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    /// <summary>   Task 'Selftest' for a Tester.  
    ///             This task tells the Tester to perform a self-test. </summary>
    public class TaskTesterSelftest : TaskBeacon
    {
        public TaskTesterSelftest(Beacon target)
            : base(target)
        {
            Priority = TaskPriorities.Medium;
        }

        protected override Result ExecuteTask()
        {
            Result result;

            // -------------------------------------
            // The command CommandMeltafenMonSelfTestTester
            // -------------------------------------
            CommandMeltafenMonSelfTestTester cmd =
                new CommandMeltafenMonSelfTestTester(0xAFAFAFAF, false);

            // Passes 12000 and 0 to ExecuteCommand. The command is addressed to the fixed
            // 0xAFAFAFAF, not to the target given to the constructor.
            result = ExecuteCommand(cmd, 12000, 0);
            if (result != Result.Success)
            {
                return result;
            }

            // A command that completed with Success can still fail the task when the reported
            // self-test did not pass.
            if (!cmd.TesterSelfTestResult.IsSelfTestPassed())
            {
                return Result.ErrorTesterSelftest;
            }

            return Result.Success;
        }

        public override string ToString()
        {
            return "Testing";
        }
    }
}
