/*
 * Carries the task whose Execute has just begun, for the scheduler's TaskStarted event.
 */
using System;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.Scheduling
{
    public class TaskStartedEventArgs : EventArgs
    {
        public ITask Task
        {
            get
            {
                return this.task;
            }
        }

        public TaskStartedEventArgs(ITask task)
        {
            this.task = task;
        }

        private readonly ITask task;
    }
}
