/*
 * Stores and issues named ID counters in SQL Server. Entity Framework handles the counter and
 * timed-reset rows, and Dapper runs raw SQL against each counter's own request-history table,
 * named by GetIDCounterTableName. Both paths share one DbContext: the Connection property hands
 * Dapper the context's connection, and each Dapper call is passed the open EF transaction. Work
 * happens in one transaction per public method. IncrementIDCounter reads the history table to
 * replay a repeated request, or bumps the counter and logs the new value. Add, archive and delete
 * create, rename or drop the matching history table.
 */
using System.Data;
using System.Data.Common;
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

public class SqlServerCountersRepository : ICountersRepository
{
    /// <summary>
    /// Logger created for this class from the injected factory.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// Single context used both for EF queries and, through Connection, for Dapper SQL, so both
    /// join the same transaction.
    /// </summary>
    private readonly ApplicationDbContext _dbContext;

    /// <summary>
    /// Returns the context's own connection, opening it first if needed, so Dapper commands run on
    /// the connection that owns the EF transaction.
    /// </summary>
    private SqlConnection Connection
    {
        get
        {
            DbConnection dbConnection = _dbContext.Database.GetDbConnection();

            if (dbConnection.State != ConnectionState.Open)
            {
                _dbContext.Database.OpenConnection();
            }

            return (SqlConnection)dbConnection;
        }
    }

    public SqlServerCountersRepository(ApplicationDbContext db_context, ILoggerFactory logger_factory)
    {
        _logger = logger_factory.CreateLogger<SqlServerCountersRepository>();
        _dbContext = db_context;
    }

    /// <summary>
    /// Builds the history table name for a counter by prefixing "IDCounter_" and doubling each "]"
    /// so the name stays inside the [..] quoting used by every SQL statement here; for example
    /// "A]B" becomes "IDCounter_A]]B".
    /// </summary>
    private static string GetIDCounterTableName(string counter_name)
    {
        return "IDCounter_" + counter_name?.Replace("]", "]]");
    }

    /// <summary>
    /// Ordering runs in SQL; mapping to the contract model runs in memory after AsEnumerable, and
    /// the result is materialised as an array.
    /// </summary>
    public IList<IDCounter> GetAllIDCounters()
    {
        return _dbContext.IDCounters.OrderBy(c => c.Id)
            .AsEnumerable()
            .Select(IDCountersMapper.Map)
            .ToArray();
    }

    public IList<IDCounterType> GetAllIDCounterTypes()
    {
        return _dbContext.IDCounterTypes.OrderBy(c => c.Id)
            .AsEnumerable()
            .Select(IDCountersMapper.Map)
            .ToArray();
    }

    /// <summary>
    /// Exact match on CounterName, read with AsNoTracking so a read after the raw UPDATE in
    /// IncrementIDCounter returns the value now stored in the database. Returns null when no
    /// counter has that name.
    /// </summary>
    private IDCounter? GetIDCounterByName(string counter_name)
    {
        IDCounterDto? id_counter = _dbContext.IDCounters.AsNoTracking().FirstOrDefault(c => c.CounterName == counter_name);

        return id_counter != null ? IDCountersMapper.Map(id_counter) : null;
    }

    /// <summary>
    /// Issues the next value for a named counter, or repeats the value already issued for the same
    /// user, machine and request id on the same day. An unknown name is logged and rethrown as
    /// ArgumentException after rollback. Any other error is logged, rolled back and rethrown.
    /// </summary>
    public IDCounter IncrementIDCounter(IDCounterIncrementRequest request)
    {
        IDCounter? counter = null;

        using (IDbContextTransaction trans = _dbContext.Database.BeginTransaction())
        {
            try
            {
                counter = GetIDCounterByName(request.CounterName);
                if (counter == null)
                {
                    _logger.LogError("IncrementIDCounter: Can't find ID counter named '{0}'", request.CounterName);
                    throw new ArgumentException("No such ID counter: '" + request.CounterName + "'");
                }

                string archive_table_name = GetIDCounterTableName(request.CounterName);

                // DATEDIFF(day, ...) = 0 matches rows whose RequestDate falls on the same calendar
                // day as now, not within the last 24 hours. The request id is compared as its
                // string form, the same form that gets inserted.
                long? existing_output =
                    Connection.QueryFirstOrDefault<long?>(
                        $"""
                         SELECT [CounterValue] FROM [{archive_table_name}]
                         WHERE [User] = @User
                           AND [Machine] = @Machine
                           AND [RequestId] = @RequestId
                           AND DATEDIFF(day, [RequestDate], CURRENT_TIMESTAMP) = 0
                         """,
                        new { request.User, request.Machine, RequestId = request.RequestID.ToString() },
                        trans.GetDbTransaction()
                    );

                // Example: CurrentValue 10 and Step 2 with no matching history row makes the
                // UPDATE store 12. It assigns 12 to @NewValue, inserts 12 into the history table
                // and returns 12. A retry later that day finds that row and returns 12 again
                // without touching the counter.
                long output_value = 0;
                if (existing_output != null)
                {
                    // Request already exists for today, use existing output value
                    output_value = existing_output.Value;
                }
                else
                {
                    // The new value is computed and stored by the database in one statement, so
                    // concurrent increments each get their own value; the update and the history
                    // insert run as one batch so both commit or neither does.
                    long new_value = Connection.QuerySingle<long>(
                        $"""
                         DECLARE @NewValue BIGINT;
                         UPDATE [IDCounters] SET @NewValue = [CurrentValue] = [CurrentValue] + @Step WHERE [Id] = @CounterId;
                         INSERT INTO [{archive_table_name}] ([User], [Machine], [RequestID], [CounterValue]) VALUES (@User, @Machine, @RequestId, @NewValue);
                         SELECT @NewValue;
                         """,
                        new
                        {
                            CounterId = counter.ID,
                            request.User,
                            request.Machine,
                            RequestId = request.RequestID.ToString(),
                            counter.Step
                        },
                        trans.GetDbTransaction()
                    );

                    _logger.LogInformation("Incrementing ID counter '{0}' by {1} to {2}", counter.CounterName, counter.Step, new_value);

                    output_value = new_value;
                }

                // Reads the counter again after the update so the returned object carries the new
                // CurrentValue. OutputValue is then formatted from the value issued for this
                // request, which for a replayed request may differ from CurrentValue.
                counter = GetIDCounterByName(request.CounterName) ?? throw new Exception("Could not find IDCounter with name '" + counter.CounterName + "'");

                counter.OutputValue = IDCountersMapper.FormatIDCounterValue(counter, output_value);

                trans.Commit();
            }
            catch (ArgumentException)
            {
                trans.Rollback();
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error incrementing ID counter");
                trans.Rollback();
                throw;
            }
        }

        return counter;
    }

    /// <summary>
    /// Normalises the input before saving. CounterType is at least 1 and names are trimmed. A
    /// CurrentValue of int.MaxValue or more is rejected, and negatives become 0. PaddingWidth and
    /// Step are clamped to 1..20, so Step 0 becomes 1 and Step 50 becomes 20. Disabled is always
    /// false.
    /// </summary>
    public IDCounter AddIDCounter(IDCounter counter)
    {
        counter.CounterType = Math.Max(counter.CounterType, 1);

        counter.CounterName = counter.CounterName.Trim();
        counter.Prefix = counter.Prefix.Trim();
        if (counter.CurrentValue >= int.MaxValue)
        {
            throw new Exception("Current value is too large for Int32");
        }

        counter.CurrentValue = Math.Max(counter.CurrentValue, 0);
        counter.PaddingWidth = Math.Max(Math.Min(counter.PaddingWidth, 20), 1);
        counter.Step = Math.Max(Math.Min(counter.Step, 20), 1);
        
        counter.Disabled = false;

        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            // The duplicate check runs on the trimmed name inside the transaction. A duplicate
            // raises ArgumentException, which is rolled back and rethrown without the error log.
            if (GetIDCounterByName(counter.CounterName) != null)
            {
                _logger.LogWarning("Can't create ID counter named '{0}', there is already a counter with that name", counter.CounterName);
                throw new ArgumentException("Can't create ID counter named '" + counter.CounterName + "', there is already a counter with that name");
            }

            var row = IDCountersMapper.Map(counter);
            _dbContext.IDCounters.Add(row);
            _dbContext.SaveChanges();

            // The history table is created inside the same transaction as the new row. SQL Server
            // DDL is transactional, so a later failure rolls back the table as well.
            string counter_name = GetIDCounterTableName(counter.CounterName);
            CreateCounterRequestTable(counter_name);

            // Reads the counter back so the returned object carries the database-assigned ID.
            IDCounter? new_counter = GetIDCounterByName(counter.CounterName);
            if (new_counter == null)
            {
                throw new Exception("Could not find IDCounter with name '" + counter.CounterName + "'");
            }

            trans.Commit();
            
            return new_counter;
        }
        catch (ArgumentException)
        {
            trans.Rollback();
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error adding ID counter");
            trans.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Expects a full table name from GetIDCounterTableName, not a counter name. RequestDate
    /// defaults to the current time, which is what the same-day check in IncrementIDCounter and
    /// DeleteRequestHistoryBeforeDate compare against.
    /// </summary>
    private void CreateCounterRequestTable(string table_name)
    {
        _dbContext.Database.ExecuteSqlRaw(
            $"""
             CREATE TABLE [{table_name}]
             (
                 [Id] INT NOT NULL IDENTITY PRIMARY KEY,
                 [User] NVARCHAR(256) NOT NULL, 
                 [Machine] NVARCHAR(256) NOT NULL,
                 [RequestId] NVARCHAR(256) NOT NULL,
                 [CounterValue] BIGINT NOT NULL,
                 [RequestDate] DATETIMEOFFSET DEFAULT CURRENT_TIMESTAMP NOT NULL
             );
             """
        );
    }

    /// <summary>
    /// Moves the counter's history into a table named after archive_name and leaves an empty
    /// history table under the counter's own name. It adds a disabled counter row named
    /// archive_name that copies the other fields, with ID 0 so it is inserted as a new row. The
    /// live counter row is not modified, and the passed-in counter is returned as is. Any error is
    /// logged, rolled back and rethrown.
    /// </summary>
    public IDCounter ArchiveCopyThenClearRequestHistory(IDCounter counter, string archive_name)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            string id_counter_table = GetIDCounterTableName(counter.CounterName);
            
            // Rename existing history to new archive name
            string archive_table = GetIDCounterTableName(archive_name);
            _dbContext.Database.ExecuteSqlRaw($"EXEC sp_rename [{id_counter_table}], [{archive_table}]");
            
            // Create new empty table for new counter history
            CreateCounterRequestTable(id_counter_table);
            
            // Create permanent record of archived counter
            var archived_counter = IDCountersMapper.Map(counter with { ID = 0, CounterName = archive_name, Disabled = true });
            _dbContext.Add(archived_counter);
            
            _dbContext.SaveChanges();
            
            trans.Commit();
            
            return counter;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error archiving copy of ID Counter '{Name}'. Ex={Exception}", counter.CounterName, ex);
            trans.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Find returns an entity already tracked by the context without querying, otherwise it loads
    /// by primary key. Returns null when the id is absent.
    /// </summary>
    public IDCounter? GetIDCounter(int id)
    {
        IDCounterDto? id_counter = _dbContext.IDCounters.Find(id);
        return id_counter != null ? IDCountersMapper.Map(id_counter) : null;
    }

    /// <summary>
    /// Update marks every column of the mapped row as modified, so all fields of the passed counter
    /// overwrite the stored row. The result is mapped from the row after SaveChanges.
    /// </summary>
    public IDCounter EditIDCounter(IDCounter counter)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            var row = IDCountersMapper.Map(counter);
            _dbContext.IDCounters.Update(row);
            _dbContext.SaveChanges();
            var new_counter = IDCountersMapper.Map(row);

            trans.Commit();
            
            return new_counter;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error editing ID Counter");
            trans.Rollback();
            throw;
        }
    }

    /// <summary>
    /// Removes a counter, its timed-reset row for type 2 counters, and its history table. Failures,
    /// including an id with no counter (reading counter then throws), are logged, rolled back and
    /// reported as false instead of being thrown.
    /// </summary>
    public bool DeleteIDCounter(int id_counter_id)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            IDCounter counter = GetIDCounter(id_counter_id);
            
            // Timed-reset rows are keyed by the owning counter's id, and they are removed before
            // the counter row itself.
            if (counter.CounterType == 2)
            {
                _dbContext.Database.ExecuteSqlRaw("DELETE FROM [TimedResetIDCounters] WHERE [CounterId] = {0}", id_counter_id);
            }
            
            _dbContext.Database.ExecuteSqlRaw("DELETE FROM [IDCounters] WHERE [Id] = {0}", id_counter_id);

            string counter_name = GetIDCounterTableName(counter.CounterName);
            _dbContext.Database.ExecuteSqlRaw(
                $"""
                 DROP TABLE IF EXISTS [{counter_name}]
                 """
            );
            
            trans.Commit();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting ID Counter");
            trans.Rollback();
            return false;
        }
    }

    /// <summary>
    /// Deletes only the IDCounters row and leaves any history table or timed-reset row in place.
    /// Like DeleteIDCounter, it returns false on failure.
    /// </summary>
    public bool DeleteIDCounterRecord(int id_counter_id)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            _dbContext.Database.ExecuteSqlRaw("DELETE FROM [IDCounters] WHERE [Id] = {0}", id_counter_id);

            trans.Commit();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting ID Counter");
            trans.Rollback();
            return false;
        }
    }

    /// <summary>
    /// Saves the row and commits, then reads it back by the owning counter's id. The returned
    /// object therefore reflects what is stored for that counter.
    /// </summary>
    public TimedResetIDCounter AddTimedResetIDCounter(TimedResetIDCounter timedResetIDCounter)
    {
        TimedResetIDCounter? counter = null;
        
        using (IDbContextTransaction trans = _dbContext.Database.BeginTransaction())
        {
            try
            {
                var row = IDCountersMapper.Map(timedResetIDCounter);
                _dbContext.TimedResetIDCounters.Add(row);
                _dbContext.SaveChanges();

                trans.Commit();

                counter = GetTimedResetIDCounter(timedResetIDCounter.IDCounterID);
                if (counter == null)
                {
                    throw new Exception("TimedResetIDCounter is null");
                }
            }
            catch (ArgumentException)
            {
                trans.Rollback();
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error adding ID counter");
                trans.Rollback();
                throw;
            }
        }

        return counter;
    }

    public IList<TimedResetIDCounter> GetAllTimedResetIDCounters()
    {
        return _dbContext.TimedResetIDCounters
            .OrderBy(c => c.Id)
            .AsEnumerable()
            .Select(IDCountersMapper.Map)
            .ToArray();
    }

    /// <summary>
    /// Looks up by the owning counter's id (CounterId), not by the timed-reset row's own key, and
    /// returns the first match or null.
    /// </summary>
    public TimedResetIDCounter? GetTimedResetIDCounter(int id_counter_id)
    {
        TimedResetIDCounterDto? timed_reset_counter = _dbContext.TimedResetIDCounters.FirstOrDefault(c => c.CounterId == id_counter_id);

        return timed_reset_counter != null ? IDCountersMapper.Map(timed_reset_counter) : null;
    }

    /// <summary>
    /// As in EditIDCounter, Update overwrites every column of the stored row. Errors are logged,
    /// rolled back and rethrown.
    /// </summary>
    public TimedResetIDCounter EditTimedResetIDCounter(TimedResetIDCounter timedResetIDCounter)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            var row = IDCountersMapper.Map(timedResetIDCounter);
            _dbContext.TimedResetIDCounters.Update(row);
            _dbContext.SaveChanges();
            
            trans.Commit();
            
            return IDCountersMapper.Map(row);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error editing Timed reset ID Counter");
            trans.Rollback();
            throw;
        }
    }

    /// <summary>
    /// The argument is matched against CounterId, the same key GetTimedResetIDCounter uses. Returns
    /// false on failure.
    /// </summary>
    public bool DeleteTimedResetIDCounter(int timed_reset_counter_id)
    {
        using IDbContextTransaction trans = _dbContext.Database.BeginTransaction();

        try
        {
            _dbContext.Database.ExecuteSqlRaw("DELETE FROM [TimedResetIDCounters] WHERE [CounterId] = {0}", timed_reset_counter_id);

            trans.Commit();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting timed reset ID Counter");
            trans.Rollback();
            return false;
        }
    }

    /// <summary>
    /// Deletes history rows strictly older than date, so a row stamped exactly at date is kept. The
    /// Dapper delete runs on the EF transaction, and the row count is logged after commit. Errors
    /// are logged, rolled back and rethrown, and the transaction is disposed in every case.
    /// </summary>
    public async Task DeleteRequestHistoryBeforeDate(string counter_name, DateTimeOffset date)
    {
        var transaction = await _dbContext.Database.BeginTransactionAsync();
        try
        {
            _logger.LogInformation("Deleting request history for ID counter '{CounterName}' before date '{BeforeDate}'", counter_name, date);
            
            string archive_table_name = GetIDCounterTableName(counter_name);

            int rows_affected = await Connection.ExecuteAsync(
                $"""
                 DELETE FROM [{archive_table_name}] WHERE [RequestDate] < @BeforeDate
                 """,
                new { BeforeDate = date },
                transaction.GetDbTransaction()
            );

            await transaction.CommitAsync();
            
            _logger.LogInformation("Deleted {RowsAffected} request history rows for ID counter '{CounterName}'", rows_affected, counter_name);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting ID counter '{CounterName}' request history before date '{BeforeDate}'", counter_name, date);

            await transaction.RollbackAsync();

            throw;
        }
        finally
        {
            if (transaction != null)
            {
                await transaction.DisposeAsync();
            }
        }
    }
}
