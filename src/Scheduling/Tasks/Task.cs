/*
 * Base class for scheduled work: subclasses supply ExecuteTask and call the UpdateProgress
 * overloads while it runs. Execute wraps that call, tells an optional observer when the task
 * starts and completes, turns any exception into Result.Exception and collects the substeps
 * reported during the run. A new task is due immediately, runs once and has medium priority until
 * StartTime, IntervalSpan or Priority is changed. Progress reaches the observer only when the
 * whole-number percentage changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using TaldaLia.Scheduling.Commands;

namespace TaldaLia.Scheduling.Tasks
{
    public abstract class Task : ITask
    {
        [Flags]
        protected enum Options
        {
            None = 0
        }

        protected Task()
            : this(Options.None)
        {
        }

        protected Task(Task.Options options)
        {
            this.observer = null;
            this.startTime = DateTime.Now.ToUniversalTime();
            // TimeSpan.MinValue is the value Scheduler.Check treats as run-once.
            this.intervalSpan = TimeSpan.MinValue;
            this.priority = TaskPriorities.Medium;

            this.progressIndex = 0;
            this.progressCount = 1;
            this.progressPercent = 0;

            this.substeps = null;

            this.options = options;
        }

        public object Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }

        public TimeSpan IntervalSpan
        {
            get
            {
                return this.intervalSpan;
            }
            set
            {
                this.intervalSpan = value;
            }
        }

        public TaskPriorities Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        public int ProgressIndex
        {
            get
            {
                return this.progressIndex;
            }
        }

        public int ProgressCount
        {
            get
            {
                return this.progressCount;
            }
        }

        public int ProgressPercent
        {
            get
            {
                return this.progressPercent;
            }
        }

        /// <summary>
        /// True when every bit of expectedOptions is set; with Options.None it is always true.
        /// </summary>
        private bool HasOption(Options expectedOptions)
        {
            return ((this.options & expectedOptions) == expectedOptions);
        }

        /// <summary>
        /// observer and substeps exist only for the duration of this call and are reset to null at
        /// the end, so one instance must not be executed on two threads at once.
        /// </summary>
        public Result Execute(Task parentTask, ITaskObserver observer)
        {
            this.observer = observer;
            this.substeps = new List<Substep>();

            if (observer != null)
            {
                observer.Start(this);
            }

            Log.Debug("Task '" + this.ToString() + "' start");

            Result result;
            try
            {
                // If ExecuteTask throws, Completed is still called, with Result.Exception.
                result = ExecuteTask();
            }
            catch (Exception ex)
            {
                Log.Warn("Task '" + this.ToString() + "' exception", ex);
                result = Result.Exception;
            }

            Log.DebugFormat("Task '{0}' complete ({1})", this.ToString(), result);

            if (observer != null)
            {
                observer.Completed(this, result, this.substeps);
            }

            this.substeps = null;
            this.observer = null;

            return result;
        }

        protected abstract Result ExecuteTask();

        /// <summary>
        /// Uses the class defaults of timeout 1500 and 2 retries, passed on as given to the
        /// command.
        /// </summary>
        protected Result ExecuteCommand(ICommand command)
        {
            return ExecuteCommand(command, CommandTimeoutDefault, CommandRetryDefault);
        }

        protected Result ExecuteCommand(ICommand command, int timeout, int retry)
        {
            return command.Execute(timeout, retry);
        }

        protected void UpdateProgress(int index, int count)
        {
            UpdateProgress(index, count, null);
        }

        /// <summary>
        /// count is the divisor, so it must not be zero. A non-null substep is stored even when the
        /// percentage does not change, but it is then not sent to the observer. Passing a substep
        /// outside Execute fails, because the list exists only during a run. Example: index 3 and
        /// count 8 give 300 / 8 = 37; if the last percentage was already 37, no Progress call is
        /// made.
        /// </summary>
        protected void UpdateProgress(int index, int count, Substep substep)
        {
            this.progressIndex = index;
            this.progressCount = count;

            if (substep != null)
            {
                this.substeps.Add(substep);
            }

            int newPercent = (this.progressIndex * 100) / this.progressCount;

            if (this.progressPercent != newPercent)
            {
                if (this.observer != null)
                {
                    this.observer.Progress(this, this.progressIndex, this.progressCount, substep);
                }

                this.progressPercent = newPercent;
            }
        }

        /// <summary>
        /// Maps step index of count into a slice of relativeMax units that starts at offset within
        /// absoluteMax. Example: step 2 of 5 with offset 50, relativeMax 40 and absoluteMax 100
        /// gives 2 * 40 / 5 = 16, reported as 66 of 100.
        /// </summary>
        protected void UpdateProgress(int index, int count, int offset, int relativeMax, int absoluteMax)
        {
            int relativeIndex = CalculateProgressIndex(index, count, relativeMax);

            UpdateProgress(relativeIndex + offset, absoluteMax);
        }

        protected void UpdateProgress(int index, int count, int offset, int relativeMax, int absoluteMax, Substep substep)
        {
            int relativeIndex = CalculateProgressIndex(index, count, relativeMax);

            UpdateProgress(relativeIndex + offset, absoluteMax, substep);
        }

        /// <summary>
        /// Integer division rounds down, and a stepCount of zero throws DivideByZeroException.
        /// </summary>
        public static int CalculateProgressIndex(int stepIndex, int stepCount, int relativeCount)
        {
            return ((stepIndex * relativeCount) / stepCount);
        }

        protected const int CommandTimeoutDefault = 1500;

        protected const int CommandRetryDefault = 2;

        private readonly Options options;

        private object owner;

        private ITaskObserver observer;

        private DateTime startTime;

        private TimeSpan intervalSpan;

        private TaskPriorities priority;

        /// <summary>
        /// These fields are protected, so subclasses can set them directly, which skips the
        /// observer notification done in UpdateProgress.
        /// </summary>
        protected int progressIndex;

        protected int progressCount;

        /// <summary>
        /// Holds the last percentage computed, which is used to suppress repeated Progress calls.
        /// </summary>
        private int progressPercent;

        private List<Substep> substeps;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
