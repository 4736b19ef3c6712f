using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;

/// <summary>
/// Base class for PriraTor server authentication configuration.
/// Derived classes describe concrete authentication methods such as No authentication and OAuth2 client credentials.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter), "authenticationType")]
[JsonInheritance("oauth", typeof(OAuthPriraTorAuthentication))]
[JsonInheritance("none", typeof(NoPriraTorServerAuthentication))]
[JsonInheritance("apiKey", typeof(ApiKeyPriraTorServerAuthentication))]

public abstract class PriraTorServerAuthentication
{
}
