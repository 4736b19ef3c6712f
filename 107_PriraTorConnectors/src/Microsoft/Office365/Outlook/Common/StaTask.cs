using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

/// <summary>
/// Helper methods for running code on a STA thread to handle COM interop code that requires it.
/// </summary>
public static class StaTask
{
    /// <summary>
    /// Runs code on a new STA thread.
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public static Task Run(Action action)
    {
        // The task completes only when the action ends on the new thread; the caller is never
        // blocked.
        var tcs = new TaskCompletionSource<bool>();
        Thread thread = new Thread(() =>
        {
            try
            {
                action();
                // SetResult comes after the action, so a thrown exception faults the task instead
                // of being lost on the thread.
                tcs.SetResult(true);
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
        });
        // The apartment state must be set before Start; setting it afterwards is not allowed.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();

        return tcs.Task;
    }

    /// <summary>
    /// Runs code on a new STA thread and returns a value from it.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="func"></param>
    /// <returns></returns>
    public static Task<T> Run<T>(Func<T> func)
    {
        var tcs = new TaskCompletionSource<T>();
        Thread thread = new Thread(() =>
        {
            try
            {
                var v = func();
                // The value is only published once func returns; an exception faults the task
                // instead.
                tcs.SetResult(v);
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();

        return tcs.Task;
    }
}
