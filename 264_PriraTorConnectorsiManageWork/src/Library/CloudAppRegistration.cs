/*
 * Two string constants holding the client id and client secret.
 */
namespace PriraTor.Connectors.iManageWork.Library;

internal static class CloudAppRegistration
{
    public const string ClientId = "YOUR_CLIENT_ID";
    public const string ClientSecret = "YOUR_CLIENT_SECRET";
}
