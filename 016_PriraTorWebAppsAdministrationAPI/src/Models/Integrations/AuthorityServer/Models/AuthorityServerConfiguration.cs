/*
 * API shape of the authority server settings, mapped to and from the stored settings; reads leave
 * ApiKey unset, and updates keep the stored key when it is null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerConfiguration
    {
        public bool Enabled { get; set; }
        public string Url { get; set; }
        public string ClientID { get; set; }
        public string ApiKey { get; set; }
        public string LookupCsvDirectory { get; set; }
        public bool UseSqliteDatabases { get; set; }
        public bool RemoteAuthorityMode { get; set; }
    }
}
