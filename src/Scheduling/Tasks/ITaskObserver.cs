/*
 * Receives a task's start, each indexed progress step with a Substep, and completion with its
 * Result and substeps.
 */
using System;
using System.Collections.Generic;

namespace TaldaLia.Scheduling.Tasks
{
    public interface ITaskObserver
    {
        void Start(ITask task);
        void Progress(ITask task, int index, int count, Substep substep);
        void Completed(ITask task, Result result, IEnumerable<Substep> substeps);
    }
}
