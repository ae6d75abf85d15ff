/*
 * Carries the final result of Command.Execute to CommandCompleted subscribers; the value is fixed
 * at construction.
 */
using System;

namespace TaldaLia.Scheduling.Commands
{
    public class CommandCompletedEventArgs : EventArgs
    {
        private readonly Result result;
        public Result Result
        {
            get { return result; }
        }

        public CommandCompletedEventArgs(Result result)
        {
            this.result = result;
        }
    }
}
