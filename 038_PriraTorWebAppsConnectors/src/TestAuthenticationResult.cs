/*
 * Record carrying an authentication test's outcome: success, whether OAuth is needed, and error
 * text.
 */
using PriraTor.WebApps.Connectors.Sdk.TrimConnector.Responses;


namespace PriraTor.WebApps.Connectors
{
    public record TestAuthenticationResult(bool Succeeded, bool OAuthRequired, string ErrorMessage);
}
