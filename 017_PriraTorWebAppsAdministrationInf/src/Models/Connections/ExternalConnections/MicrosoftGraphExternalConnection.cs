/*
 * Microsoft Graph connection settings: authentication and grant type, client id, tenant id,
 * secret, an optional OAuth provider id and a shared-mailbox flag.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public class MicrosoftGraphExternalConnection: ExternalConnection
{
    public string AuthenticationType { get; set; }
    public string GrantType { get; set; }
    public string ClientId { get; set; }
    public string TenantId { get; set; }
    public string Secret { get; set; }
    public Guid? OAuthProviderId { get; set; }
    public bool AllowSharedMailbox { get; set; }
}
