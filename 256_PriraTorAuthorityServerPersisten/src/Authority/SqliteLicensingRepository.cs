// Written for the build: SqliteModule registers it as ILicensingRepository. The SQLite form of the
// SQL Server module's SqlServerLicensingRepository (same queries), over the authority database's
// LicenseFiles, Pools, Machines, OnHoldMachines and Clients tables.
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

/// <summary>
/// Repository over SQL Server that runs Dapper queries on the connection owned by the EF Core
/// context, so EF transactions and Dapper commands share one connection.
/// </summary>
public class SqliteLicensingRepository : ILicensingRepository
{
    private readonly ILogger _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly SqliteAuthorityDbContext _dbContext;

    /// <summary>
    /// Opens the context's own connection instead of creating a new one, so a transaction started
    /// with BeginTransaction applies to these Dapper commands. Each command must still be passed
    /// that transaction explicitly, or SQLite rejects it while a transaction is pending on the
    /// connection.
    /// </summary>
    private SqliteConnection Connection
    {
        get
        {
            var conn = _dbContext.Database.GetDbConnection();
            if (conn.State != System.Data.ConnectionState.Open)
                _dbContext.Database.OpenConnection();
            return (SqliteConnection)conn;
        }
    }

    public SqliteLicensingRepository(SqliteAuthorityDbContext db_context, ILoggerFactory logger_factory)
    {
        _loggerFactory = logger_factory;
        _logger = logger_factory.CreateLogger<SqliteLicensingRepository>();
        _dbContext = db_context;
    }

    /// <summary>
    /// Newest first, by descending Id. There is no try/catch here, so a query or mapping error
    /// reaches the caller rather than turning into an empty list.
    /// </summary>
    public IList<LicenseFile> GetAllLicenseFiles()
    {
        var logger = _loggerFactory.CreateLogger<LicenseFile>();
        var connection = Connection;
        var rows = connection.Query<LicenseFileDto>("SELECT * FROM LicenseFiles ORDER BY Id DESC");

        return rows.Select(l => LicenseMapper.MapLicenseFile(l, logger)).ToArray();
    }

    /// <summary>
    /// Returns null both when no row matches and when the query fails, so callers cannot tell the
    /// two cases apart.
    /// </summary>
    public LicenseFile? GetLicenseFile(string filename)
    {
        try
        {
            var connection = Connection;
            var row = connection.QueryFirstOrDefault<LicenseFileDto>(
                "SELECT * FROM LicenseFiles WHERE FileName = @FileName",
                new { FileName = filename });
            if (row == null)
                return null;
            var logger = _loggerFactory.CreateLogger<LicenseFile>();
            return LicenseMapper.MapLicenseFile(row, logger);
        }
        catch (Exception e)
        {
            _logger.LogError("GetLicenseFile: SQL error. {0}", e.Message);
        }
        return null;
    }

    /// <summary>
    /// Returns false for a duplicate name or for a failed insert. Either way no row is written.
    /// </summary>
    public bool AddLicenseFile(string filename, DateTime mod_date, string license_text, int seat_count, string license_hash)
    {
        _logger.LogInformation("Adding license file '{0}' to database", filename);

        // The duplicate check is an exact, case-sensitive string comparison run in memory over
        // every file. It runs outside the transaction, so it is not atomic with the insert that
        // follows.
        if (GetAllLicenseFiles().Any(l => l.FileName == filename))
            return false;

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = """
                  INSERT INTO LicenseFiles (Filename, FileModDate, LicenseText, LicenseHash, Seats)
                    VALUES(@FileName, @ModDate, @LicenseText, @Hash, @Seats)
                """;
                var db_tran = transaction.GetDbTransaction();
                var selected = connection.Execute(command, new { FileName = filename, ModDate = mod_date, LicenseText = license_text, Hash = license_hash, Seats = seat_count }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error adding license file '{0}' to database", filename);
                transaction.Rollback();
                return false;
            }
        }
    }

    /// <summary>
    /// Only the seat count changes. The row is matched by FileIndex, not by file name.
    /// </summary>
    public bool UpdateLicenseFile(LicenseFile license_file, int new_seat_count)
    {
        _logger.LogInformation("Updating license file '{0}' in database", license_file.FileName);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "UPDATE LicenseFiles SET Seats = @NewSeatCount WHERE Id = @Id";
                var db_tran = transaction.GetDbTransaction();
                var selected = connection.Execute(command, new { Id = license_file.FileIndex, NewSeatCount = new_seat_count }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error updating license file '{0}' to database", license_file.FileName);
                transaction.Rollback();
                return false;
            }
        }
    }

    /// <summary>
    /// Returns true only when at least one row was removed. An unknown name is rolled back, logged
    /// as a warning and reported as false.
    /// </summary>
    public bool DeleteLicenseFile(string filename)
    {
        _logger.LogInformation("Deleting license file '{0}' from database", filename);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "DELETE FROM LicenseFiles WHERE Filename = @FileName";
                var db_tran = transaction.GetDbTransaction();
                var selected = connection.Execute(command, new { FileName = filename }, db_tran);
                if (selected > 0)
                {
                    transaction.Commit();
                    return true;
                }

                transaction.Rollback();
                _logger.LogWarning("No such license file '{0}'", filename);
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error deleting license file '{0}' from database", filename);
                transaction.Rollback();
            }
        }
        return false;
    }

    /// <summary>
    /// Setting the flag succeeds whenever the file exists. Clearing it only matches rows that are
    /// currently flagged, so clearing a file that is not missing returns false and logs "No such
    /// license file".
    /// </summary>
    public bool MarkLicenseFileAsMissing(string filename, bool missing)
    {
        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var sql = missing
                    ? "UPDATE LicenseFiles SET FileIsMissing = 1 WHERE Filename = @FileName"
                    : "UPDATE LicenseFiles SET FileIsMissing = 0 WHERE Filename = @FileName AND FileIsMissing = 1";

                var connection = Connection;
                var command = sql;
                var db_tran = transaction.GetDbTransaction();
                var selected = connection.Execute(command, new { FileName = filename }, db_tran);
                if (selected > 0)
                {
                    transaction.Commit();
                    return true;
                }

                transaction.Rollback();
                _logger.LogWarning("No such license file '{0}'", filename);
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error marking license file '{0}' as missing", filename);
                transaction.Rollback();
            }
        }
        return false;
    }

    /// <summary>
    /// Returns an empty array both when no pools exist and when the query fails.
    /// </summary>
    public IList<LicensePool> GetAllLicensePoolsForLicenseFile(string license_file_name)
    {
        try
        {
            var connection = Connection;
            var rows = connection.Query<LicensePoolDto>(
                "SELECT * FROM Pools WHERE LicenseFileName = @LicenseFileName",
                new { LicenseFileName = license_file_name });
            // ToArray runs inside the try, so errors raised while building each pool are logged
            // here and never escape to the caller.
            return rows.Select(BuildLicenseFilePool).ToArray();
        }
        catch (Exception x)
        {
            _logger.LogError("GetAllLicensePoolsForLicenseFile: SQL error. {0}", x.Message);
        }
        return Array.Empty<LicensePool>();
    }

    /// <summary>
    /// Newest first. Each pool costs two more queries, one for its license file and one for its
    /// machines.
    /// </summary>
    public IList<LicensePool> GetAllLicensePools()
    {
        try
        {
            var connection = Connection;
            var rows = connection.Query<LicensePoolDto>("SELECT * FROM Pools ORDER BY Id DESC");
            return rows.Select(BuildLicenseFilePool).ToArray();
        }
        catch (Exception x)
        {
            _logger.LogError("GetAllLicensePools: SQL error. {0}", x.Message);
        }
        return Array.Empty<LicensePool>();
    }

    public LicensePool? GetLicensePool(int pool_id)
    {
        try
        {
            var connection = Connection;
            var row = connection.QueryFirstOrDefault<LicensePoolDto>(
                "SELECT * FROM Pools WHERE Id = @Id",
                new { Id = pool_id });
            if (row == null)
                return null;
            var logger = _loggerFactory.CreateLogger<LicenseFile>();
            return BuildLicenseFilePool(row);
        }
        catch (Exception e)
        {
            _logger.LogError("GetLicensePool: SQL error. {0}", e.ToString());
        }
        return null;
    }

    /// <summary>
    /// Returns the pool as read back from the database, or null if the insert fails. A null file
    /// name is stored as an empty string.
    /// </summary>
    public LicensePool? AddLicensePool(string pool_name, string license_file_name, int license_count, string? notes)
    {
        _logger.LogInformation("Adding license pool '{0}' to database", pool_name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                // last_insert_rowid returns the rowid this connection's insert generated.
                const string command = """
                  INSERT INTO Pools (Name, Notes, LicenseFileName, LicenseCount) 
                    VALUES (@Name, @Notes, @LicenseFileName, @LicenseCount);
                  SELECT last_insert_rowid();
                """;
                var db_tran = transaction.GetDbTransaction();
                var pool_id = connection.ExecuteScalar<int>(
                    command,
                    new
                    {
                        Name = pool_name, Notes = notes ?? string.Empty, LicenseFileName = license_file_name ?? string.Empty,
                        LicenseCount = license_count
                    },
                    db_tran);
                transaction.Commit();

                // Read back after the commit, so the returned pool reflects column defaults and
                // the stored Notes and file name.
                var pool = connection.QueryFirst<LicensePoolDto>(
                    "SELECT * FROM Pools WHERE Id = @Id",
                    new { Id = pool_id });
                return BuildLicenseFilePool(pool);
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error adding license pool '{0}' to database", pool_name);
                transaction.Rollback();
                return null;
            }
        }
    }

    /// <summary>
    /// Every editable column is overwritten from the passed object. The same object is returned
    /// whether the update succeeded or not, so success is visible only in the log.
    /// </summary>
    public LicensePool UpdateLicensePool(LicensePool license_pool)
    {
        _logger.LogInformation("Adding license pool '{0}' to database", license_pool.Name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "UPDATE Pools SET Name = @Name, Notes = @Notes, LicenseFileName = @LicenseFileName, LicenseCount = @LicenseCount WHERE Id = @Id";
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(
                    command,
                    new
                    {
                        Id = license_pool.PoolIndex, 
                        license_pool.Name, license_pool.Notes, license_pool.LicenseFileName, license_pool.LicenseCount
                    },
                    db_tran);
                transaction.Commit();
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error updating license pool '{0}' to database", license_pool.Name);
                transaction.Rollback();
            }
        }
        return license_pool;
    }

    /// <summary>
    /// Returns true even when no pool has that Id, because the affected row count is not checked.
    /// </summary>
    public bool DeleteLicensePool(int pool_id)
    {
        _logger.LogInformation("Deleting license pool '{0}' from database", pool_id);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                // Machine rows go first and in the same transaction, so a pool is never left with
                // orphaned machine rows and a failure keeps both tables intact.
                const string command = """
                  DELETE FROM Machines WHERE PoolId = @PoolId;
                  DELETE FROM Pools WHERE ID = @PoolId;
                """;
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(command, new { PoolId = pool_id }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error deleting license file '{0}' from database", pool_id);
                transaction.Rollback();
            }
        }
        return false;
    }

    /// <summary>
    /// Each pool is deleted in its own transaction and the loop stops at the first failure. Pools
    /// deleted before that failure stay deleted.
    /// </summary>
    public bool DeleteLicensePoolsForLicenseFile(string license_file_name)
    {
        var success = true;
        _logger.LogInformation("Deleting license file pools '{0}' from database", license_file_name);

        foreach (var pool in GetAllLicensePoolsForLicenseFile(license_file_name))
        {
            if (!DeleteLicensePool(pool.PoolIndex))
            {
                return false;
            }
        }
        return success;
    }

    /// <summary>
    /// If the file cannot be found or read, License is null and LicenseFileIndex is 0. Machines
    /// holds only names, sorted in descending order.
    /// </summary>
    private LicensePool BuildLicenseFilePool(LicensePoolDto dto)
    {
        var pool_logger = _loggerFactory.CreateLogger<LicensePool>();
        var file = GetLicenseFile(dto.LicenseFileName);
        return new LicensePool(pool_logger)
        {
            PoolIndex = dto.ID, Name = dto.Name, Notes = dto.Notes,
            LicenseFileIndex = file?.FileIndex ?? 0,
            LicenseFileName = dto.LicenseFileName,
            LicenseCount = dto.LicenseCount,
            Machines = GetMachinesInPool(dto.ID).Select(machine => machine.MachineName).ToList(),
            License = file,
        };
    }

    /// <summary>
    /// Returns an empty array on failure, the same as when there are no clients.
    /// </summary>
    public IList<ClientDetails> GetAllLicenseFileClients(int pool_id)
    {
        try
        {
            var connection = Connection;
            var rows = connection.Query<ClientDetailsDto>(
                "SELECT * FROM Clients WHERE PoolIndex = @PoolId",
                new { PoolId = pool_id }).Select(LicenseMapper.MapClientDetails);
            return rows.ToArray();
        }
        catch (Exception x)
        {
            _logger.LogError("GetAllLocks: SQL error. {0}", x.Message);
        }
        return Array.Empty<ClientDetails>();
    }

    /// <summary>
    /// Sorted by machine name in descending order. Returns an empty array on failure.
    /// </summary>
    public IList<Machine> GetMachinesInPool(int pool_id)
    {
        try
        {
            var connection = Connection;
            var rows = connection.Query<MachineDto>("SELECT * FROM Machines WHERE PoolId = @PoolId\nORDER BY MachineName DESC", new { PoolId = pool_id }).Select(LicenseMapper.MapMachine);
            return rows.ToArray();
        }
        catch (Exception x)
        {
            _logger.LogError("GetAllLocks: SQL error. {0}", x.Message);
        }
        return Array.Empty<Machine>();
    }

    /// <summary>
    /// The insert result is ignored and the pool is read back afterwards. A matching row that
    /// already exists is returned even if the insert failed, and null is returned only when the
    /// name is absent from the pool.
    /// </summary>
    public Machine? AddMachine(string machine_name, int pool_id)
    {
        _logger.LogInformation("Adding Machine '{0}' to database", machine_name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = """
                  INSERT INTO Machines (PoolId, MachineName)
                  VALUES (@PoolId, @MachineName)
                """;
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(
                    command, new { PoolId = pool_id, MachineName = machine_name }, db_tran);
                transaction.Commit();
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error adding license pool '{0}' to database", machine_name);
                transaction.Rollback();
            }
        }

        return GetMachinesInPool(pool_id).FirstOrDefault(machine => machine.MachineName == machine_name);
    }

    /// <summary>
    /// Returns true even when the pool had no machines.
    /// </summary>
    public bool DeleteAllMachinesInPool(int pool_id)
    {
        _logger.LogInformation("Deleting Machines from pool index '{0}' from database", pool_id);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "DELETE FROM Machines WHERE PoolId = @PoolId";
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(command, new { PoolId = pool_id }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error deleting machines '{0}' from database", pool_id);
                transaction.Rollback();
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true whether or not a row was removed.
    /// </summary>
    public bool DeleteMachine(int pool_id, string machine_name)
    {
        _logger.LogInformation("Deleting Machines '{0}' from database", machine_name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "DELETE FROM Machines WHERE PoolId = @PoolId AND MachineName = @MachineName";
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(command, new { PoolId = pool_id, MachineName = machine_name }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error deleting machine '{0}' from database", machine_name);
                transaction.Rollback();
            }
        }
        return false;
    }

    /// <summary>
    /// Newest first by Id. Returns an empty array on failure.
    /// </summary>
    public IList<OnHoldEntry> GetAllOnHoldMachines()
    {
        try
        {
            var connection = Connection;
            var rows = connection.Query<OnHoldMachineDto>("SELECT * FROM OnHoldMachines ORDER BY Id DESC").Select(LicenseMapper.MapOnHoldEntry);
            return rows.ToArray();
        }
        catch (Exception x)
        {
            _logger.LogError("GetAllOnHoldMachines: SQL error. {0}", x.Message);
        }
        return Array.Empty<OnHoldEntry>();
    }

    /// <summary>
    /// The entry is found by reading all holds back in newest-first order. When a machine has
    /// several holds, this returns the latest one, and a hold that already exists is returned even
    /// if this insert failed.
    /// </summary>
    public OnHoldEntry? PutMachineOnHold(string machine_name, DateTimeOffset release_time)
    {
        _logger.LogInformation("Putting Machine '{0}' on hold", machine_name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "INSERT INTO OnHoldMachines (MachineName, ReleaseTime) VALUES (@MachineName, @ReleaseTime)";
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(command, new { MachineName = machine_name, ReleaseTime = release_time }, db_tran);
                transaction.Commit();
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error putting machine on hold '{0}' to database", machine_name);
                transaction.Rollback();
            }
        }

        return GetAllOnHoldMachines().FirstOrDefault(machine => machine.MachineName == machine_name);
    }

    /// <summary>
    /// Removes every hold for the name, not just one. Returns true even when none existed.
    /// </summary>
    public bool RemoveMachineFromHold(string machine_name)
    {
        _logger.LogInformation("Removing Machine '{0}' from hold", machine_name);

        using (var transaction = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var connection = Connection;
                const string command = "DELETE FROM OnHoldMachines WHERE MachineName = @MachineName";
                var db_tran = transaction.GetDbTransaction();
                connection.Execute(command, new { MachineName = machine_name }, db_tran);
                transaction.Commit();
                return true;
            }
            catch (Exception x)
            {
                _logger.LogError(x, "Error putting machine on hold '{0}' to database", machine_name);
                transaction.Rollback();
            }
        }
        return false;
    }
}
