// The ECM API client's HTTP handler and factory (written from 156's callers).
using Microsoft.Extensions.Logging;
using PriraTor.ObjectiveEcmApi.Authentication;

namespace PriraTor.ObjectiveEcmApi;

/// <summary>
/// An HttpClientHandler that also keeps the logger it is given; Create below accepts any
/// HttpMessageHandler, so this type is one transport a caller can pass in.
/// </summary>
public class EcmHttpClientHandler : HttpClientHandler
{
    private readonly ILogger _logger;

    public EcmHttpClientHandler(ILogger logger)
    {
        _logger = logger;
    }

    public bool IgnoreSslCertificateErrors
    {
        get => ServerCertificateCustomValidationCallback != null;
        set => ServerCertificateCustomValidationCallback = value ? DangerousAcceptAnyServerCertificateValidator : null;
    }
}

public class EcmHttpClientFactory
{
    private readonly ILogger _logger;

    public EcmHttpClientFactory(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Each call returns a new EcmHttpClient that shares this factory's logger; the message handler
    /// and authentication handler are passed through as given.
    /// </summary>
    public EcmHttpClient Create(Uri server_url, HttpMessageHandler handler, AuthenticationHandler authentication_handler)
    {
        return new EcmHttpClient(_logger, server_url, handler, authentication_handler);
    }
}
