/*
 * Schedulable task contract with owner, start time, interval and priority; Execute takes a parent
 * Task and an observer and returns a Result.
 */
using System;
using TaldaLia;


namespace TaldaLia.Scheduling.Tasks
{
    public interface ITask
    {
        object Owner { get; set; }

        Result Execute(Task parentTask, ITaskObserver observer);

        DateTime StartTime { get; set; }
        TimeSpan IntervalSpan { get; set; }
        TaskPriorities Priority { get; set; }

        int ProgressIndex { get; }
        int ProgressCount { get; }
        int ProgressPercent { get; }
    }
}
