/*
 * Sends authenticated GET requests to a fixed base address and turns unsuccessful responses into
 * typed exceptions. Each call builds a fresh HttpClient whose handler chain runs authentication,
 * then logging, then the platform HttpClientHandler with a certificate callback that rejects any
 * policy error. GetStreamAsync resolves the path against the base address, sends the request,
 * checks the status and only then returns the body stream. Failed responses are logged with their
 * body, which is parsed as an ApiErrorModel when possible to choose the exception type.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using FentaZo.Clients.MessageHandlers;
using FentaZo.Exceptions;
using FentaZo.Models;

namespace FentaZo.Clients;

/// <summary>
/// HTTP request base type containing pipeline configuration.
/// </summary>
public class HttpClientBase
{
    private readonly ILogger _logger;
    private readonly Uri _baseAddress;
    private readonly string _apiKey;

    protected HttpClientBase(ILogger logger, Uri base_address, string api_key)
    {
        _logger = logger;
        _baseAddress = base_address;
        _apiKey = api_key;
    }

    protected Task<HttpClient> CreateHttpClientAsync(
        CancellationToken cancellation_token)
    {
        // With disposeHandler true, disposing the client also disposes the whole handler chain
        // built for it.
        HttpClient client = new HttpClient(CreateMessageHandlerChain(_apiKey), disposeHandler: true)
        {
            BaseAddress = _baseAddress
        };
        return Task.FromResult(client);
    }

    private HttpMessageHandler CreateMessageHandlerChain(string api_key)
    {
        // The outermost handler sees the request first, so authentication is applied before
        // logging, and the innermost HttpClientHandler does the network send.
        return new AuthenticationMessageHandler(api_key)
        {
            InnerHandler = new LoggingMessageHandler(_logger)
            {
                InnerHandler = new HttpClientHandler() {
                    SslProtocols = SslProtocols.None,
                    ServerCertificateCustomValidationCallback = ValidateSslCertificate
                }
            }
        };
    }

    private bool ValidateSslCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors ssl_policy_errors)
    {
        // Any policy error, such as a name mismatch or an untrusted chain, is logged and then
        // fails the handshake.
        if (ssl_policy_errors == SslPolicyErrors.None)
        {
            return true;
        }

        _logger.Log(LogLevel.Warning, $"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");
        return false;
    }

    /// <summary>
    /// Perform a GET request and stream the response.
    /// </summary>
    /// <param name="path">Path to the request resource.</param>
    /// 
    /// <returns>
    /// A task that when complete resolves to <see cref="Stream"/> containing the desired response body.
    /// </returns>
    public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
    {
        var request = new HttpRequestMessage()
        {
            RequestUri = new Uri(_baseAddress, path),
            Method = HttpMethod.Get
        };
        using HttpClient client = await CreateHttpClientAsync(cancellation_token).ConfigureAwait(false);
        HttpResponseMessage response = await client.SendAsync(request, cancellation_token).ConfigureAwait(false);
        await ThrowErrorIfNotSuccessful(response).ConfigureAwait(false);

        return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
    }

    private async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }
        // The body is read once so the same text feeds the log, the parser and the exception.
        string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        _logger.Log(LogLevel.Warning, $"{nameof(HttpClientBase)}: Request was unsuccessful. StatusCode={response.StatusCode} Content='{content}'");
        ApiErrorModel? error = DeserialiseErrorResponse(content);
        var headers = response.Headers.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        // A null model, from an unparsable body, selects the non-generic exception.
        if (error == null)
        {
            throw new SwaggerException(response.ReasonPhrase, (int) response.StatusCode, content, headers, null);
        }

        throw new SwaggerException<ApiErrorModel?>(response.ReasonPhrase, (int) response.StatusCode, content, headers, error, null);
    }

    private static ApiErrorModel? DeserialiseErrorResponse(string content)
    {
        try
        {
            var settings = new JsonSerializerSettings();
            // Lets enum fields in the error body be read from their names.
            settings.Converters.Add(new StringEnumConverter(camelCaseText: false));
            return JsonConvert.DeserializeObject<ApiErrorModel>(content, settings);
        }
        catch {}

        // Reached when deserialisation throws, so malformed error bodies give null instead of an
        // exception.
        return null;
    }
}
