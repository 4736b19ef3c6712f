/*
 * Carries a single API key string as the security settings.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class SecuritySettingsModel
    {
        public string ApiKey { get; set; }
    }
}
