/*
 * Repeats an async query on a delay schedule until its result is accepted or an overall time limit
 * expires.
 */
using Polly;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util
{
    /// <summary>
    /// Helper methods for Polly
    /// </summary>
    public static class PollyHelpers
    {
        /// <summary>
        /// Method that will invoke query Task and retry if <paramref name="test"/> condition
        /// is not matched
        /// </summary>
        public static async Task<T> PollWithTimeout<T>(
            Func<CancellationToken, Task<T>> query,
            Func<T, bool> test,
            TimeSpan timeout,
            Func<int, TimeSpan> wait,
            CancellationToken cancellationToken = default,
            Action<DelegateResult<T>, int, TimeSpan> onRetry = null)
        {
            onRetry = onRetry ?? ((result, i, arg3) => { });

            // An outer Polly timeout wraps an endless retry: while test returns true for a result,
            // the query runs again after wait(attempt), and the first result that fails test is
            // returned. Exceptions thrown by query are not retried.
            return await Policy.TimeoutAsync(timeout)
            .ExecuteAsync(async timeoutCt =>
            {
                return await
                Policy
                .HandleResult(test)
                .WaitAndRetryForeverAsync(
                    wait,
                    onRetry: onRetry)
                .ExecuteAsync(async retryCt => await query(retryCt), timeoutCt);
            }, cancellationToken);
        }
    }
}
