/*
 * Supplies the OAuth scope lists, one for application permissions and one for delegated
 * permissions.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public static class OAuthScopes
    {
        public const string MAIL_READWRITE = "mail.readwrite";
        public const string MAIL_READWRITE_SHARED = "mail.readwrite.shared";
        public const string OFFLINE_ACCESS = "offline_access";
        public const string USER_READ = "user.read";

        public static IList<string> GetApplicationScopes()
        {
            // Application permissions use the single Graph .default scope rather than naming
            // scopes one by one.
            return new[]
            {
                "https://graph.microsoft.com/.default"
            };
        }

        public static IList<string> GetDelegatedScopes(bool allow_shared_mailbox)
        {
            // Offline access allows a refresh token to be issued. The shared-mailbox scope is
            // added only when shared mailboxes are allowed, giving four scopes instead of three.
            var scopes = new List<string>
            {
                OFFLINE_ACCESS,
                USER_READ,
                MAIL_READWRITE,
            };

            if (allow_shared_mailbox)
            {
                scopes.Add(MAIL_READWRITE_SHARED);
            }

            return scopes;
        }
    }
}
