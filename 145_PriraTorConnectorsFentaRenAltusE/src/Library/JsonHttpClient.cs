/*
 * Provides an abstract base for calling a JSON HTTP service at a fixed base address. The
 * constructor builds one HttpClient over a chain of delegating handlers. Every verb helper takes
 * the same path: build a request against the base address with a matching Accept header, send it
 * through SendAsync, and let the subclass's ThrowErrorIfNotSuccessful reject failed responses. It
 * then reads the body under CancellationWrapper and, for the typed helpers, deserialises it with
 * the shared serialiser settings.
 */
using System.IO;
using System.Net.Http.Headers;
using System.Security.Authentication;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.MessageHandlers;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Errors;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public abstract class JsonHttpClient : IDisposable
{
    private bool _isDisposed;
    /// <summary>
    /// Also handed to the logging handler, so request logs and SSL warnings go to the same logger.
    /// </summary>
    private protected readonly ILogger _logger;
    private readonly Uri _baseAddress;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Null members are left out of written JSON, and unknown response members are skipped instead
    /// of failing. Dates use the given pattern, where K writes the offset or Z according to the
    /// DateTime kind that RoundtripKind keeps.
    /// </summary>
    private protected readonly JsonSerializerSettings _serialiserSettings = new()
    {
        NullValueHandling = NullValueHandling.Ignore,
        MissingMemberHandling = MissingMemberHandling.Ignore,
        DateFormatString = "yyyy-MM-ddTHH:mm:ssK",
        DateFormatHandling = DateFormatHandling.IsoDateFormat,
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
    };

    /// <summary>
    /// Awaited by every verb helper right after sending and before the body is read, so a failed
    /// status surfaces here and not as a deserialisation error.
    /// </summary>
    public abstract Task ThrowErrorIfNotSuccessful(HttpResponseMessage response,
        CancellationToken cancellation_token = default);

    public JsonHttpClient(Uri base_uri, ILogger logger, IAuthenticationHandler authentication_handler)
    {
        _baseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        // Requests pass from the outermost handler inwards (authorisation, impersonation, logging,
        // then the network handler), so the logging handler sees each request after both outer
        // handlers have processed it.
        var http_handler = new AuthorisationMessageHandler(authentication_handler)
        {
            InnerHandler = new ImpersonationMessageHandler(authentication_handler)
            {
                InnerHandler = new LoggingMessageHandler(logger)
                {
                    InnerHandler = new HttpClientHandler()
                    {
                        // Important! Had to set this for HTTPS connections https://stackoverflow.com/a/59584107
                        SslProtocols = SslProtocols.None,
                        ServerCertificateCustomValidationCallback = ValidateSslCertificate
                    }
                }
            }
        };
        _httpClient = new HttpClient(http_handler) { BaseAddress = _baseAddress };
    }

    /// <summary>
    /// Returns null instead of throwing when the body is not a JSON object, including empty or
    /// non-JSON text, so callers must check for null.
    /// </summary>
    protected static OtherError DeserialiseErrorResponse(string content)
    {
        try
        {
            dynamic attempt_to_parse_json = JObject.Parse(content);
            return attempt_to_parse_json.ToObject<OtherError>();
        }
        catch
        {
            // ignored
        }

        return null;
    }

    protected static Unauthorised DeserialiseUnauthorisedResponse(string content)
    {
        try
        {
            dynamic attempt_to_parse_json = JObject.Parse(content);
            return attempt_to_parse_json.ToObject<Unauthorised>();
        }
        catch
        {
            // ignored
        }

        return null;
    }

    /// <summary>
    /// new Uri(base, path) follows standard relative resolution. With a base ending in /api/, the
    /// path folders gives /api/folders; without the trailing slash it gives /folders. A path
    /// starting with / replaces the whole base path.
    /// </summary>
    public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
    {
        var request_message = new HttpRequestMessage
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Get
        };
        request_message.Headers.Accept.Clear();
        request_message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        var response = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

        string response_content = await CancellationWrapper(response.Content.ReadAsStringAsync(), cancellation_token)
            .ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(response_content, _serialiserSettings);
    }

    /// <summary>
    /// Like GetAsync, but asks for text/plain and returns the body unparsed.
    /// </summary>
    public async Task<string> GetTextAsync(string path, CancellationToken cancellation_token = default)
    {
        var request_message = new HttpRequestMessage
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Get
        };
        request_message.Headers.Accept.Clear();
        request_message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain"));

        var response = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

        return await CancellationWrapper(response.Content.ReadAsStringAsync(), cancellation_token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// The caller's HttpContent is sent as the body unchanged; the generic overload below builds it
    /// from an object.
    /// </summary>
    public async Task<TResponse> PostAsync<TResponse>(string path, HttpContent request_content,
        CancellationToken cancellation_token = default)
    {
        var request_message = new HttpRequestMessage
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Post,
            Content = request_content
        };
        request_message.Headers.Accept.Clear();
        request_message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        var response = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

        string response_content = await CancellationWrapper(response.Content.ReadAsStringAsync(), cancellation_token)
            .ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(response_content, _serialiserSettings);
    }

    /// <summary>
    /// Serialises with the shared settings, so null members of the request are omitted from the
    /// body.
    /// </summary>
    public Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request,
        CancellationToken cancellation_token = default)
    {
        var request_content = new StringContent(JsonConvert.SerializeObject(request, _serialiserSettings),
            System.Text.Encoding.UTF8, "application/json");
        return PostAsync<TResponse>(path, request_content, cancellation_token);
    }

    public async Task<TResponse> PutAsync<TResponse>(string path, HttpContent request_content,
        CancellationToken cancellation_token = default)
    {
        var request_message = new HttpRequestMessage
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Put,
            Content = request_content
        };
        request_message.Headers.Accept.Clear();
        request_message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        var response = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

        string response_content = await CancellationWrapper(response.Content.ReadAsStringAsync(), cancellation_token)
            .ConfigureAwait(false);
        return JsonConvert.DeserializeObject<TResponse>(response_content, _serialiserSettings);
    }

    /// <summary>
    /// Builds a UTF-8 JSON body from the request object and delegates to the HttpContent overload.
    /// </summary>
    public Task<TResponse> PutAsync<TRequest, TResponse>(string path, TRequest request,
        CancellationToken cancellation_token = default)
    {
        var request_content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8,
            "application/json");
        return PutAsync<TResponse>(path, request_content, cancellation_token);
    }

    /// <summary>
    /// Sets no Accept header and returns the body as a stream. The response is not disposed here,
    /// so the caller owns the stream and must dispose it.
    /// </summary>
    public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
    {
        var request_message = new HttpRequestMessage
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Get
        };

        var response = await SendAsync(request_message, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

        return await CancellationWrapper(response.Content.ReadAsStreamAsync(), cancellation_token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Logs the method and URI before sending. It does not check the status, so code that calls it
    /// directly must handle failed responses itself.
    /// </summary>
    public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellation_token = default)
    {
        _logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");

        return _httpClient.SendAsync(request, cancellation_token);
    }

    /// <summary>
    /// Races the task against one the token cancels, then awaits whichever finishes first. A fault
    /// in the task is rethrown, and a fired token throws a cancellation exception; the original
    /// task is not itself cancelled.
    /// </summary>
    protected static async Task CancellationWrapper(Task task, CancellationToken cancellation_token)
    {
        var cancel_task = new TaskCompletionSource<bool>();
        cancellation_token.Register(() => cancel_task.TrySetCanceled());
        await (await Task.WhenAny(task, cancel_task.Task)).ConfigureAwait(false);
        // await task: Raises an exception in case of error needed for proper error handling.
    }

    protected static async Task<TResult> CancellationWrapper<TResult>(Task<TResult> task,
        CancellationToken cancellation_token)
    {
        var task_completion_source = new TaskCompletionSource<TResult>();
        cancellation_token.Register(() => task_completion_source.TrySetCanceled());

        // The outer await picks the first finished task, and the inner await returns its result or
        // rethrows its exception.
        return await (await Task.WhenAny(task, task_completion_source.Task)).ConfigureAwait(false);
    }

    // See https://learn.microsoft.com/en-us/dotnet/api/system.net.security.sslpolicyerrors?view=net-7.0
    private bool ValidateSslCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
        System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors ssl_policy_errors)
    {
        // Accepts the server certificate only when there are no policy errors. Any other result is
        // logged as a warning and the connection is refused.
        if (ssl_policy_errors == System.Net.Security.SslPolicyErrors.None)
            return true;

        _logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");

        return false;
    }

    /// <summary>
    /// _isDisposed makes repeated calls do nothing. The HttpClient, and with it the handler chain,
    /// is disposed only on the disposing path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
                _httpClient.Dispose();

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
