// Written for the build: SqliteModule registers it as IAuditRepository. The SQLite form of the SQL
// Server module's SqlServerAuditRepository, over SqliteAuditDbContext and its LicenseRequestLog
// table. SQLite cannot compare or sort DateTimeOffset columns in SQL, so date filters and ordering
// run on the loaded rows.
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database.Entities;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit;

public class SqliteAuditRepository : IAuditRepository
{
    private readonly ILogger _logger;
    private readonly SqliteAuditDbContext _dbContext;

    public SqliteAuditRepository(SqliteAuditDbContext db_context, ILogger<SqliteAuditRepository> logger)
    {
        _logger = logger;
        _dbContext = db_context;
    }

    public int GetDatabaseSizeInBytes()
    {
        var file = new FileInfo(_dbContext.DatabasePath);
        // A missing file reports 0, and a file over int.MaxValue bytes reports int.MaxValue, so a
        // 3 GB database reads as about 2 GB.
        return file.Exists ? (int)Math.Min(int.MaxValue, file.Length) : 0;
    }

    private IEnumerable<LicenseRequestLogDto> InRange(IEnumerable<LicenseRequestLogDto> rows, DateTime start_date, DateTime end_date) =>
        rows.Where(i => i.Created >= start_date.ToUniversalTime() && i.Created <= end_date.ToUniversalTime());

    private static IList<LicenseRequestLog> NewestFirst(IEnumerable<LicenseRequestLogDto> rows) =>
        rows.OrderByDescending(i => i.Created).Select(Mapper.Map).ToArray();

    /// <summary>
    /// Loads the whole table before sorting.
    /// </summary>
    public IList<LicenseRequestLog> GetAll() => NewestFirst(_dbContext.LicenseRequests.AsEnumerable());

    public IList<LicenseRequestLog> GetByDateRange(DateTime start_date, DateTime end_date) =>
        NewestFirst(InRange(_dbContext.LicenseRequests.AsEnumerable(), start_date, end_date));

    public IList<LicenseLogStatistics> GetLicenseLogStatistics(DateTime start_date, DateTime end_date)
    {
        // Dapper runs this SQL on the context's connection and maps each column alias onto the
        // LicenseLogStatistics property of that name. The dates go in as UTC text in SQLite's date
        // format so datetime() reads both sides alike, and BETWEEN includes both ends. TopMessage
        // is the failure message seen most often for the file; LIMIT 1 keeps one when several tie.
        return _dbContext.Database.GetDbConnection().Query<LicenseLogStatistics>(
            @"SELECT LRL1.LicenseFileName,
    (SELECT COUNT(*) FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName AND Action != 'DISCONNECT' AND AlreadyConnected = 0) as TotalConnectionAttempts,
    (SELECT COUNT(*) FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName AND AlreadyConnected = 1) as AlreadyConnectedRecords,
    (SELECT COUNT(*) FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName AND Success = 0) as Failures,
    (SELECT COUNT(DISTINCT LicenseRequestLog.MachineName) FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName) as TotalMachines,
    (SELECT COUNT(DISTINCT LicenseRequestLog.UserName) FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName) as TotalUsers,
    (SELECT LicenseRequestLog.Message FROM LicenseRequestLog WHERE LRL1.LicenseFileName = LicenseRequestLog.LicenseFileName AND Success = 0 GROUP BY LicenseRequestLog.Message ORDER BY COUNT(*) DESC LIMIT 1) as TopMessage
FROM LicenseRequestLog LRL1
WHERE datetime(LRL1.Created) BETWEEN datetime(@StartDate) AND datetime(@EndDate)
GROUP BY LRL1.LicenseFileName;",
            new
            {
                StartDate = start_date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"),
                EndDate = end_date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss")
            }).ToArray();
    }

    public IList<LicenseRequestLog> GetFailedConnections(DateTime start_date, DateTime end_date) =>
        NewestFirst(InRange(_dbContext.LicenseRequests.Where(i => i.Action == "GET LICENSE" && i.Success == false).AsEnumerable(), start_date, end_date));

    public IList<LicenseRequestLog> GetLicenseConnectionStateChanges(string license_file_name, DateTime start_date, DateTime end_date) =>
        NewestFirst(InRange(_dbContext.LicenseRequests
            .Where(i => i.LicenseFileName == license_file_name && i.Success == true && i.AlreadyConnected == false)
            .AsEnumerable(), start_date, end_date));

    public bool AddLicenseRequestLog(LicenseRequestLog request_log)
    {
        // The add and the save share one transaction, which is rolled back on any exception; the
        // exception is logged and reported as false.
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            _dbContext.LicenseRequests.Add(Mapper.Map(request_log));
            _dbContext.SaveChanges();
            transaction.Commit();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error adding license request log to database");
            transaction.Rollback();
            return false;
        }
        finally
        {
            // Clearing the tracker after success or failure keeps the added entity from lingering
            // if the context is reused, so a failed row is not sent again by a later SaveChanges.
            _dbContext.ChangeTracker.Clear();
        }
    }

    public void DeleteExpiredRecords(DateTime cutoff_date)
    {
        using var transaction = _dbContext.Database.BeginTransaction();
        try
        {
            // Dapper works outside EF, so the EF transaction's DbTransaction is passed to make the
            // delete part of it; rows at exactly the cutoff are deleted too.
            _dbContext.Database.GetDbConnection().Execute(
                "DELETE FROM LicenseRequestLog WHERE datetime(Created) <= datetime(@DateCutOff)",
                new { DateCutOff = cutoff_date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") },
                transaction.GetDbTransaction());
            transaction.Commit();
        }
        catch (Exception ex)
        {
            // Failures are logged and rolled back but not thrown, so the caller cannot tell a
            // failed delete from one that succeeded.
            _logger.LogError(ex, "Error deleting old license request log from database");
            transaction.Rollback();
        }
    }
}
