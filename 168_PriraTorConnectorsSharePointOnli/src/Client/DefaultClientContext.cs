using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// Base context that stamps a User-Agent on every request and retries responses with status 429 or
/// 503.
/// </summary>
internal class DefaultClientContext : ClientContext
{
    private const int TOO_MANY_REQUESTS_STATUS_CODE = 429;
    private const int SERVICE_UNAVAILABLE_STATUS_CODE = 503;
    private const int MAX_RETRIES = 3;
    private const string RETRY_AFTER_HEADER = "Retry-After";

    private protected ILogger _logger;

    public string UserAgent { get; }

    public DefaultClientContext(Uri web_uri, ILogger logger) : base(web_uri)
    {
        _logger = logger;

        var version = Process.GetCurrentProcess().MainModule.FileVersionInfo;
        var company = version.CompanyName;
        var current_version = $"{version.ProductMajorPart}.{version.ProductMinorPart}";

        UserAgent = $"ISV|FenbeVoIP|{company}/{current_version}";
    }

    protected override void OnExecutingWebRequest(WebRequestEventArgs args)
    {
        var web_request = args.WebRequestExecutor.WebRequest;
        // This hook runs for every request just before it is sent, so each request carries the
        // same User-Agent.
        web_request.UserAgent = UserAgent;

        _logger.LogDebug($"Executing web request: Method='{web_request.Method}' PathAndQuery='{web_request.RequestUri.PathAndQuery}' UserAgent='{web_request.UserAgent}'");

        base.OnExecutingWebRequest(args);
    }

    public override void ExecuteQuery()
    {
        ExecuteWithRetry(new ClientRequestContext());
    }

    // Executes a query within the CSOM runtime.  May throw an exception even if the server returns success (for legacy OData reasons).
    // The underlying query can be retried for transient server errors up to 3 times and may succeed on retry.
    protected void ExecuteWithRetry(ClientRequestContext request_context)
    {
        // retry_count counts only 429/503 retries. Every other failure leaves the loop by
        // throwing.
        for (var retry_count = 0; true;)
            try
            {
                ExecuteOrRetryQuery(request_context);

                break;
            }
            catch (WebException we) when (we.Status == WebExceptionStatus.ProtocolError)
            {
                if (we.Response is HttpWebResponse hwr)
                {
                    var code = (int)hwr.StatusCode;

                    if (code == TOO_MANY_REQUESTS_STATUS_CODE || code == SERVICE_UNAVAILABLE_STATUS_CODE)
                    {
                        _logger.LogWarning("Request failed with status code {StatusCode}", hwr.StatusCode);

                        // With MAX_RETRIES of 3, the query runs at most four times: the first try
                        // plus three retries.
                        if (++retry_count > MAX_RETRIES)
                            throw;

                        var retry_delay = CalculateRetryDelay(hwr, retry_count);

                        _logger.LogInformation("Waiting {TotalSeconds} seconds before retry", retry_delay.TotalSeconds);

                        Thread.Sleep(retry_delay);
                    }
                    else
                        throw new Exception("Exceeded retry limit", we);
                }
                else
                    throw;
            }
    }

    // Executes a query as a new CSOM runtime operation, or alternatively retries the last failed operation.
    // Throws a WebException for server errors just like CSOM.
    private void ExecuteOrRetryQuery(ClientRequestContext request_context)
    {
        try
        {
            // A null ClientRequest marks the first attempt. After a failure the stored request is
            // replayed with RetryQuery instead of being rebuilt.
            if (request_context.ClientRequest is null)
            {
                // This is a first time execute, not a retry
                TraceCorrelationId = request_context.CorrelationId.ToString();

                base.ExecuteQuery();
            }
            else
                RetryQuery(request_context.ClientRequest);
        }
        catch (WebException ex)
        {
            // WebException is the method by which CSOM communicates server errors.
            // If the server returns a WebException, extract the client request to support query retries.
            // The ClientRequests sometimes contains an OData error indicated by a 200 OK response,
            // even when ExecuteQuery throws.
            // The ClientRequest originally returned by ExecuteQuery() is lost when an exception is thrown,
            // so it must be retrieved from the exception metadata bag.
            //
            //    For example:
            //    "The sign-in name or password does not match one in the Microsoft account system"
            var client_request = (ClientRequestWrapper)ex.Data["ClientRequest"];
            // Storing the request here turns the next pass of ExecuteWithRetry into a replay.
            request_context.ClientRequest = client_request.Value;

            throw;
        }
    }

    /// <summary>
    /// A parseable Retry-After header wins, either as seconds or as an HTTP date, and is not
    /// capped. Otherwise the delay is 3^retry_count seconds.
    /// </summary>
    private static TimeSpan CalculateRetryDelay(HttpWebResponse response, int retry_count)
    {
        var retry_after = response.Headers.Get(RETRY_AFTER_HEADER);

        // See https://learn.microsoft.com/en-us/dotnet/api/system.net.http.headers.retryconditionheadervalue
        if (retry_after != null
            && RetryConditionHeaderValue.TryParse(retry_after, out var header_value))
        {
            //Use the Retry-After value from the response header, if it exists
            if (header_value.Date.HasValue)
            {
                // A date already in the past gives a zero delay, so the retry runs at once.
                var until_date = header_value.Date.Value - DateTimeOffset.Now;
                return until_date > TimeSpan.Zero ? until_date : TimeSpan.Zero;
            }
            else if (header_value.Delta.HasValue)
                return header_value.Delta.Value;
        }

        // Use exponential back-off: 3 seconds, 9 seconds, 27 seconds
        return TimeSpan.FromSeconds(Math.Pow(3, retry_count));
    }
}
