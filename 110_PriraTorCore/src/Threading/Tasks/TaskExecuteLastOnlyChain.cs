/*
 * Runs queued actions one after another, but an action runs only if no further action has been
 * queued by the time its turn comes. Each Queue call increments a shared counter, and each
 * continuation decrements it.
 */
namespace PriraTor.Core.Threading.Tasks;

public class TaskExecuteLastOnlyChain
{
    private Task _task;
    private int _count;
    private readonly object _lock = new object();

    public TaskExecuteLastOnlyChain()
    {
        _task = Task.CompletedTask;
    }

    public Task Queue(Action action)
    {
        lock (_lock)
        {
            Interlocked.Increment(ref _count);
            _task = _task.ContinueWith(t =>
            {
                // Only the continuation that brings the count to zero runs its action. For
                // example, if A and B are queued before A's turn, A takes the count from 2 to 1
                // and is skipped, then B takes it to 0 and runs.
                if (Interlocked.Decrement(ref _count) == 0)
                {
                    action();
                }
            });
            return _task;
        }
    }

    public async Task WaitAsync(bool continue_on_captured_context = false)
    {
        await _task.ConfigureAwait(continue_on_captured_context);
    }
}
