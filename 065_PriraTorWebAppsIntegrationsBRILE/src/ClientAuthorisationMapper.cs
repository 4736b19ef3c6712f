// Written for the build: the mapping the action providers call from the web app's client authorisation (064) to
// the integration-services client's; not shipped here (038 and 016 hold their own, for their own targets).
using IntegrationClient = PriraTor.IntegrationServices.Client;
using AuthenticationModels = PriraTor.WebApps.Integrations.Authentication;

namespace PriraTor.WebApps.Integrations.BRILELIN;

internal static class ClientAuthorisationMapper
{
    public static IntegrationClient.ClientAuthorisation Map(AuthenticationModels.ClientAuthorisation input)
    {
        if (input.Type != AuthenticationModels.InteractiveAuthenticationTypes.OAuth2 || input.OAuth is null)
        {
            return new IntegrationClient.ClientAuthorisation { Type = IntegrationClient.ClientAuthorisationType.NONE };
        }

        return new IntegrationClient.ClientAuthorisation
        {
            Type = IntegrationClient.ClientAuthorisationType.OAUTH2,
            OAuth2 = new IntegrationClient.OAuth2ClientAuthorisation
            {
                AccessToken = input.OAuth.AccessToken,
                ExpiresAt = input.OAuth.ExpiresAt,
                AdditionalProperties = input.OAuth.AdditionalProperties?.ToDictionary(p => p.Key, p => p.Value)
            }
        };
    }
}
