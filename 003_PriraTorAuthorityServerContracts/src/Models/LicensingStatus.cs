/*
 * Bundles a status snapshot of server info, license files, pools and on-hold machines; no list is
 * initialised here.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class LicensingStatus
	{
		public ServerInfo Server { get; set; }
		public IList<LicenseFileModel> LicenseFiles { get; set; }
		public IList<LicensePoolModel> Pools { get; set; }
		public IList<OnHoldEntry> OnHold { get; set; }
	}
}
