// Missing from the shipped part; joined from the copy in 176 (OAuth2/ClientAuthentication).
namespace PriraTor.WebApps.Connectors.Authentication.OAuth2.ClientAuthentication;

/// <summary>
/// Applies several authenticators to the same request, in list order.
/// </summary>
internal class CompositeAuthenticator : ITokenClientAuthenticator
{
    private readonly IReadOnlyList<ITokenClientAuthenticator> _authenticators;

    public CompositeAuthenticator(params ITokenClientAuthenticator[] authenticators)
    {
        _authenticators = authenticators;
    }

    /// <summary>
    /// A later authenticator writing the same body key overwrites an earlier one's value.
    /// </summary>
    public void AddAuthentication(IDictionary<string, string> request_body)
    {
        foreach (var authenticator in _authenticators)
            authenticator.AddAuthentication(request_body);
    }

    /// <summary>
    /// An empty list leaves the message and body unchanged.
    /// </summary>
    public void AddAuthentication(HttpRequestMessage message)
    {
        foreach (var authenticator in _authenticators)
            authenticator.AddAuthentication(message);
    }
}
