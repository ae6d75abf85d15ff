/*
 * Clears the dongle's device list with a single reset command at address 0 and returns that
 * command's result.
 */
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskDongleResetDeviceList : TaskDongle
    {
        public TaskDongleResetDeviceList()
        {
            Priority = TaskPriorities.Low;
        }

        protected override Result ExecuteTask()
        {
            Result result;
            
            CommandMeltafenMonResetBDB command = new CommandMeltafenMonResetBDB(0);
            result = ExecuteCommand(command);
            if (result != Result.Success) return result;
            
            return Result.Success;
        }
        
        
        public override string ToString()
        {
            return MultiLang.ml.ml_string(728, "Erase device list");
        }

    }
}
