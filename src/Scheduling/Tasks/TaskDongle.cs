/*
 * Abstract base for dongle tasks; adds only a parameterless constructor to Task.
 */
namespace TaldaLia.Scheduling.Tasks
{
    
    public abstract class TaskDongle : Task
    {

        public TaskDongle()
        {
            
        }
    }   
}
