/*
 * Plain settings holder for an authority server: an enabled switch, its Url, ClientID and ApiKey,
 * plus two mode flags.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models;

public class AuthorityServerSettings
{
    public bool Enabled { get; set; }
    public string Url { get; set; }
    public string ClientID { get; set; }
    public string ApiKey { get; set; }
    
    public bool UseSqliteDatabases { get; set; }
    
    public bool RemoteAuthorityMode { get; set; }
}
