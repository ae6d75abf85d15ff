/*
 * Command contract: Execute takes timeout and retry values, returns a Result, and raises started
 * and completed events.
 */
using System;

namespace TaldaLia.Scheduling.Commands
{
    public interface ICommand
    {
        event EventHandler<CommandStartedEventArgs> CommandStarted;
        event EventHandler<CommandCompletedEventArgs> CommandCompleted;

        Result Execute(int timeout, int retry);
    }
}
