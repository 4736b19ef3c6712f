using System;
using System.Net.Http;

namespace PriraTor.AuthorityServer.Http.Resilience
{
    /// <summary>
    /// Retry strategy that retries while the server is offline with the timout/backoff defined by the specified <see cref="IServerOfflineHandler"/>.
    /// </summary>
    public sealed class ServerOfflineRetryStrategy : IRetryStrategy
    {
        private readonly IServerOfflineHandler _offlineHandler;

        public ServerOfflineRetryStrategy(IServerOfflineHandler offline_handler)
        {
            _offlineHandler = offline_handler;
        }

        /// <summary>
        /// The arguments are ignored: the handler alone decides, and a zero delay means retries
        /// follow one another with no pause.
        /// </summary>
        public ShouldRetryResult ShouldRetry(ShouldRetryArguments arguments)
        {
            return new ShouldRetryResult
            {
                Delay = System.TimeSpan.Zero,
                Retry = _offlineHandler.ShouldRetry()
            };
        }
    }

    /// <summary>
    /// Provides information about a request that is going to be retried.
    /// </summary>
    public sealed class ShouldRetryArguments
    {
        /// <summary>
        /// The number of times the request has been attempted
        /// </summary>
        public required int RetryAttempt { get; init; }

        /// <summary>
        /// Reason for the retry
        /// </summary>
        public required RetryReason Reason { get; init; }
    }

    /// <summary>
    /// The result of <see cref="IRetryStrategy.ShouldRetry(ShouldRetryArguments)"/>
    /// </summary>
    public sealed class ShouldRetryResult
    {
        /// <summary>
        /// Gets or sets the time to delay before retrying
        /// </summary>
        public required TimeSpan Delay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request should be retried.
        /// </summary>
        public bool Retry { get; set; }
    }

    /// <summary>
    /// <see cref="IRetryStrategy"/> that uses an exponential back-off strategy in amounts of 'n' seconds.
    /// </summary>
    public sealed class WaitAndRetryStrategy : IRetryStrategy
    {
        /// <summary>
        /// Zero or a negative value means no retries at all, since RetryAttempt starts at 0.
        /// </summary>
        private readonly int _maxRetryAttempts;

        /// <param name="maxRetryAttempts">The max number of times to retry a request</param>
        public WaitAndRetryStrategy(int maxRetryAttempts)
        {
            _maxRetryAttempts = maxRetryAttempts;
        }

        public ShouldRetryResult ShouldRetry(ShouldRetryArguments args)
        {
            // Wait is 2^attempt seconds, capped at 60: attempts 0, 1, 2, 5, 6 give 1, 2, 4, 32, 60
            // seconds.
            double exponentialBackoff = System.Math.Min(Math.Pow(2, args.RetryAttempt), 60);
            return new ShouldRetryResult
            {
                Delay = TimeSpan.FromSeconds(exponentialBackoff),
                Retry = args.RetryAttempt < _maxRetryAttempts
            };
        }
    }
}
