namespace PriraTor.Core.Threading.Tasks;

/// <summary>
/// Provide a simple way to queue/chain multiple tasks to be executed in background.
/// </summary>
public class TaskChain
{
    private Task _task;
    private readonly object _lock = new object();

    /// <summary>
    /// constructor
    /// </summary>
    public TaskChain()
    {
        // Starting from a completed task lets the first queued function run at once instead of
        // waiting on a placeholder.
        _task = Task.CompletedTask;
    }

    /// <summary>
    /// Queue a <see cref="Task">Task</see>.
    /// </summary>
    /// <typeparam name="T">Task result type.</typeparam>
    /// <param name="function">The function.</param>
    /// <returns>The task</returns>
    public Task<T> Queue<T>(Func<T> function)
    {
        // The lock keeps each continuation attached to the latest tail, so two callers can't both
        // chain onto the same task and run out of order.
        lock (_lock)
        {
            // ContinueWith runs the function whether the previous task succeeded or faulted, so
            // one failure does not stop later items.
            _task = _task.ContinueWith(t => function());
            return _task as Task<T>;
        }
    }

    /// <summary>
    /// gets the last <see cref="Task" /> in the task hierarchy chain.
    /// </summary>
    public Task LastTask => _task;
}
