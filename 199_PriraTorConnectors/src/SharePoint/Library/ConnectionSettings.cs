/*
 * Settings read by ClientContextFactory: AuthenticationMethod picks the context type, and the
 * factory reads SiteUrl only in its legacy online branch.
 */
namespace PriraTor.Connectors.SharePoint.Library
{
    public class ConnectionSettings
    {
        // Sharepoint Site URL
        public string SiteUrl { get; set; }

        // Azure Tenant ID
        public string TenantId { get; set; }

        /// <summary>
        /// Whether this is empty decides between two-part and domain network credentials.
        /// </summary>
        public string Domain { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public AuthenticationMethods AuthenticationMethod { get; set; }

        // OAuth Authentication Options
        public OAuthConnectionSettings OAuthOptions { get; set; }
    }
}
