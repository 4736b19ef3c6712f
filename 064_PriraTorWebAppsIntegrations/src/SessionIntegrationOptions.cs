// Written for the build: the session helpers that the integration callers (016's integration handlers, 024, 056,
// 089) use to build an integration's options (not shipped).
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Session;

namespace PriraTor.WebApps.Integrations;

/// <summary>
/// The client authorisation the user gave an integration in this session.
/// </summary>
public static class ClientAuthorisationFactory
{
    /// <summary>
    /// The session's authorisation for the integration, or a default one (no interactive authorisation)
    /// when there is no session, the session has not used the integration, or it holds none.
    /// </summary>
    public static ClientAuthorisation FromSessionOrDefault(ISession? session, Guid integrationId)
    {
        if (session != null && session.TryGetIntegration(integrationId, out var integration) &&
            integration.ClientAuthorisation is ClientAuthorisation authorisation)
            return authorisation;

        return new ClientAuthorisation();
    }

    /// <summary>
    /// As above, logging when the default is used (the forms integration output (051) runs with or without a
    /// user's session).
    /// </summary>
    public static ClientAuthorisation FromSessionOrDefault(ISession? session, Guid integrationId, ILogger logger)
    {
        if (session != null && session.TryGetIntegration(integrationId, out var integration) &&
            integration.ClientAuthorisation is ClientAuthorisation authorisation)
            return authorisation;

        logger.LogDebug("No session authorisation for integration {integrationId}; using the default", integrationId);
        return new ClientAuthorisation();
    }

    /// <summary>The default authorisation (no interactive authorisation), for callers without a session.</summary>
    public static ClientAuthorisation CreateDefault() => new ClientAuthorisation();
}

/// <summary>
/// The instance setting values a session replaces for an integration.
/// </summary>
public static class IntegrationSettingsOverrides
{
    /// <summary>
    /// A session holds credentials for an integration (they reach the settings through the password filter's
    /// integration-credential placeholders) but no setting values of its own, so nothing is replaced.
    /// </summary>
    public static IDictionary<string, string> FromSession(ISession? session, Guid integrationId) =>
        new Dictionary<string, string>();
}
