/*
 * Executes an async callback that takes a CancellationTokenSource and yields a TResult.
 */
using System.Threading.Tasks;
using System.Threading;
using System;

namespace PriraTor.Desktop.UI
{
    internal interface IUserWaitableTaskExecutor
    {
        Task<TResult> ExecuteAsync<TResult>(Func<CancellationTokenSource, Task<TResult>> callback);
    }
}
