/*
 * Continuations for tasks yielding ClientResult<T>. They await the request without resuming on the
 * captured context, then drop the value type, map a successful value, or chain a further
 * asynchronous call. A failed result is passed on re-typed through AsType, so the success delegate
 * runs only when Success is true.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    public static class ExecuteRequestExtensions
    {
        public static async Task<ClientResult> AsTypeless<TData>(this Task<ClientResult<TData>> request_task)
        {
            var result = await request_task.ConfigureAwait(continueOnCapturedContext: false);

            return result.AsTypeless();
        }

        public static async Task<ClientResult<TResult>> HandleResult<TData, TResult>(
            this Task<ClientResult<TData>> request_task,
            Func<TData, TResult> success
        )
        {
            var result = await request_task.ConfigureAwait(continueOnCapturedContext: false);
            if (result.Success)
            {
                // An exception thrown by success escapes through the returned task rather than
                // becoming a failed ClientResult.
                return ClientResult.Ok<TResult>(success.Invoke(result.Value));
            }

            return result.AsType<TResult>();
        }

        public static async Task<ClientResult<TResult>> HandleAwaitableResult<TData, TResult>(
            this Task<ClientResult<TData>> request_task,
            Func<TData, Task<ClientResult<TResult>>> success
        )
        {
            var result = await request_task.ConfigureAwait(continueOnCapturedContext: false);
            if (result.Success)
            {
                // Unlike HandleResult, the delegate's own ClientResult is returned as is, so a
                // failure from the second call surfaces unchanged.
                return await success.Invoke(result.Value).ConfigureAwait(continueOnCapturedContext: false);
            }

            return result.AsType<TResult>();
        }
    }
}
