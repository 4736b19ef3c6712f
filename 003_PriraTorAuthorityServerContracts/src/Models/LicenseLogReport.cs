/*
 * Defines report shapes for license activity. LicensesReport pairs per-license-file summaries with
 * the raw LicenseRequestLog entries, and each summary can list per-user connections. A separate
 * flattened line type holds one connection's details with attempt and failure tallies.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class LicensesReport
	{
		/// <summary>
		/// Both lists are interfaces with no initialiser, so they are null until assigned.
		/// </summary>
		public IList<LicenseLogReport> LicenseLogReports { get; set; }
		public IList<LicenseRequestLog> LicenseLogs { get; set; }
	}

	public class LicenseLogReport
	{
		public string LicenseFileName { get; set; }
		public int TotalConnectionAttempts { get; set; }
		public int Failures { get; set; }
		public int TotalMachines { get; set; }
		public int TotalUsers { get; set; }
		public int LicenseCount { get; set; }
		public int AlreadyConnectedCount { get; set; }
		public string TopMessage { get; set; }
		public IList<UserConnection> UserConnections { get; set; }
		/// <summary>
		/// A flag kept beside UserConnections, separate from whether that list is empty.
		/// </summary>
		public bool ShowUserConnections { get; set; }
	}

	public class LicenseRequestLogReportLine
	{
		public string Type { get; set; }
		public string LicensePoolName { get; set; }
		public string LicenseFileName { get; set; }
		public int LicenseCount { get; set; }
		public int SeatNumber { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
		public DateTimeOffset Connected { get; set; }
		public DateTimeOffset Disconnected { get; set; }
		/// <summary>
		/// Settable on its own; nothing here computes it from Connected and Disconnected.
		/// </summary>
		public TimeSpan ConnectedTimeSpan { get; set; }
		public string DomainName { get; set; }
		public string MachineName { get; set; }
		public string UserName { get; set; }
		public int ConnectionAttempts { get; set; }
		public int ConnectionFailures { get; set; }
		public string ConnectionFailureMessages { get; set; }
		public bool OnHold { get; set; }
		public DateTimeOffset OnHoldReleased { get; set; }
	}

	public class UserConnection
	{
		public string UserName { get; set; }
		public DateTimeOffset Connected { get; set; }
		public DateTimeOffset Disconnected { get; set; }
		public TimeSpan ConnectedTimeSpan { get; set; }
	}
}
