using System.Net.Http;

namespace PriraTor.Connectors.Shared.Http;

public sealed class HttpClientOptions
{
    public Uri? BaseAddress { get; set; }

    /// <summary>
    /// HttpClient's own timeout; it still applies alongside any per-request timeout set by a
    /// handler, and whichever is shorter cancels first.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

    /// <summary>
    /// Set to 'true' if the server certificate should be trusted
    /// </summary>
    public bool IgnoreSslCertificateErrors { get; set; }

    /// <summary>
    /// Gets the client side message handlers (excluding logging).
    /// The order of the provided message handlers is from outer to inner.
    /// e.g. First -> Second
    /// Where First is outer and Second is inner.
    /// </summary>
    public required List<DelegatingHandler> MessageHandlers { get; init; }
}
