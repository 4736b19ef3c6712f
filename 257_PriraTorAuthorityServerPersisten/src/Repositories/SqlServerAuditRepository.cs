/*
 * Stores and reads license request log records in SQL Server through one shared
 * ApplicationDbContext. Row queries go through EF Core and are turned into LicenseRequestLog
 * models by AuditMapper. Per-file statistics and bulk deletion run as raw SQL through Dapper on
 * the context's own connection. Every date bound is converted with ToUniversalTime before it is
 * compared with Created. Each write runs in an explicit transaction, and a failed write is logged
 * and rolled back rather than thrown to the caller.
 */
using PriraTor.AuthorityServer.Database.Entities;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Database;
using Microsoft.Extensions.Logging;
using Dapper;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

    public class SqlServerAuditRepository : IAuditRepository
    {

        private readonly ILogger _logger;
        private readonly ApplicationDbContext _dbContext;

        public SqlServerAuditRepository(
            ApplicationDbContext db_context,
             ILogger<SqlServerAuditRepository> logger)
        {
            _logger = logger;
            _dbContext = db_context;
        }

        public int GetDatabaseSizeInBytes()
        {
            return 0;
        }

        public IList<LicenseRequestLog> GetAll()
        {
            // AsEnumerable ends the database part of the query, so the newest-first sort runs in
            // SQL while AuditMapper.Map runs in memory on each loaded row.
            return _dbContext.LicenseRequests
                .OrderByDescending(i => i.Created)
                .AsEnumerable()
                .Select(AuditMapper.Map)
                .ToArray();
        }

        public IList<LicenseRequestLog> GetByDateRange(DateTime start_date, DateTime end_date)
        {
            // Both bounds are inclusive. A DateTime of Local or Unspecified kind is shifted to UTC
            // first, so the range matches Created in UTC.
            return _dbContext.LicenseRequests
                .Where(i => i.Created >= start_date.ToUniversalTime() &&
                    i.Created <= end_date.ToUniversalTime())
                .OrderByDescending(i => i.Created)
                .AsEnumerable()
                .Select(AuditMapper.Map)
                .ToArray();
        }

        public IList<LicenseLogStatistics> GetLicenseLogStatistics(DateTime start_date, DateTime end_date)
        {
            // The outer WHERE decides only which file names appear. Each subquery counts over all
            // rows for that file, whatever their date. For example, a file with one row in range
            // and five failed rows outside it reports Failures = 5. TopMessage is the most
            // frequent message among failed rows, or null if the file has none.
            return _dbContext.Database.GetDbConnection().Query<LicenseLogStatistics>(
                @"SELECT LRL1.LicenseFileName, 
    (SELECT COUNT(*) FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName AND Action != 'DISCONNECT' AND AlreadyConnected = 0) as TotalConnectionAttempts, 
    (SELECT COUNT(*) FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName AND AlreadyConnected = 1) as AlreadyConnectedRecords, 
    (SELECT COUNT(*) FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName AND Success = 0) as Failures, 
    (SELECT COUNT(DISTINCT LicenseRequestLogs.MachineName) FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName) as TotalMachines,
    (SELECT COUNT(DISTINCT LicenseRequestLogs.UserName) FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName) as TotalUsers,
    (SELECT TOP 1 LicenseRequestLogs.Message FROM LicenseRequestLogs WHERE LRL1.LicenseFileName = LicenseRequestLogs.LicenseFileName AND Success = 0 GROUP BY LicenseRequestLogs.Message ORDER BY COUNT(*) DESC) as TopMessage
FROM LicenseRequestLogs LRL1
WHERE LRL1.Created BETWEEN @StartDate AND @EndDate 
GROUP BY LRL1.LicenseFileName;",
                new { 
                    StartDate = start_date.ToUniversalTime(),
                    EndDate = end_date.ToUniversalTime()
                }).ToArray();
        }

        public IList<LicenseRequestLog> GetFailedConnections(DateTime start_date, DateTime end_date)
        {
            // Only failed requests whose Action is exactly "GET LICENSE" are returned, newest
            // first.
            return _dbContext.LicenseRequests
                .Where(i => i.Action == "GET LICENSE" && i.Success == false)
                .Where(i => i.Created >= start_date.ToUniversalTime() &&
                    i.Created <= end_date.ToUniversalTime())
                .OrderByDescending(i => i.Created)
                .AsEnumerable()
                .Select(AuditMapper.Map)
                .ToArray();
        }

        public IList<LicenseRequestLog> GetLicenseConnectionStateChanges(
            string license_file_name,
            DateTime start_date,
            DateTime end_date)
        {
            // Only successful requests made while the file was not already connected are returned
            // for this one file name, newest first.
            return _dbContext.LicenseRequests
            .Where(i => i.LicenseFileName == license_file_name &&
                i.Success == true && i.AlreadyConnected == false)
            .Where(i => i.Created >= start_date.ToUniversalTime() &&
                i.Created <= end_date.ToUniversalTime())
            .OrderByDescending(i => i.Created)
            .AsEnumerable()
            .Select(AuditMapper.Map)
            .ToArray();
        }

        public bool AddLicenseRequestLog(LicenseRequestLog request_log)
        {
            // SaveChanges runs inside this transaction, so the insert is committed only when no
            // exception is thrown before Commit.
            using var transaction = _dbContext.Database.BeginTransaction();

            try
            {
                var entry = AuditMapper.Map(request_log);

                _dbContext.LicenseRequests.Add(entry);

                _dbContext.SaveChanges();

                transaction.Commit();

                return true;

            } catch (Exception ex)
            {
                _logger.LogError (ex, "Error adding license request log to database");

                transaction.Rollback();

                return false;
            }
            finally
            {
                // Clearing the tracker in every outcome means a failed entry is not retried by a
                // later SaveChanges on this shared context.
                _dbContext.ChangeTracker.Clear();
            }
        }

        public void DeleteExpiredRecords(DateTime cutoff_date)
        {
            using var transaction = _dbContext.Database.BeginTransaction();

            try
            {
                var connection = _dbContext.Database.GetDbConnection();
                string sql_command =
                    $"DELETE FROM LicenseRequestLogs WHERE Created <= @DateCutOff";


                // The EF transaction is passed to Dapper so the DELETE runs on the open
                // transaction. Rows whose Created equals the cutoff are also deleted.
                connection.Execute(sql_command, new { DateCutOff = cutoff_date.ToUniversalTime() }, transaction.GetDbTransaction());

                transaction.Commit();

            }
            catch (Exception ex)
            {
                // The error is logged and the method returns normally, so the caller cannot tell
                // whether any rows were deleted.
                _logger.LogError(ex, "Error deleting old license request log from database");

                transaction.Rollback();
            }
            

        }


    }
