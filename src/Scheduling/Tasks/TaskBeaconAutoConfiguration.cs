/*
 * Applies an auto configuration to one beacon by running up to three child tasks in a fixed order:
 * picture download, information write, then configuration write. Each step runs only if its part
 * of the configuration is non-null. The first result other than Success is returned at once, and
 * the remaining steps are skipped.
 */
using TaldaLia.Device;

namespace TaldaLia.Scheduling.Tasks
{
    public class TaskBeaconAutoConfiguration : TaskBeacon
    {
        public TaskBeaconAutoConfiguration(Beacon target, BeaconAutoConfiguration autoConfiguration)
            : base(target)
        {
            AutoConfiguration = autoConfiguration;
            Priority = TaskPriorities.Medium;
        }

        public BeaconAutoConfiguration AutoConfiguration { get; private set; }
        public BeaconPicture Picture { get; private set; }

        protected override Result ExecuteTask()
        {
            Result result;

            if (AutoConfiguration.Picture != null)
            {
                TaskBeaconPictureDownload task = new TaskBeaconPictureDownload(Target, AutoConfiguration.Picture);
                // Children run synchronously on the calling thread with a null observer, so they
                // raise no scheduler events. Only this outer task's start and completion are
                // reported, and child substeps do not reach it.
                result = task.Execute(this, null);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            if (AutoConfiguration.Information != null)
            {
                TaskBeaconWriteInformation task = new TaskBeaconWriteInformation(Target, AutoConfiguration.Information, AutoConfiguration.Information.ValidatedData);
                result = task.Execute(this, null);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            if (AutoConfiguration.Configuration != null)
            {
                TaskBeaconWriteConfiguration task = new TaskBeaconWriteConfiguration(Target, AutoConfiguration.Configuration, uint.MaxValue);
                result = task.Execute(this, null);
                if (result != Result.Success)
                {
                    return result;
                }
            }

            // Also reached when all three parts are null, in which case nothing is sent.
            return Result.Success;
        }

        public override string ToString()
        {
            return MultiLang.ml.ml_string(834, "Write auto configuration to Barryvox") + " '" + Target.BeaconID + "'"; 
        }
    }
}
