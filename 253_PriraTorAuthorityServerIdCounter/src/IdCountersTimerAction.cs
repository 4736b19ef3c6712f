/*
 * Adapts IdCounterManager to ITimerAction: each run resets the timed counters whose reset date has
 * passed, synchronously, and returns a completed task.
 */
using PriraTor.AuthorityServer.Services;

namespace PriraTor.AuthorityServer.IdCounters;

internal class IdCountersTimerAction : ITimerAction
{
    private readonly IdCounterManager _manager;

    public string Name { get { return "Resetting timed ID Counters"; } }

    public IdCountersTimerAction(IdCounterManager manager)
    {
        _manager = manager;
    }

    public Task ExecuteAsync(CancellationToken cancellation_token)
    {
        _manager.UpdateExpiredTimedResetIDCounters();
        return Task.CompletedTask;
    }
}
