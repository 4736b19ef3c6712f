/*
 * Abstract base for OAuth settings. XmlInclude lets XmlSerializer handle the client-credentials
 * subclass through base-typed properties.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Shared.OAuth;

[XmlInclude(typeof(ClientCredentialsAuthenticationSettings))]
public abstract class OAuthAuthenticationSettings
{
    public string Endpoint { get; set; }
}
