using System.Net.Http;

namespace PriraTor.Connectors.Shared.Http.MessageHandlers;

/// <summary>
/// Base class for HTTP message handlers which provide authentication
/// e.g. 'Basic', 'Bearer' etc.
/// </summary>
public abstract class AuthenticationHandler : DelegatingHandler
{
}
