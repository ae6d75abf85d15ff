/*
 * Abstract record of one finished part of a task, with a Result fixed at construction. Tasks
 * collect these through UpdateProgress.
 */
namespace TaldaLia.Scheduling.Tasks
{
    public abstract class Substep
    {
        protected Substep(Result result)
        {
            this.result = result;
        }

        public Result Result
        {
            get
            {
                return this.result;
            }
        }

        private readonly Result result;
    }
}
