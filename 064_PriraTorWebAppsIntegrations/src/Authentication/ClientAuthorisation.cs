/*
 * The client's interactive authorisation: its type and OAuth token details, exposed through the
 * session's client authorisation interface.
 */
using PriraTor.WebApps.Integrations.Authentication.OAuth;
using PriraTor.WebApps.Session;

namespace PriraTor.WebApps.Integrations.Authentication;

public class ClientAuthorisation : ISessionIntegrationClientAuthorisation
{
    public InteractiveAuthenticationTypes Type { get; init; }
    public OAuth2ClientAuthorisation OAuth { get; init; }
}
