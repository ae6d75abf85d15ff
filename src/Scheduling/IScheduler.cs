/*
 * Disposable scheduler contract where callers add, remove or clear ITask objects and receive task
 * start, progress and completion events.
 */
using System;

namespace TaldaLia.Scheduling
{
    public interface IScheduler : IDisposable
    {
        event EventHandler<TaskStartedEventArgs> TaskStarted;
        event EventHandler<TaskProgressEventArgs> TaskProgress;
        event EventHandler<TaskCompletedEventArgs> TaskCompleted;

        void Add(Tasks.ITask task);
        void Remove(Tasks.ITask task);

        void Clear();
    }
}
