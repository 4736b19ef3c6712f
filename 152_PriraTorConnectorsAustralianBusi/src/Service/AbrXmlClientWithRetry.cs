using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Security;
using PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AustralianBusinessRegister.Service;

/// <summary>
/// Wraps the generated SOAP client so each call is retried on communication failures, and owns that
/// client: disposing this wrapper disposes it.
/// </summary>
internal sealed class AbrXmlClientWithRetry : IDisposable
{
    /// <summary>
    ///     The logger.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    ///     The ABR client.
    /// </summary>
    private readonly ABRXMLSearchSoapClient _client;

    /// <summary>
    ///     The disposed.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    ///     Initializes a new instance of the <see cref="AbrXmlClientWithRetry" /> class.
    /// </summary>
    public AbrXmlClientWithRetry(ABRXMLSearchSoapClient client, ILogger logger)
    {
        _logger = logger;
        _client = client;
    }

    /// <summary>
    ///     Invokes <see cref="ABRXMLSearchSoapClient.SearchByABNv201408Async"/> with retry support.
    /// </summary>
    /// <param name="search_string">Search String.</param>
    /// <param name="include_historical_details">Include historical details.</param>
    /// <param name="authentication_guid">Authentication GUID.</param>
    /// <returns>The <see cref="SearchByABNv201408Response"/>.</returns>
    public async Task<SearchByABNv201408Response> SearchByABNv201408Async(
        string? search_string,
        string? include_historical_details,
        string? authentication_guid)
    {
        // The lambda makes a fresh service call on every attempt, so a retry re-sends the request
        // instead of awaiting a task that has already failed.
        return await InvokeWithRetry<SearchByABNv201408Response>(() =>
            {
                return _client.SearchByABNv201408Async(search_string, include_historical_details, authentication_guid);
            }
        ).ConfigureAwait(false);
    }

    /// <summary>
    ///     Invokes <paramref name="operation"/> with retry support.
    /// </summary>
    private async Task<TResult> InvokeWithRetry<TResult>(Func<Task<TResult>> operation)
    {
        // Counts retries already made. It is 0 on the first call, so the first retry waits for
        // attempt 1.
        var retry_attempt = 0;

        while (true)
        {
            try
            {
                return await operation().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every failure is logged, including the last one that gets rethrown, so the log
                // shows each attempt.
                _logger.LogWarning("{ex}", ex);

                // With the limit in ShouldRetry, retries run for attempts 1 to 6. That allows up
                // to seven calls in total, with waits of 2, 4, 8, 16, 32 and 60 seconds (64 is
                // capped to 60).
                if (ShouldRetry(retry_attempt, ex))
                {
                    retry_attempt++;
                    
                    var delay = CalculateRetryDelay(retry_attempt);
                    _logger.LogWarning("Service is unavailable. Waiting {Delay:0.##} seconds before retrying", delay.TotalSeconds);
                    await Task.Delay(delay);
                    continue;
                }

                // Any other exception type, or a failure after the limit is reached, propagates
                // with its original stack trace.
                throw;
            }
        }
    }

    /// <summary>
    ///     Determines whether to perform a retry or not based on the given <see cref="retry_attempt"/>, and <see cref="ex"/>.
    /// </summary>
    /// <param name="retry_attempt">The retry attempt.</param>
    /// <param name="ex">The exception</param>
    /// <returns><see langword="true"/> if should retry based on given input; otherwise <see langword="false"/></returns>
    private bool ShouldRetry(int retry_attempt, Exception ex)
    {
        // Only communication-level failures are retried. Anything else, such as a fault raised by
        // the caller's own code, fails on the first attempt.
        return ex switch
        {
            SecurityNegotiationException => retry_attempt <= 5,
            CommunicationException => retry_attempt <= 5,
            _ => false
        };
    }

    /// <summary>
    ///     Attempts to determine an interval between 2 seconds and 1 minute after a failed call based on doubling the delay for each subsequent try.
    /// </summary>
    private static TimeSpan CalculateRetryDelay(int retry_attempt) => 
        TimeSpan.FromSeconds(Math.Min(Math.Pow(2, retry_attempt), 60));

    /// <summary>
    ///     Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    ///     <see langword="true" /> to release both managed and unmanaged resources;
    ///     <see langword="false" /> to release only unmanaged resources.
    /// </param>
    private void Dispose(bool disposing)
    {
        // The flag makes a repeated Dispose call do nothing instead of disposing the client twice.
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Dispose managed resources.
                ((IDisposable)_client)?.Dispose();
            }

            _isDisposed = true;
        }
    }

    /// <summary>
    ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
        Dispose(true);
        // Tells the runtime there is nothing left for a finalizer to do once the object has been
        // disposed.
        GC.SuppressFinalize(this);
    }
}
