/*
 * Builds license usage reports from audit records: a per-request log report, a CSV export of that
 * report, per-license statistics with user sessions, and a summary of audit storage sizes. The log
 * report and statistics paths first call CleanupAuditLog, which removes audit records older than
 * the configured number of archive months, and only then query the audit repository. The license
 * repository supplies seat counts and pool names for the license files named in the audit data.
 * Errors in cleanup and in building a single statistics entry are logged and swallowed, so the
 * report is still returned.
 */
namespace PriraTor.AuthorityServer.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using PriraTor.AuthorityServer.Contracts.Models;
    using PriraTor.AuthorityServer.Contracts.Request;
    using PriraTor.AuthorityServer.Database.Entities;
    using PriraTor.AuthorityServer.IO;
    using PriraTor.AuthorityServer.Licensing.Database;
    using PriraTor.AuthorityServer.Settings.Models;

    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Logging;

    using Newtonsoft.Json;

    public class LicenseReporting
    {
        private readonly ILogger<LicenseReporting> _logger;

        private readonly IAuditRepository _auditRepository;

        private readonly ILicensingRepository _licenseRepository;

        private readonly IAppFolders _appFolders;

        private readonly ServerSettings _settings;

        public LicenseReporting(ILogger<LicenseReporting> logger, IAuditRepository audit_repository, ILicensingRepository license_repository, ServerSettings settings, IAppFolders app_folders)
        {
            _logger = logger;
            _auditRepository = audit_repository;
            _licenseRepository = license_repository;
            _settings = settings;
            _appFolders = app_folders;
        }

        /// <summary>
        /// Each record yields at most one line, and records consumed by an earlier line are
        /// skipped. A successful CONNECT gives a CONNECTION line. Any other record that is not a
        /// DISCONNECT gives an ONHOLD or ERROR line. DISCONNECT records never give a line of their
        /// own. Lookups use FirstOrDefault, so they take the first match in the order the
        /// repository returns the records.
        /// </summary>
        public List<LicenseRequestLogReportLine> GetLicenseLogReport(LicenseReportRequest request)
        {
            this.CleanupAuditLog();
            var data = _auditRepository.GetByDateRange(request.StartDate, request.EndDate);
            List<LicenseRequestLogReportLine> report = new List<LicenseRequestLogReportLine>();

            // Holds the IDs of records already folded into an earlier line. The check at the top
            // of the loop relies on this list, so the same record is not reported twice.
            var handled = new List<int>();
            // Fetched once before the loop and reused for every record, instead of querying per
            // record.
            var license_pools = _licenseRepository.GetAllLicensePools();
            foreach (var requestLog in data)
            {
                if (!handled.Contains(requestLog.ID))
                {
                    // Drop everything into a data structure
                    var report_line = new LicenseRequestLogReportLine()
                    {
                        MachineName = requestLog.MachineName,
                        DomainName = requestLog.DomainName,
                        LicenseFileName = requestLog.LicenseFileName,
                        UserName = requestLog.UserName,
                        Message = requestLog.Message,
                        Success = requestLog.Success,
                        SeatNumber = requestLog.SeatNumber
                    };

                    // When the license file is not found, the pool is never looked up.
                    // LicenseCount and LicensePoolName then keep their default values on the line.
                    LicensePool? pool = null;
                    var lic_file = _licenseRepository.GetLicenseFile(requestLog.LicenseFileName);
                    if (lic_file != null)
                    {
                        report_line.LicenseCount = lic_file.Count;
                        pool = license_pools.FirstOrDefault(pool => pool.LicenseFileName == requestLog.LicenseFileName);
                        if (pool != null)
                        {
                            report_line.LicensePoolName = pool.Name;
                        }
                    }

                    // A failed CONNECT does not enter this branch. It falls through to the failure
                    // branch below.
                    if (requestLog.Action == "CONNECT" && requestLog.Success)
                    {
                        handled.Add(requestLog.ID);

                        report_line.Type = "CONNECTION";
                        report_line.Connected = requestLog.Created;

                        // Now get the DISCONNECT
                        var disconnectLog = data.FirstOrDefault(dis => dis.UserName == requestLog.UserName &&
                                                   dis.Action == "DISCONNECT" &&
                                                   dis.Created > requestLog.Created &&
                                                   dis.DomainName == requestLog.DomainName &&
                                                   dis.MachineName == requestLog.MachineName);

                        // With no later matching DISCONNECT, Disconnected and ConnectedTimeSpan
                        // keep their defaults, and the CSV shows them as empty cells. Example: a
                        // connect at 09:00 and a disconnect at 11:30 give a span of 02:30:00.
                        if (disconnectLog != null)
                        {
                            report_line.Disconnected = disconnectLog.Created;
                            report_line.ConnectedTimeSpan = report_line.Disconnected.Subtract(report_line.Connected);
                            handled.Add(disconnectLog.ID);
                            // Also do subsequent attempts to CONNECT before DISCONNECT
                            var connect_while_connected = data.Where(rl => rl.UserName == requestLog.UserName &&
                                                                           rl.DomainName == requestLog.DomainName &&
                                                                           rl.MachineName == requestLog.MachineName &&
                                                                           rl.Action == "CONNECT" &&
                                                                           rl.Created > requestLog.Created &&
                                                                           rl.Created < disconnectLog.Created &&
                                                                           rl.AlreadyConnected);
                            // Repeat CONNECTs flagged AlreadyConnected that fall strictly between
                            // the connect and its disconnect are consumed here. Without this, a
                            // successful repeat would produce its own CONNECTION line.
                            handled.AddRange(connect_while_connected.Select(rl => rl.ID));
                        }

                        // The line is added even when no disconnect was found, which leaves the
                        // session open-ended.
                        report.Add(report_line);
                    }
                    else if (requestLog.Action != "DISCONNECT")
                    {
                        // For this type, ErrorModel holds the OnHoldEntry as JSON, and its release
                        // time is copied onto the line.
                        if (requestLog.ErrorModelType == "OnHoldEntry")
                        {
                            report_line.Type = "ONHOLD";
                            var entry = JsonConvert.DeserializeObject<OnHoldEntry>(requestLog.ErrorModel);
                            report_line.OnHold = true;
                            report_line.OnHoldReleased = entry.ReleaseTime;
                        }
                        else
                        {
                            report_line.Type = "ERROR";
                            report_line.ConnectionFailureMessages = requestLog.Message;
                        }

                        // Get the next successful CONNECT and work out how many attempts
                        var nextDateTime = DateTimeOffset.Now;
                        // Finds the next successful CONNECT for the same user, domain and machine.
                        // If there is none, the window for counting retries runs up to the current
                        // time.
                        var nextConnect = data.FirstOrDefault(rl => rl.UserName == requestLog.UserName &&
                                                                             rl.DomainName == requestLog.DomainName &&
                                                                             rl.MachineName == requestLog.MachineName &&
                                                                             rl.Action == "CONNECT" &&
                                                                             rl.Success &&
                                                                             rl.Created > requestLog.Created);

                        if (nextConnect != null)
                        {
                            nextDateTime = nextConnect.Created;
                        }

                        // Counts records of any action, including DISCONNECTs, strictly after this
                        // record and strictly before the next success. Example: failures at 10:00,
                        // 10:05 and 10:10 with a success at 10:15. The 10:00 line counts two later
                        // records and reports 3 attempts. The 10:15 success is outside the window,
                        // so it still gets its own CONNECTION line.
                        var attempts = data.Where(rl => rl.UserName == requestLog.UserName &&
                                                                             rl.DomainName == requestLog.DomainName &&
                                                                             rl.MachineName == requestLog.MachineName &&
                                                                             rl.Created > requestLog.Created &&
                                                                             rl.Created < nextDateTime);

                        report_line.ConnectionAttempts = attempts.Count() + 1;
                        // Marks the counted retries as handled, so they do not each start another
                        // failure line.
                        handled.AddRange(attempts.Select(rl => rl.ID));
                        report.Add(report_line);
                    }
                }
            }

            return report;
        }

        /// <summary>
        /// Missing bounds default to the seven days before today through today. Both defaults are
        /// at midnight, because DateTime.Today carries no time of day.
        /// </summary>
        public LicensesReport GetLicenseLogStatistics(DateTime? start_date, DateTime? end_date)
        {
            start_date = start_date ?? DateTime.Today.AddDays(-7);
            end_date = end_date ?? DateTime.Today;
            return GetLicenseLogStatisticsCore(start_date.Value, end_date.Value);
        }

        /// <summary>
        /// Builds one LicenseLogReport per statistics row from the audit repository and attaches
        /// the failed connections for the same range.
        /// </summary>
        private LicensesReport GetLicenseLogStatisticsCore(DateTime start_date, DateTime end_date)
        {
            CleanupAuditLog();
            var failed_connections = _auditRepository.GetFailedConnections(start_date, end_date);
            var stats = _auditRepository.GetLicenseLogStatistics(start_date, end_date);

            var report = new List<LicenseLogReport>();

            foreach (var stat in stats)
            {
                // Each row is wrapped separately, so an exception while building one entry only
                // logs that entry and drops it. The other rows are still reported.
                try
                {
                    // LicenseCount is -1 when the license file named in the statistics is not
                    // found. Every entry also triggers a separate query for its user connections.
                    var entry = new LicenseLogReport()
                    {
                        AlreadyConnectedCount = stat.AlreadyConnectedCount,
                        Failures = stat.Failures,
                        LicenseCount = this.GetLicenseCountOrDefault(stat.LicenseFileName, -1),
                        LicenseFileName = stat.LicenseFileName,
                        TopMessage = stat.TopMessage,
                        TotalConnectionAttempts = stat.TotalConnectionAttempts,
                        TotalMachines = stat.TotalMachines,
                        TotalUsers = stat.TotalUsers,
                        ShowUserConnections = false,
                        UserConnections = this.GetLicenseUserConnections(stat.LicenseFileName, start_date, end_date)
                    };

                    report.Add(entry);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
            }

            return new LicensesReport()
            {
                LicenseLogReports = report,
                LicenseLogs = failed_connections
            };
        }

        /// <summary>
        /// Returns the file's Count, or default_count when the repository returns no file.
        /// </summary>
        private int GetLicenseCountOrDefault(string license_file_name, int default_count)
        {
            var lf = _licenseRepository.GetLicenseFile(license_file_name);
            return lf?.Count ?? default_count;
        }

        /// <summary>
        /// Pairs each CONNECT with the first DISCONNECT in the change list by the same user name
        /// after it. Machine and domain are not compared. A CONNECT with no such DISCONNECT is left
        /// out entirely, unlike in GetLicenseLogReport, which keeps open sessions.
        /// </summary>
        private IList<UserConnection> GetLicenseUserConnections(string license_file_name, DateTime start_date, DateTime end_date)
        {
            var changes = _auditRepository.GetLicenseConnectionStateChanges(license_file_name, start_date, end_date);
            var user_connections = new List<UserConnection>();

            foreach (var change in changes)
            {
                if (change.Action == "CONNECT")
                {
                    var user_connection = new UserConnection();
                    user_connection.Connected = change.Created;
                    user_connection.UserName = change.UserName;

                    var matching_disconnect = changes.FirstOrDefault(cul => cul.UserName == user_connection.UserName && cul.Action == "DISCONNECT" && cul.Created > user_connection.Connected);
                    if (matching_disconnect != null)
                    {
                        user_connection.Disconnected = matching_disconnect.Created;
                        user_connection.ConnectedTimeSpan = user_connection.Disconnected.Subtract(user_connection.Connected);
                        user_connections.Add(user_connection);
                    }
                }
            }

            return user_connections;
        }

        /// <summary>
        /// The full report is built before writing, and only the first request.Take lines are
        /// written. Fields are joined with commas as they are.
        /// </summary>
        public string GetReportCSV(LicenseReportRequest request)
        {
            var logs = this.GetLicenseLogReport(request);
            var content = new StringBuilder();

            // The column order here must match the argument order of the String.Join below. Any
            // change to one needs the same change to the other.
            var csv_header = "Type,LicensePoolName,LicenseFileName,NumberOfSeats,SeatNumber,MachineName,Domain,UserName,ConnectedDateTime,DisconnectedDateTime,ConnectedSessionLength,Attempts,OnHoldReleasedDateTime";
            content.AppendLine(csv_header);

            foreach (var log in logs.Take(request.Take))
            {
                var seat = log.SeatNumber == 0 ? 0 : log.SeatNumber;
                // A default DateTimeOffset becomes an empty cell. Other values are written through
                // their DateTime part, which drops the offset and uses the current culture's
                // format.
                var connected = log.Connected == default(DateTimeOffset) ? "" : log.Connected.DateTime.ToString();
                var disconnected = log.Disconnected == default(DateTimeOffset) ? "" : log.Disconnected.DateTime.ToString();
                var connectedLength = log.ConnectedTimeSpan == default(TimeSpan) ? "" : log.ConnectedTimeSpan.ToString();
                // Connection lines never set ConnectionAttempts, so it is 0 for them and their
                // Attempts cell is empty.
                var attempts = log.ConnectionAttempts == 0 ? "" : log.ConnectionAttempts.ToString();
                var onhold = log.OnHoldReleased == default(DateTimeOffset) ? "" : log.OnHoldReleased.DateTime.ToString();
                content.AppendLine(String.Join(",", log.Type, log.LicensePoolName, log.LicenseFileName, log.LicenseCount, seat, log.MachineName, log.DomainName, log.UserName, connected, disconnected, connectedLength, attempts, onhold));
            }
            return content.ToString();
        }

        /// <summary>
        /// Reports the audit database size in bytes, cast to long, and the computed size of the log
        /// folder.
        /// </summary>
        public AuditStatus GetAuditStatus()
        {
            return new AuditStatus()
            {
                AuditDatabaseFileSize = (long)_auditRepository.GetDatabaseSizeInBytes(),
                LogsFolderSize = DirectoryUtil.CalculateSize(_appFolders.LogFolderPath, "*", true)
            };
        }

        /// <summary>
        /// The cutoff is today at midnight, moved back by the configured number of archive months.
        /// Example: with 6 months, the cutoff is the same day six months ago. With 0, it is today.
        /// The cutoff is handed to DeleteExpiredRecords. Any exception, including missing logging
        /// settings, is logged, and the caller goes on with its query.
        /// </summary>
        private void CleanupAuditLog()
        {
            try
            {
                var archive_months = _settings.Logging.AuditDatabaseArchiveMonths;
                DateTime today = DateTime.Today;
                DateTime archive_month = today.AddMonths(-archive_months);
                _auditRepository.DeleteExpiredRecords(archive_month);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
    }
}
