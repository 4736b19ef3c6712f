/*
 * Two string arrays of OAuth scopes: delegated user scopes, and the single application-wide scope
 * used for client-credential access.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common
{
    internal class Constants
    {
        public static readonly string[] SCOPES =
        [
            "offline_access",
            "user.read",
            "Files.ReadWrite",
            "Sites.Read.All",
        ];

        public static readonly string[] ApplicationScopes =
        [
            "https://graph.microsoft.com/.default",
        ];
    }
}
