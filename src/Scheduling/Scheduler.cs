/*
 * Runs ITask objects on one dedicated background thread and, at each wake-up, picks the due task
 * with the highest priority. Add and Remove change a list shared with that thread under a lock on
 * the list, then signal a check. A one-second timer also wakes the thread, so tasks whose start
 * time arrives later still get picked up. Check picks one task and either removes it (one-shot) or
 * moves its start time forward (periodic). The thread then executes it with the scheduler as
 * observer, so the task's Start, Progress and Completed calls come out as the public events.
 * Dispose clears the list and signals the thread to leave its loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using log4net;
using TaldaLia.Scheduling.Tasks;

namespace TaldaLia.Scheduling
{
    public class Scheduler : IDisposable, IScheduler, ITaskObserver
    {
        /// <summary>
        /// The three public events forward to private backing events. They are raised from the
        /// scheduler thread while a task executes, so handlers run on that thread, not on the
        /// caller's.
        /// </summary>
        public event EventHandler<TaskStartedEventArgs> TaskStarted
        {
            add
            {
                this.taskStarted += value;
            }
            remove
            {
                this.taskStarted -= value;
            }
        }

        public event EventHandler<TaskProgressEventArgs> TaskProgress
        {
            add
            {
                this.taskProgress += value;
            }
            remove
            {
                this.taskProgress -= value;
            }
        }

        public event EventHandler<TaskCompletedEventArgs> TaskCompleted
        {
            add
            {
                this.taskCompleted += value;
            }
            remove
            {
                this.taskCompleted -= value;
            }
        }

        public Scheduler()
            : this(DefaultThreadApartmentState, DefaultThreadPriority, DefaultThreadName)
        {
        }

        public Scheduler(ApartmentState threadApartmentState, ThreadPriority threadPriority)
            : this(threadApartmentState, threadPriority, DefaultThreadName)
        {
        }

        /// <summary>
        /// All constructors end here. The list and events are created and the thread is started
        /// before the constructor returns, so Add and Remove may be called at once.
        /// </summary>
        public Scheduler(ApartmentState threadApartmentState, ThreadPriority threadPriority, string threadName)
        {
            this.taskThread = null;
            this.taskList = null;
            StartTaskHandling(threadApartmentState, threadPriority, threadName);
        }

        /// <summary>
        /// Setting the check event wakes the thread immediately instead of waiting up to a second
        /// for the timer tick; the task still runs only once its StartTime is reached. Adding the
        /// same task twice puts it in the list twice.
        /// </summary>
        public void Add(ITask task)
        {
            lock (this.taskList)
            {
                this.taskList.Add(task);
            }
            this.threadCheckEvent.Set();
        }

        /// <summary>
        /// List.Remove drops only the first occurrence. A task that Check has already returned and
        /// that is now running is not stopped.
        /// </summary>
        public void Remove(ITask task)
        {
            lock (this.taskList)
            {
                this.taskList.Remove(task);
            }
            this.threadCheckEvent.Set();
        }

        /// <summary>
        /// Clear does not signal the thread, and a task that is already running finishes.
        /// </summary>
        public void Clear()
        {
            lock (this.taskList)
            {
                this.taskList.Clear();
            }
        }

        /// <summary>
        /// Returns the due task to run next, or null. A task is due when its StartTime is at or
        /// before the current UTC time, so StartTime values must be UTC. Among due tasks the larger
        /// Priority wins, and on equal priority the earlier StartTime wins. On a full tie the task
        /// earlier in the list is kept, because only a strict comparison replaces the current
        /// choice.
        /// </summary>
        public ITask Check()
        {
            lock (this.taskList)
            {
                ITask scheduledTask = null;

                foreach (ITask task in this.taskList)
                {
                    if (task.StartTime <= DateTime.Now.ToUniversalTime())
                    {
                        if (scheduledTask != null)
                        {
                            // Select scheduled task by priority first
                            if (scheduledTask.Priority < task.Priority)
                            {
                                scheduledTask = task;
                            }
                            // If priority is equal, select scheduled task by time
                            else if ((scheduledTask.Priority == task.Priority) && (scheduledTask.StartTime > task.StartTime))
                            {
                                scheduledTask = task;
                            }
                        }
                        else
                        {
                            scheduledTask = task;
                        }
                    }
                }

                if (scheduledTask != null)
                {
                    // TimeSpan.MinValue, the default IntervalSpan set by Task, marks a one-shot
                    // task, which leaves the list here. Any other value keeps the task and
                    // reschedules it.
                    if (scheduledTask.IntervalSpan == TimeSpan.MinValue)
                    {
                        this.taskList.Remove(scheduledTask);
                    }
                    else
                    {
                        DateTime now = DateTime.Now.ToUniversalTime();

                        // Advancing from the old StartTime rather than from now keeps the period's
                        // phase. Example: StartTime 10:00, interval 5 minutes, checked at 10:17.
                        // The first step gives 10:05, which is past, so the loop steps to 10:10,
                        // then 10:15, and stops at 10:20.
                        scheduledTask.StartTime += scheduledTask.IntervalSpan;

                        // Correct start time, if it is in the past
                        if (scheduledTask.StartTime < now)
                        {
                            log.Debug("StartTime of a periodic task '" + scheduledTask.GetType().ToString() + "' corrected into the future.");
                            // The loop ends only once StartTime reaches now, so a periodic
                            // IntervalSpan has to be positive.
                            do
                            {
                                scheduledTask.StartTime += scheduledTask.IntervalSpan;
                            }
                            while (scheduledTask.StartTime < now);
                        }
                    }

                    return scheduledTask;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the shared list and the three auto-reset events before starting the thread,
        /// because the thread reads the events as soon as it runs and Add locks on the list.
        /// IsBackground lets the process exit while the thread is still waiting.
        /// </summary>
        private void StartTaskHandling(ApartmentState threadApartmentState, ThreadPriority threadPriority, string threadName)
        {
            this.taskList = new List<ITask>();
            this.threadCheckEvent = new AutoResetEvent(false);
            this.threadTimerEvent = new AutoResetEvent(false);
            this.threadAbortEvent = new AutoResetEvent(false);
            this.threadCheckEvent.Reset();
            this.threadTimerEvent.Reset();
            this.threadAbortEvent.Reset();

            this.taskThread = new Thread(TaskThread);
            this.taskThread.Priority = threadPriority;
            this.taskThread.Name = threadName;
            this.taskThread.IsBackground = true;
            this.taskThread.SetApartmentState(threadApartmentState);
            this.taskThread.Start();

            log.Info("Task handling started");
        }

        /// <summary>
        /// Sets the abort event but does not wait for the thread. If a task is executing, the loop
        /// sees the abort only after that task returns.
        /// </summary>
        private void StopTaskHandling()
        {
            lock (this.taskList)
            {
                taskList.Clear();
            }
            this.threadAbortEvent.Set();

            this.taskThread = null;

            log.Info("Task handling stopped");
        }

        /// <summary>
        /// Waits on check, timer and abort, and runs tasks one at a time on this thread, so a long
        /// task delays every other task. WaitAny reports the lowest-indexed signalled handle, so a
        /// pending check or tick is handled one pass before an abort signalled at the same time.
        /// </summary>
        private void TaskThread()
        {
            WaitHandle[] waitHandles = new WaitHandle[3];
            waitHandles[0] = this.threadCheckEvent;
            waitHandles[1] = this.threadTimerEvent;
            waitHandles[2] = this.threadAbortEvent;
            // The timer sets the timer event every 1000 ms from the thread pool. This is what
            // starts tasks that become due later without any Add call.
            Timer timer = new Timer(ThreadTimerExpired, null, 1000, 1000);

            bool isAbort = false;

            while (!isAbort)
            {
                int handle = WaitHandle.WaitAny(waitHandles);

                if ((waitHandles[handle] == this.threadCheckEvent) || (waitHandles[handle] == this.threadTimerEvent))
                {
                    ITask task = Check();
                    if (task != null)
                    {
                        try
                        {
                            // Exceptions from Execute are logged and the loop continues.
                            // Task.Execute itself already turns exceptions from ExecuteTask into
                            // Result.Exception.
                            task.Execute(null, this);
                        }
                        catch (Exception ex)
                        {
                            log.Error(String.Format("Task {0} triggered exception", task), ex);
                        }

                        // Re-signalling after each executed task makes the next wait return at
                        // once, so several due tasks run back to back instead of one per timer
                        // tick.
                        this.threadCheckEvent.Set();
                    }
                }

                if (waitHandles[handle] == this.threadAbortEvent)
                {
                    isAbort = true;
                }
            }

            timer.Dispose();
        }

        private void ThreadTimerExpired(Object timerObject)
        {
            this.threadTimerEvent.Set();
        }

        /// <summary>
        /// Any exception from stopping is discarded, so Dispose does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                StopTaskHandling();
            }
            catch
            {
            }
        }

        #region ITaskObserver Members

        /// <summary>
        /// These explicit ITaskObserver methods turn each task callback into the matching public
        /// event, with the scheduler as sender, and do nothing when no handler is attached.
        /// </summary>
        void ITaskObserver.Start(ITask task)
        {
            if (this.taskStarted != null)
            {
                this.taskStarted(this, new TaskStartedEventArgs(task));
            }
        }

        void ITaskObserver.Progress(ITask task, int index, int count, Substep substep)
        {
            if (this.taskProgress != null)
            {
                this.taskProgress(this, new TaskProgressEventArgs(task, index, count, substep));
            }
        }

        void ITaskObserver.Completed(ITask task, Result result, IEnumerable<Substep> substeps)
        {
            if (this.taskCompleted != null)
            {
                this.taskCompleted(this, new TaskCompletedEventArgs(task, result, substeps));
            }
        }

        #endregion

        private event EventHandler<TaskStartedEventArgs> taskStarted;
        private event EventHandler<TaskProgressEventArgs> taskProgress;
        private event EventHandler<TaskCompletedEventArgs> taskCompleted;

        /// <summary>
        /// These are the defaults used by the parameterless constructor: lowest thread priority and
        /// a single-threaded apartment.
        /// </summary>
        public const ThreadPriority DefaultThreadPriority = ThreadPriority.Lowest;
        public const ApartmentState DefaultThreadApartmentState = ApartmentState.STA;
        public const string DefaultThreadName = "SchedulerThread";

        private List<ITask> taskList;

        private Thread taskThread;

        private AutoResetEvent threadCheckEvent;
        private AutoResetEvent threadTimerEvent;
        private AutoResetEvent threadAbortEvent;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
