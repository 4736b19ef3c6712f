/*
 * Identifies the server by name, product name and version, and tenant ID. It also records whether
 * config profiles are enabled.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class ServerInfo
	{
		public string ServerName { get; set; }
		public string ProductName { get; set; }
		public string ProductVersion { get; set; }
		public string TenantId { get; set; }
		public bool ConfigProfilesEnabled { get; set; }
	}
}
