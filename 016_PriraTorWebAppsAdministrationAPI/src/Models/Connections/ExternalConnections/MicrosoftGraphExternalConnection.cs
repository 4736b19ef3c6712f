/*
 * Microsoft Graph connection holding authentication and grant type strings, the client id, tenant
 * id and secret, an optional OAuth provider reference and a shared-mailbox flag. Its TypeId ties
 * it to the base class's "type" discriminator.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class MicrosoftGraphExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.MicrosoftGraph";

    public string AuthenticationType { get; set; }
    
    public string GrantType { get; set; }
    
    
    public string ClientId { get; set; }
    
    public string TenantId { get; set; }
    
    public string Secret { get; set; }

    public Guid? OAuthProviderId { get; set; }

    public bool AllowSharedMailbox { get; set; }
}
