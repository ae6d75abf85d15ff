/*
 * Base for tasks aimed at one Beacon, which is stored at construction. Target may be null where a
 * subclass handles that case.
 */
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Tasks
{
    public abstract class TaskBeacon : Task
    {
        public TaskBeacon(Beacon target)
        {
            this.target = target;
        }

        public Beacon Target
        {
            get
            {
                return this.target;
            }
        }

        private Beacon target;
    }
}
