// Written for the build: the administration models of the OAuth settings (not shipped), mapped to and
// from 037's OAuthOptions and ClientCredentialsOAuthOptions by OAuthAdministrationProfile.
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Models.Shared.OAuth;

[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("client-credentials", typeof(ClientCredentialsAuthenticationOptions))]
public abstract class OAuthAuthenticationOptions
{
    public string? Endpoint { get; set; }
}

public class ClientCredentialsAuthenticationOptions : OAuthAuthenticationOptions
{
    public string? ClientId { get; set; }
    public string? ClientSecret { get; set; }
    public bool IgnoreSslCertificateErrors { get; set; }
}
