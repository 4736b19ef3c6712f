
namespace PriraTor.Desktop.Common;

/// <summary>
/// Runs a piece of the job flow on the application's UI thread (its forms and scanner drivers need
/// it) and hands back a task the flow can await. Without a WPF application the work runs on the
/// calling thread.
/// </summary>
internal static class TaskManager
{
    public static Task<T> RunAsync<T>(Func<Task<T>> work)
    {
        var dispatcher = System.Windows.Application.Current?.Dispatcher;
        return dispatcher is null || dispatcher.CheckAccess()
            ? work()
            : dispatcher.InvokeAsync(work).Task.Unwrap();
    }

    public static Task<T> RunAsync<T>(Func<T> work)
    {
        var dispatcher = System.Windows.Application.Current?.Dispatcher;
        return dispatcher is null || dispatcher.CheckAccess()
            ? Task.FromResult(work())
            : dispatcher.InvokeAsync(work).Task;
    }
}
