/*
 * API model of the server identity returned by the server info handler, mapped from the service
 * DTO.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerInfo
    {
        public string ServerName { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string TenantId { get; set; }
    }
}
