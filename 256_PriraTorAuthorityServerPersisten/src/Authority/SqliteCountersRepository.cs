/*
 * Stores ID counters in SQLite, using Entity Framework Core for tracked inserts and updates and
 * Dapper for raw queries on the connection the context owns. Each counter has a row in IDCounters
 * plus its own request history table named IDCounter_<name>, which records which value went to
 * which user, machine and request. An increment gives out one value per user, machine and request
 * ID per local day, and raises the stored CurrentValue only for a request not yet seen that day.
 * Every write method opens a context transaction and rolls it back on failure, so a failed step
 * undoes the statements issued before it.
 */
using System.Data;
using Dapper;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Request;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority
{
    public class SqliteCountersRepository : ICountersRepository
    {
        private readonly ILogger _logger;
        private readonly SqliteAuthorityDbContext _dbContext;

        /// <summary>
        /// Gives Dapper the context's own connection, opening it first if needed, so raw queries
        /// share the connection that the context's transactions are bound to.
        /// </summary>
        private Microsoft.Data.Sqlite.SqliteConnection Connection
        {
            get
            {
                var connection = _dbContext.Database.GetDbConnection();
                if (connection.State != ConnectionState.Open)
                    _dbContext.Database.OpenConnection();
                return (Microsoft.Data.Sqlite.SqliteConnection)connection;
            }
        }

        public SqliteCountersRepository(SqliteAuthorityDbContext db_context, ILoggerFactory logger_factory)
        {
            _logger = logger_factory.CreateLogger<SqliteCountersRepository>();
            _dbContext = db_context;
        }

        /// <summary>
        /// Request history tables are named by prefixing the counter name, e.g. counter "Asset"
        /// uses table IDCounter_Asset; archive names go through the same prefix.
        /// </summary>
        private string GetIDCounterTableName(string counter_name)
        {
            return "IDCounter_" + counter_name;
        }

        /// <summary>
        /// Table names cannot be passed as SQL parameters, so they are formatted into the SQL text
        /// inside double quotes, with embedded quotes doubled: a"b becomes "a""b".
        /// </summary>
        private static string QuoteIdentifier(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Any error is logged and turned into an empty array, so an empty result can mean either
        /// no counters or a failed query.
        /// </summary>
        public IList<IDCounter> GetAllIDCounters()
        {
            try
            {
                return Connection.Query<IDCounterDto>(
                    "SELECT * FROM IDCounters ORDER BY ID").Select(IDCountersMapper.MapIDCounter).ToArray();
            }
            catch (Exception e)
            {
                _logger.LogError("GetAllCounters: SQL error. {0}", e.Message);
                return Array.Empty<IDCounter>();
            }
        }

        public IList<IDCounterType> GetAllIDCounterTypes()
        {
            try
            {
                return Connection.Query<IDCounterTypeDto>(
                    "SELECT * FROM IDCounterTypes ORDER BY ID").Select(IDCountersMapper.MapIDCounterType).ToArray();
            }
            catch (Exception e)
            {
                _logger.LogError("GetAllCounterTypess: SQL error. {0}", e.Message);
                return Array.Empty<IDCounterType>();
            }
        }


        /// <summary>
        /// QueryFirst throws when no row matches, and the catch turns that into null, so null means
        /// either an unknown name or a database error.
        /// </summary>
        public IDCounter? GetIDCounterByName(string counter_name)
        {
            try
            {
                return IDCountersMapper.MapIDCounter(Connection.QueryFirst<IDCounterDto>(
                    "SELECT * FROM IDCounters WHERE CounterName = @CounterName",
                    new { CounterName = counter_name}));
            }
            catch (Exception e)
            {
                _logger.LogError("GetIDCounterByName: SQL error. {0}", e.Message);
                return null;
            }
        }
        
        /// <summary>
        /// Counter with CurrentValue 100 and Step 5: a first request today stores 105 in
        /// IDCounters, logs it in the request table and returns 105. Repeating the same user,
        /// machine and request ID later that local day finds the logged row and returns 105 again
        /// without incrementing.
        /// </summary>
        public IDCounter IncrementIDCounter(IDCounterIncrementRequest request)
        {
            IDCounter? counter = null;
            
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                // Get the ID Counter by name so that the following operations are all within the transaction scope.
                counter = GetIDCounterByName(request.CounterName);
                if (counter == null)
                {
                    _logger.LogError("IncrementIDCounter: Can't find ID counter named '{0}'", request.CounterName);
                    throw new ArgumentException("No such ID counter: '" + request.CounterName + "'");
                }
                // The request table name is derived from the request's counter name, which was
                // just confirmed to exist in IDCounters.
                var request_counter_table = QuoteIdentifier(GetIDCounterTableName(request.CounterName));
                
                // RequestDate defaults to SQLite's CURRENT_TIMESTAMP, which is UTC, so both sides
                // are converted to local time before comparing calendar days; a value logged
                // yesterday does not match.
                const string select_current_value_sql =
                    "SELECT CounterValue FROM {0} WHERE User = @User AND Machine = @Machine AND RequestID = @RequestId AND (DATE(RequestDate, 'localtime') = DATE('now', 'localtime'))";
                var sql_cmd = string.Format(select_current_value_sql, request_counter_table);
                // Returns null rather than throwing when no row matches, and that null selects the
                // increment branch below.
                var prior_counter_value = Connection.QueryFirstOrDefault<long?>(sql_cmd, new
                {
                    User = request.User,
                    Machine = request.Machine,
                    RequestId = request.RequestID.ToString()
                }, transaction.GetDbTransaction());

                // Stays 0 only until one of the two branches below assigns the prior or the newly
                // allocated value.
                var new_counter_value = 0l;
                if (prior_counter_value.HasValue)
                {
                    new_counter_value = prior_counter_value.Value;
                }
                else
                {
                    // If we are here that means the user hasn't requested a counter today,
                    // so we will now increment and then allocate them a new counter value.
                    counter.CurrentValue += counter.Step;
                    _logger.LogInformation("Incrementing ID counter '{0}' by {1} to {2}", counter.CounterName, counter.Step, counter.CurrentValue);

                    const string update_and_insert_sql =
                        "UPDATE IDCounters SET CurrentValue = @CurrentValue WHERE ID = @CounterId;\n" +
                        "INSERT INTO {0} (User, Machine, RequestID, CounterValue) VALUES (@User, @Machine, @RequestId, @CurrentValue);"
                        ;
                    // Both statements run in one Execute call under the same transaction, so the
                    // raised CurrentValue and the request log row are written together.
                    sql_cmd = string.Format(update_and_insert_sql, request_counter_table);
                    Connection.Execute(sql_cmd, new
                    {
                        CounterId = counter.ID, 
                        User = request.User,
                        Machine = request.Machine,
                        RequestId = request.RequestID.ToString(),
                        CurrentValue = counter.CurrentValue
                    }, transaction.GetDbTransaction());
                    new_counter_value = counter.CurrentValue;
                }

                // This is weird. But, for some reason, the counter value is not updated immediately if
                // we just edit the counter above.  So just reload it.
                counter = GetIDCounterByName(request.CounterName);
                // The formatted output string is built from the reloaded counter's settings and
                // the value chosen above, not from the reloaded CurrentValue.
                counter.OutputValue = IDCountersMapper.FormatIDCounterValue(counter, new_counter_value);
                
                transaction.Commit();
            }
            catch (ArgumentException)
            {
                // Counter not found, throw it to the caller below
                transaction.Rollback();
                // A missing counter was already logged as an error above, so it is only rolled
                // back and passed on to the caller.
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error incrementing ID counter");
                transaction.Rollback();
                throw;
            }
            
            // Any failure other than ArgumentException is logged, rolled back and rethrown, so
            // this is reached only after a successful commit.
            return counter;
        }
        
        /// <summary>
        /// Inputs are normalised before anything is written: counter type raised to at least
        /// Default, name and prefix trimmed, value and widths clamped, and the counter enabled.
        /// </summary>
        public IDCounter AddIDCounter(IDCounter counter)
        {
            // Sanity check
            if (counter.CounterType < (int)IDCounterClassification.Default)
                // ReSharper disable once RedundantArithmeticExpression
                counter.CounterType = (int)IDCounterClassification.Default + 0;

            counter.CounterName = counter.CounterName.Trim();
            counter.Prefix = counter.Prefix.Trim();

            // Values at or above Int32.MaxValue are rejected outright instead of clamped, before
            // any transaction starts.
            if (counter.CurrentValue >= Int32.MaxValue)
                throw new Exception("Current value is too large for Int32");

            counter.CurrentValue = Math.Max(counter.CurrentValue, 0);
            // PaddingWidth and Step are both clamped to 1..20, e.g. 0 becomes 1 and 50 becomes 20.
            counter.PaddingWidth = Math.Max(Math.Min(counter.PaddingWidth, 20), 1);
            counter.Step = Math.Max(Math.Min(counter.Step, 20), 1);
            counter.Disabled = false;
            
            
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                // Lookup the counter name
                if (GetIDCounterByName(counter.CounterName) != null)
                {
                    _logger.LogWarning("Can't create ID counter named '{0}', there is already a counter with that name", counter.CounterName);
                    throw new ArgumentException("Can't create ID counter named '" + counter.CounterName + "', there is already a counter with that name");
                }
                
                // Add it to the IDCounters table in the database
                var idCounter = IDCountersMapper.MapIDCounter(counter);
                // Saving through the context lets the database assign the new counter's ID.
                _dbContext.IDCounters.Add(idCounter);
                _dbContext.SaveChanges();

                // Also, create a table for requests.
                var requestCounterTable = GetIDCounterTableName(counter.CounterName);
                // Uses a plain CREATE TABLE, so if a table with the derived name already exists
                // this throws and the new IDCounters row is rolled back.
                CreateCounterRequestTable(requestCounterTable);
                
                // Get first IDCounter with name
                var added_idcounter = GetIDCounterByName(counter.CounterName);
                // The counter is re-read by name so the caller gets the stored row, including its
                // assigned ID.
                if (added_idcounter == null)
                {
                    throw new Exception("IDCounter is null");
                }
                
                transaction.Commit();
                return added_idcounter;
            }
            catch (ArgumentException e)
            {
                transaction.Rollback();
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding ID counter");
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Builds one counter's request history schema: each row records who asked, from which
        /// machine, under which request ID, the value given and the time it was logged.
        /// </summary>
        private void CreateCounterRequestTable(string table_name)
        {
            const string create_table_sql = 
                "CREATE TABLE {0}\n"  +
                "(\n" +
                "    ID INTEGER PRIMARY KEY NOT NULL, \n" +
                "    User VARCHAR(256) NOT NULL, \n" +
                "    Machine VARCHAR(256) NOT NULL,\n" +
                "    RequestID VARCHAR(256) NOT NULL,\n" +
                "    CounterValue INTEGER NOT NULL,\n" +
                "    RequestDate DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL\n" +
                ");";

            var sql_cmd = string.Format(create_table_sql, QuoteIdentifier(table_name));
            _dbContext.Database.ExecuteSqlRaw(sql_cmd);
        }


        public IDCounter ArchiveCopyThenClearRequestHistory(IDCounter counter, string archive_name)
        {
            // Copies the existing request history table for the specified ID counter to a table of the same name, then completely clears and recreates the request history table for the ID counter.
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                // Create a table to store the request history.
                var table_name = GetIDCounterTableName(counter.CounterName);
                // The archived table takes the same prefix as a live counter, so it lines up with
                // the disabled counter row added below under archive_name.
                var storage_name = GetIDCounterTableName(archive_name);

                // Rename the existing request history table to the name we will store it under
                _dbContext.Database.ExecuteSqlRaw($"ALTER TABLE {QuoteIdentifier(table_name)} RENAME TO {QuoteIdentifier(storage_name)}");

                // Create a new table for the counter name
                CreateCounterRequestTable(table_name);

                // we don't want this counter to overwrite the IDCounter for the name we are going to change...
                var counter_to_store = counter with { ID=0, CounterName = archive_name, Disabled = true};

                // Create IDCounter record for the saved counter
                var idCounter = IDCountersMapper.MapIDCounter(counter_to_store);
                // The copy is given ID 0 and Disabled so it is inserted as a new row with a fresh
                // key instead of updating the live counter, and it cannot be incremented.
                _dbContext.Add(idCounter);
                _dbContext.SaveChanges();

                transaction.Commit();

                // Returns the caller's counter unchanged; only its request history was replaced by
                // an empty table.
                return counter;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error archiving copy of ID Counter '{Name}'. Ex={Exception}", counter.CounterName, e);
                transaction.Rollback();
                throw;
            }
        }

        


        /// <summary>
        /// Looks up by primary key through the context, so a row already tracked by the context may
        /// be returned without querying.
        /// </summary>
        public IDCounter? GetIDCounter(int id)
        {
            var result = _dbContext.IDCounters.Find(id);
            if (result != null)
                return IDCountersMapper.MapIDCounter(result);

            return null;
        }

        /// <summary>
        /// Update marks the mapped model for saving in full, so every field of the passed counter
        /// overwrites the stored row for that ID.
        /// </summary>
        public IDCounter EditIDCounter(IDCounter counter)
        {

            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                var counterModel = IDCountersMapper.MapIDCounter(counter);
                _dbContext.IDCounters.Update(counterModel);
                _dbContext.SaveChanges();

                var result = IDCountersMapper.MapIDCounter(counterModel);
                transaction.Commit();
                return result;
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Error editing ID Counter");
                transaction.Rollback();
                throw;
            }
           
        }

        /// <summary>
        /// Removes a counter completely: its TimedResetIDCounters row when it is a timed reset
        /// counter, its IDCounters row and its request history table.
        /// </summary>
        public bool DeleteIDCounter(int id_counter_id)
        {
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                var idCounter = GetIDCounter(id_counter_id);
                
                // If we are deleting a timed reset counter we need to delete the timed reset table too
                if (idCounter.CounterType == (int)IDCounterClassification.TimedReset)
                {
                    // The doubled braces in the interpolated string yield a literal {0}, which
                    // ExecuteSqlRaw binds as a parameter to the value that follows.
                    _dbContext.Database.ExecuteSqlRaw($"DELETE FROM TimedResetIDCounters WHERE IDCounterID = {{0}}", id_counter_id);
                }
                
                _dbContext.Database.ExecuteSqlRaw($"DELETE FROM IDCounters WHERE ID = {{0}}", id_counter_id);

                var table_name = GetIDCounterTableName(idCounter.CounterName);
                // The table name is derived from the counter name read before the IDCounters row
                // was deleted; IF EXISTS lets a missing table be skipped.
                _dbContext.Database.ExecuteSqlRaw($"DROP TABLE IF EXISTS {QuoteIdentifier(table_name)}");

                // Finally, remove it...
                transaction.Commit();
                return true;
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Error deleting ID Counter");
                transaction.Rollback();
                // An unknown ID leaves idCounter null, and the exception from using it lands here,
                // so the method returns false and rolls back.
                return false;
            }
        }

        /// <summary>
        /// Deletes only the IDCounters row and leaves the counter's request history table and any
        /// timed reset row in place.
        /// </summary>
        public bool DeleteIDCounterRecord(int id_counter_id)
        {
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                // Remove just the database record
                _dbContext.Database.ExecuteSqlRaw($"DELETE FROM IDCounters WHERE ID = {{0}}", id_counter_id);
                transaction.Commit();
                return true;
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Error deleting ID Counter");
                transaction.Rollback();
                return false;
            }
        }


        //Timed Reset counters
        public TimedResetIDCounter AddTimedResetIDCounter(TimedResetIDCounter timedResetIDCounter)
        {
            TimedResetIDCounter? returnIDCounter = null;
            using var transaction = _dbContext.Database.BeginTransaction();

            try
            {
                var timedResetCounter = IDCountersMapper.MapTimedResetIDCounter(timedResetIDCounter);
                _dbContext.TimedResetIDCounters.Add(timedResetCounter);
                _dbContext.SaveChanges();
                transaction.Commit();

                // Runs after the commit and re-reads by the owning counter's ID, returning the
                // first timed reset row stored for it.
                var l_counter = GetTimedResetIDCounter(timedResetIDCounter.IDCounterID);
                if (l_counter == null)
                {
                    throw new Exception("TimedResetIDCounter is null");
                }
                
                return l_counter;

            }
            catch (ArgumentException e)
            {
                transaction.Rollback();
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error adding ID counter");
                transaction.Rollback();
                throw;
            }
            
            // This is not reached, since every failure above is rethrown.
            return returnIDCounter;
        }


        //Timed Reset counters
        public IList<TimedResetIDCounter> GetAllTimedResetIDCounters()
        {
            try
            {
                // Failures are logged and give an empty array, matching GetAllIDCounters.
                return Connection.Query<TimedResetIDCounterDto>(
                    "SELECT * FROM TimedResetIDCounters ORDER BY ID").Select(IDCountersMapper.MapTimedResetIDCounter).ToArray();
            }
            catch (Exception e)
            {
                _logger.LogError("GetAllCounters: SQL error. {0}", e.Message);
                return Array.Empty<TimedResetIDCounter>();
            }
        }

        /// <summary>
        /// Keyed by the owning counter's IDCounterID rather than the timed reset row's own ID, and
        /// returns the first match.
        /// </summary>
        public TimedResetIDCounter? GetTimedResetIDCounter(int id_counter_id)
        {
            var result = _dbContext.TimedResetIDCounters.FirstOrDefault(c => c.IDCounterID == id_counter_id);
            if (result != null)
                return IDCountersMapper.MapTimedResetIDCounter(result);
            
            return null;
        }

        
        /// <summary>
        /// Update marks the whole mapped model, so every field of the argument replaces the stored
        /// values.
        /// </summary>
        public TimedResetIDCounter EditTimedResetIDCounter(TimedResetIDCounter timedResetIDCounter)
        {
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                var counterModel = IDCountersMapper.MapTimedResetIDCounter(timedResetIDCounter);
                _dbContext.TimedResetIDCounters.Update(counterModel);
                _dbContext.SaveChanges();

              
                transaction.Commit();
                return IDCountersMapper.MapTimedResetIDCounter(counterModel);
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Error editing Timed reset ID Counter");
                transaction.Rollback();
                throw;
            }
        }

        public bool DeleteTimedResetIDCounter(int timed_reset_counter_id)
        {
            using var transaction = _dbContext.Database.BeginTransaction();
            try
            {
                // The argument is matched against IDCounterID, so this removes every timed reset
                // row belonging to that ID counter.
                _dbContext.Database.ExecuteSqlRaw($"DELETE FROM TimedResetIDCounters WHERE IDCounterID = {{0}}", timed_reset_counter_id);
                transaction.Commit();
                return true;
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Error deleting timed reset ID Counter");
                transaction.Rollback();
                return false;
            }
        }

        /// <summary>
        /// Deletes a counter's request history rows logged before the given moment, leaving the
        /// counter's CurrentValue as it is.
        /// </summary>
        public async Task DeleteRequestHistoryBeforeDate(string counter_name, DateTimeOffset date)
        {
            // Start a new transaction
            await using var transaction = await _dbContext.Database.BeginTransactionAsync();

            try
            {
                _logger.LogInformation("Deleting request history for ID counter '{CounterName}' before date '{BeforeDate}'", counter_name, date);

                // Get the request history table name
                var request_table = GetIDCounterTableName(counter_name);

                // Delete from the counter request table where the date is prior to the specified date
                var sql_query =
                    $"DELETE FROM {QuoteIdentifier(request_table)} WHERE julianday(RequestDate) < julianday(@BeforeDate)";

                // Execute this query
                var rows_affected = await Connection.ExecuteAsync(sql_query, new { BeforeDate = date.ToUniversalTime() },
                    // The DbTransaction param is required to re-use the transaction from the parent DbContext run by the scoped IRepositoryFactory
                    // See https://stackoverflow.com/questions/45658715/how-to-use-dbcontext-database-with-dapper/45662775#comment122514494_45662775
                    transaction.GetDbTransaction());
                
                // The rows affected are logged only after the commit succeeds; any failure is
                // logged, rolled back and rethrown instead.
                await transaction.CommitAsync();
                
                _logger.LogInformation("Deleted {RowsAffected} request history rows for ID counter '{CounterName}'", rows_affected, counter_name);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error deleting ID counter '{CounterName}' request history before date '{BeforeDate}'", counter_name, date);
                await transaction.RollbackAsync();
                throw;
            }
        }
    }
}
