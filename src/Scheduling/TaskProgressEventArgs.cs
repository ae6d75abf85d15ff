/*
 * Immutable carrier for the TaskProgress event, which is sent only when a task's whole-number
 * percentage changes.
 */
using System;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.Scheduling
{
    public class TaskProgressEventArgs : EventArgs
    {
        public ITask Task
        {
            get
            {
                return this.task;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        public Substep Substep
        {
            get
            {
                return this.substep;
            }
        }

        /// <summary>
        /// index and count are the raw values passed to UpdateProgress, not a percentage. substep
        /// is null when the update reported none.
        /// </summary>
        public TaskProgressEventArgs(ITask task, int index, int count, Substep substep)
        {
            this.task = task;
            this.index = index;
            this.count = count;
            this.substep = substep;
        }

        private readonly ITask task;
        private readonly int index;
        private readonly int count;
        private readonly Substep substep;
    }
}
