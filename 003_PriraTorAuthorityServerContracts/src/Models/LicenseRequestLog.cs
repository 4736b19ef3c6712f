/*
 * Holds one logged license request: who asked (domain, machine, user), and which file, pool and
 * seat. It also has the outcome flags, optional error text with its type name, and a creation
 * timestamp with offset.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class LicenseRequestLog
	{
		public int ID { get; set; }
		public string Action { get; set; }
		public string Message { get; set; }
		public string DomainName { get; set; }
		public string MachineName { get; set; }
		public string UserName { get; set; }
		public string LicenseFileName { get; set; }
		public string LicensePoolName { get; set; }
		public int SeatNumber { get; set; }
		public bool Success { get; set; }
		public bool AlreadyConnected { get; set; }
		public string ErrorModel { get; set; }
		public string ErrorModelType { get; set; }
		public DateTimeOffset Created { get; set; }
	}
}
