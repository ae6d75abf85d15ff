/*
 * Immutable carrier for the scheduler's TaskCompleted event, holding the finished task, its
 * overall Result and the substeps it reported.
 */
using System;
using System.Collections.Generic;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.Scheduling
{
    public class TaskCompletedEventArgs : EventArgs
    {
        public ITask Task
        {
            get
            {
                return this.task;
            }
        }

        public Result Result
        {
            get
            {
                return this.result;
            }
        }

        public IEnumerable<Substep> Substeps
        {
            get
            {
                return this.substeps;
            }
        }

        /// <summary>
        /// Stores the substeps reference as given, without copying, so it is the list the task
        /// filled during Execute.
        /// </summary>
        public TaskCompletedEventArgs(ITask task, Result result, IEnumerable<Substep> substeps)
        {
            this.task = task;
            this.result = result;
            this.substeps = substeps;
        }

        private readonly ITask task;
        private readonly Result result;
        private readonly IEnumerable<Substep> substeps;
    }
}
