/*
 * Holds license key text together with a server name.
 */
using Newtonsoft.Json;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class LicenseKey
    {
        public string Text { get; set; }

        public string ServerName { get; set; }
    }
}
