/*
 * Identifies a client by computer, domain and user, with offset timestamps for connection start
 * and last check.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class LicensingRequestModel
	{
		public string ComputerName { get; set; }
		public string DomainName { get; set; }
		public string UserName { get; set; }
		public DateTimeOffset ConnectedSince { get; set; }
		public DateTimeOffset LastCheck { get; set; }
	}
}
