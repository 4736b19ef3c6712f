/*
 * Keeps throughput counters in SQL Server. Each counter has a row in ThroughputCounters, one row
 * per quota threshold in ThroughputQuotaAlerts, and its own table named Throughput_ plus the
 * counter name, with one row per recorded document. Reads go through EF Core, Dapper or raw
 * SqlCommands, all on the context's single connection obtained through Connection. Writes run
 * inside context transactions, whose SqlTransaction is attached to each raw command.
 * IncrementThroughputCounter first makes sure the counter exists, creating its table and rows when
 * needed. It then chains an HMAC checksum through every inserted document while keeping the stored
 * running total up to date. Most failures are logged and turned into a failure result, false, zero
 * or a possibly partial list instead of being thrown.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Database;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Persistence.SqlServer;
using PriraTor.AuthorityServer.Persistence.SqlServer.Authority;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;
using PriraTor.AuthorityServer.Utils;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Repositories
{
    /// <summary>
    /// Defines the <see cref="SqlServerThroughputRepository" />
    /// </summary>
    public class SqlServerThroughputRepository : IThroughputRepository
    {
        /// <summary>
        /// Fields
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Shared by every method: EF queries, Dapper calls and raw commands all use its
        /// connection, and its BeginTransaction wraps every write.
        /// </summary>
        private readonly ApplicationDbContext _dbContext;

        /// <summary>
        /// Hands back the context's own connection so that raw commands share it with EF and its
        /// transactions. The cast assumes the SQL Server provider and throws InvalidCastException
        /// with any other provider.
        /// </summary>
        private SqlConnection Connection
        {
            get
            {
                var connection = _dbContext.Database.GetDbConnection();

                // Opened through the context rather than on the connection object, so EF Core
                // records it as open and its later queries and transactions run on this same
                // connection.
                if (connection.State != System.Data.ConnectionState.Open)
                    _dbContext.Database.OpenConnection();

                return (SqlConnection)connection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerThroughputRepository"/> class.
        /// </summary>
        /// <param name="db_context">The db_context<see cref="ApplicationDbContext"/></param>
        /// <param name="logger_factory">The logger_factory<see cref="ILoggerFactory"/></param>
        public SqlServerThroughputRepository(ApplicationDbContext db_context, ILoggerFactory logger_factory)
        {
            _logger = logger_factory.CreateLogger<SqlServerThroughputRepository>();
            _dbContext = db_context;
        }

        /// <summary>
        /// The GetAllThroughputCounters
        /// </summary>
        /// <returns>The <see cref="IList{ThroughputStatus}"/></returns>
        public IList<ThroughputStatus> GetAllThroughputCounters()
        {
            // The left outer join keeps counters that have no license file whose LicenseHash
            // equals the counter Name, with null Filename and FileIsMissing. Each row is mapped by
            // ThroughputMapper.Map into an array. Exceptions are not caught here and reach the
            // caller.
            return Connection.Query<ThroughputStatusDto>("SELECT tpc.*, lf.Filename, lf.FileIsMissing\nFROM ThroughputCounters tpc\nLEFT OUTER JOIN LicenseFiles lf\nON tpc.Name = lf.LicenseHash;")
                .Select(ThroughputMapper.Map)
                .ToArray();
        }

        /// <summary>
        /// The GetThroughputCounterStatus
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <returns>The <see cref="DbResult"/></returns>
        public DbResult<ThroughputStatus> GetThroughputCounterStatus(string counter_name)
        {
            try
            {
                // Matches the exact Name through EF. When a transaction is open on the context,
                // the query runs inside it and sees that transaction's uncommitted writes.
                var counter = _dbContext.ThroughputCounters.FirstOrDefault(c => c.Name == counter_name);
                if (counter != null)
                {
                    return DbResult<ThroughputStatus>.Success(ThroughputMapper.Map(counter));
                }
                // A missing counter is only logged. Control falls through to the "No such counter"
                // failure, so callers can tell it apart from the "SQL error" failure below.
                _logger.LogWarning("GetThroughputCounterStatus: Counter does not exist '{0}'", counter_name);
            }
            catch (Exception e)
            {
                _logger.LogError("GetThroughputCounterStatus: SQL error. {0}", e.Message);
                // The exception becomes a failure result carrying its message, so callers never
                // see it thrown.
                return DbResult<ThroughputStatus>.Failure("SQL error: " + e.Message);
            }
            return DbResult<ThroughputStatus>.Failure("No such counter");
        }

        /// <summary>
        /// The GetThroughputCounterByID
        /// </summary>
        /// <param name="counter_id">The counter_id<see cref="int"/></param>
        /// <returns>The <see cref="DbResult"/></returns>
        public DbResult<ThroughputStatus> GetThroughputCounterByID(int counter_id)
        {
            try
            {
                // Same lookup as GetThroughputCounterStatus, but by the numeric Id instead of the
                // name.
                var counter = _dbContext.ThroughputCounters.FirstOrDefault(c => c.Id == counter_id);
                if (counter != null)
                {
                    return DbResult<ThroughputStatus>.Success(ThroughputMapper.Map(counter));
                }
                _logger.LogWarning("GetThroughputCounterByID: Counter ID does not exist '{0}'", counter_id);
            }
            catch (Exception e)
            {
                _logger.LogError("GetThroughputCounterByID: SQL error. {0}", e.Message);
                return DbResult<ThroughputStatus>.Failure("SQL error: " + e.Message);
            }
            return DbResult<ThroughputStatus>.Failure("No such counter ID");
        }

        /// <summary>
        /// The IncrementThroughputCounter
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <param name="data">The data<see cref="ThroughputStatus"/></param>
        /// <param name="create_if_required">The create_if_required<see cref="bool"/></param>
        /// <returns>The <see cref="DbResult"/></returns>
        public DbResult<ThroughputStatus> IncrementThroughputCounter(string counter_name, ThroughputStatus data, bool create_if_required = false)
        {
            // Adds every document in data to the counter in one transaction. Either all of them
            // are recorded and the total is updated, or none are.
            _logger.LogDebug("Incrementing throughput counter {0}", counter_name);

            // Create is always requested here, using data's Quota, PageMode and Expires. A name
            // that fails the pattern or a failed creation ends as "Counter does not exist".
            // Because this runs before the document check, a call with no documents can still
            // create a new counter.
            if (!ThroughputCounterExists(counter_name, true, data))
            {
                return DbResult<ThroughputStatus>.Failure("Counter does not exist");
            }

            // A null or empty document list is rejected before any transaction is opened.
            if (data.Documents == null || data.Documents.Count == 0)
            {
                return DbResult<ThroughputStatus>.Failure("No documents to add to the counter");
            }
            // SqlClient requires raw commands on a connection with a pending local transaction to
            // have that transaction set, which is why each command below assigns it. If an early
            // return leaves it uncommitted, disposing it rolls it back.
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                // Read through EF inside the transaction. Its PageMode decides below whether a
                // document adds its pages or a count of one.
                var existing_counter_result = GetThroughputCounterStatus(counter_name);
                if (!existing_counter_result.Ok)
                {
                    return existing_counter_result;
                }
                var existing_counter = existing_counter_result.Value;
                // The starting total is recounted from the per-counter table, not taken from the
                // stored CurrentCount. In page mode, a table holding 3 documents with 40 pages in
                // total, given new documents of 5 and 7 pages, writes CurrentCount 45 and then 52.
                // In count mode the same call writes 4 and then 5.
                int counter_total = GetThroughputCounterValue(counter_name, transaction);
                // The name already passed the pattern check, so the bracketed table name holds
                // only letters, digits and underscores after the prefix.
                string table_name = GetThroughputCounterTableName(counter_name);

                try
                {
                    foreach (var doc in data.Documents)
                    {

                        // One command per document runs three statements in turn. Parameters pile
                        // up on it: @name first, then the insert values, then @current_count, and
                        // later statements reuse the earlier ones.
                        using (var cmd = Connection.CreateCommand())
                        {
                            cmd.Transaction = (SqlTransaction)transaction.GetDbTransaction();
                            cmd.CommandText = "SELECT Checksum FROM [ThroughputCounters] WHERE Name = @name";
                            cmd.Parameters.AddWithValue("@name", counter_name);
                            // The checksum is re-read inside the transaction for every document,
                            // so each document builds on the value written for the one before it.
                            // A null value becomes an empty string.
                            var checksum = SqlServerUtils.SqlValueToString(cmd.ExecuteScalar(), "");

                            // Chains the hash: the previous checksum is both part of the message
                            // and the key. For a new counter the chain starts at INITIAL_CHECKSUM.
                            // The result is stored on the document row and also becomes the
                            // counter's current checksum, so every row depends on all rows before
                            // it.
                            string new_checksum = HashUtil.CalculateHmacHash($"{checksum}|{doc.Filename}|{doc.Pages}", checksum);

                            // Timestamp is not supplied, so the table's CURRENT_TIMESTAMP default
                            // fills it. GetThroughputCounterStatsForTimePeriod filters on that
                            // column.
                            cmd.CommandText = "INSERT INTO [" + table_name + "] (Filename, Pages, Checksum) VALUES (@filename, @pages, @checksum)";
                            cmd.Parameters.AddWithValue("@filename", doc.Filename);
                            cmd.Parameters.AddWithValue("@pages", doc.Pages);
                            cmd.Parameters.AddWithValue("@checksum", new_checksum);
                            cmd.ExecuteNonQuery();

                            // Page mode adds the document's page count. Otherwise each document
                            // adds 1.
                            counter_total += existing_counter.PageMode ? doc.Pages : 1;
                            // Reuses @checksum, which now holds new_checksum, and @name, both
                            // added to this command earlier.
                            cmd.CommandText = "UPDATE [ThroughputCounters] SET Checksum = @checksum, CurrentCount = @current_count WHERE Name = @name";
                            cmd.Parameters.AddWithValue("@current_count", counter_total);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // We return an updated counter
                    var updated_counter = GetThroughputCounterStatus(counter_name);
                    // The updated status was read before the commit, inside the transaction, so it
                    // already shows the new count and checksum.
                    transaction.Commit();
                    return updated_counter;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "IncrementThroughputCounter: {0}", e.Message);
                    // A failure on any document undoes every insert and update made by this call.
                    transaction.Rollback();
                    return DbResult<ThroughputStatus>.Failure("Failed when adding documents to the counter");
                }
            }
        }

        /// <summary>
        /// The GetQuotaAlerts
        /// </summary>
        /// <param name="include_already_sent">The include_already_sent<see cref="bool"/></param>
        /// <returns>The <see cref="IList{ThroughputQuotaAlertDetails}"/></returns>
        public IList<ThroughputQuotaAlertDetails> GetQuotaAlerts(bool include_already_sent = false)
        {
            var list = new List<ThroughputQuotaAlertDetails>();
            try
            {
                using (var cmd = Connection.CreateCommand())
                {
                    // Only rows with AlertSent = 0 are returned. They are ordered by counter and
                    // then by ascending threshold, so a counter's 85, 95 and 100 alerts come in
                    // that order. Quota, count, dates and license info come from the joined
                    // counter row.
                    cmd.CommandText = "SELECT tqa.ID, tqa.CounterID, tqa.QuotaThreshold, tqa.AlertSent, tqa.SentAt,\n" +
                                        "tc.Quota, tc.CurrentCount, tc.PageMode, tc.Created, tc.Expires, tc.LicenseInfo\n" +
                                        "FROM ThroughputQuotaAlerts tqa\n" +
                                        "INNER JOIN ThroughputCounters tc\n" +
                                        "ON tqa.CounterID = tc.iD\n" +
                                        "WHERE tqa.AlertSent = 0\n" +
                                        "ORDER BY tqa.CounterID, tqa.QuotaThreshold ";

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each column goes through a SqlServerUtils converter with a fallback
                            // value of 0, null, false or an empty string.
                            list.Add(new ThroughputQuotaAlertDetails()
                            {
                                ID = SqlServerUtils.SqlValueToInt32(reader["ID"], 0),
                                CounterID = SqlServerUtils.SqlValueToInt32(reader["CounterID"], 0),
                                Quota = SqlServerUtils.SqlValueToInt32(reader["Quota"], 0),
                                CurrentCount = SqlServerUtils.SqlValueToInt32(reader["CurrentCount"], 0),
                                Threshold = SqlServerUtils.SqlValueToInt32(reader["QuotaThreshold"], 0),
                                Created = SqlServerUtils.SqlValueToDateTime(reader["Created"], null),
                                Expires = SqlServerUtils.SqlValueToDateTime(reader["Expires"], null),
                                PageMode = SqlServerUtils.SqlValueToBoolean(reader["PageMode"], false),
                                LicenseInfo = SqlServerUtils.SqlValueToString(reader["LicenseInfo"], ""),
                                AlertSent = SqlServerUtils.SqlValueToBoolean(reader["AlertSent"], false),
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Alerts read before the error stay in the list, so the result can be partial
                // rather than empty.
                _logger.LogError(e, "GetQuotaAlerts: SQL error");
            }

            return list;
        }

        /// <summary>
        /// The UpdateThroughputCounterDetails
        /// </summary>
        /// <param name="counter_id">The counter_id<see cref="int"/></param>
        /// <param name="license_info">The license_info<see cref="string"/></param>
        /// <param name="send_monthly_report">The send_monthly_report<see cref="bool"/></param>
        /// <param name="monthly_report_day">The monthly_report_day<see cref="int"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool UpdateThroughputCounterDetails(int counter_id, string license_info, bool send_monthly_report, int monthly_report_day)
        {
            bool success = false;
            _logger.LogInformation("Updating throughput counter {0} settings", counter_id);
            // Wraps a single UPDATE. It commits on success and rolls back on any exception.
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (SqlTransaction)transaction.GetDbTransaction();
                        cmd.CommandText = "UPDATE ThroughputCounters \n" +
                                            "SET LicenseInfo = @license_info, SendMonthlyReport = @send_monthly, MonthlyReportDay = @report_day\n" +
                                            "WHERE ID = @counter_id";
                        cmd.Parameters.AddWithValue("@license_info", license_info);
                        // The flag goes through SqlServerUtils.BooleanToSqlValue instead of being
                        // passed as a bool.
                        cmd.Parameters.AddWithValue("@send_monthly", SqlServerUtils.BooleanToSqlValue(send_monthly_report));
                        cmd.Parameters.AddWithValue("@report_day", monthly_report_day);
                        cmd.Parameters.AddWithValue("@counter_id", counter_id);
                        // The number of rows affected is not checked, so an unknown counter_id
                        // still returns true.
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    success = true;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error updating throughput counter settings");
                    transaction.Rollback();
                }
            }
            return success;
        }

        /// <summary>
        /// The SetQuotaAlertSent
        /// </summary>
        /// <param name="alert_id">The alert_id<see cref="int"/></param>
        /// <param name="sent_flag">The sent_flag<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SetQuotaAlertSent(int alert_id, bool sent_flag = true)
        {
            bool success = false;
            _logger.LogInformation("Setting alert {0} to AlertSent = {1}", alert_id, sent_flag);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (SqlTransaction)transaction.GetDbTransaction();
                        cmd.CommandText = "UPDATE ThroughputQuotaAlerts SET AlertSent = @sent_flag, SentAt = @sent_at WHERE Id = @alert_id";
                        cmd.Parameters.AddWithValue("@sent_flag", SqlServerUtils.BooleanToSqlValue(sent_flag));
                        // SentAt is set to the current UTC time whether the flag is being set or
                        // cleared.
                        cmd.Parameters.AddWithValue("@sent_at", DateTime.UtcNow);
                        cmd.Parameters.AddWithValue("@alert_id", alert_id);
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    success = true;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error setting AlertSent flag");
                    transaction.Rollback();
                }
            }
            return success;
        }

        /// <summary>
        /// The SetLastMonthlyReportSent
        /// </summary>
        /// <param name="counter_id">The counter_id<see cref="int"/></param>
        /// <param name="clear_sent_date">The clear_sent_date<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SetLastMonthlyReportSent(int counter_id, bool clear_sent_date = false)
        {
            bool success = false;
            _logger.LogInformation("{0} last monthly report date for counter {1}", clear_sent_date ? "Clearing" : "Setting", counter_id);
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    using (var cmd = Connection.CreateCommand())
                    {
                        cmd.Transaction = (SqlTransaction)transaction.GetDbTransaction();
                        cmd.CommandText = "UPDATE ThroughputCounters SET LastMonthlyReport = @report_date WHERE Id = @counter_id";
                        // Clearing stores DateTime.MinValue rather than NULL, so a cleared report
                        // date reads back as that value.
                        cmd.Parameters.AddWithValue("@report_date", clear_sent_date ? DateTime.MinValue : DateTime.UtcNow);
                        cmd.Parameters.AddWithValue("@counter_id", counter_id);
                        cmd.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    success = true;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error setting LastMonthlyReport date");
                    transaction.Rollback();
                }
            }
            return success;
        }

        /// <summary>
        /// The GetThroughputCounterTableName
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <returns>The <see cref="string"/></returns>
        private string GetThroughputCounterTableName(string counter_name)
        {
            // Creation, increments, totals and period statistics all build the per-counter table
            // name here, so they agree on it.
            return "Throughput_" + counter_name;
        }

        /// <summary>
        /// Letters, digits and underscores in either case. The star also lets an empty name
        /// through, which maps to the bare "Throughput_" table.
        /// </summary>
        private static readonly Regex COUNTER_NAME_PATTERN = new Regex("^[A-Z0-9_]*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// The ThroughputCounterExists
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <param name="create_if_required">The create_if_required<see cref="bool"/></param>
        /// <param name="data">The data<see cref="ThroughputStatus"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool ThroughputCounterExists(string counter_name, bool create_if_required = false, ThroughputStatus? data = null)
        {
            _logger.LogDebug("Finding throughput counter {0}", counter_name);
            // A bad name is reported the same way as a missing counter, and no SQL runs.
            if (!COUNTER_NAME_PATTERN.IsMatch(counter_name))
            {
                return false;
            }

            string table_name = GetThroughputCounterTableName(counter_name);
            // Existence is decided only by the per-counter table, not by the ThroughputCounters
            // row.
            bool exists = SqlServerUtils.TableExists(Connection, table_name);
            if (exists)
            {
                return true;
            }

            if (!create_if_required)
            {
                return false;
            }
            // This throw is outside the try block, so the InvalidOperationException reaches the
            // caller.
            if (data == null)
            {
                throw new InvalidOperationException("Can't create a new counter if data is not provided");
            }

            _logger.LogInformation("Creating throughput counter {0}", counter_name);
            // The table, the counter row and the alert rows are created in one transaction. SQL
            // Server DDL is transactional, so a rollback also drops the new table.
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // The table name is spliced into the text because identifiers cannot be
                    // parameters. The OBJECT_ID guard skips CREATE TABLE if the table appeared
                    // after the existence check.
                    _dbContext.Database.ExecuteSqlRaw(
                        $"IF OBJECT_ID(N'{table_name}', N'U') IS NULL\n" +
                        $"CREATE TABLE [{table_name}] \n" +
                        "(\n" +
                        "    ID INT NOT NULL IDENTITY PRIMARY KEY,\n" +
                        "    Timestamp DATETIMEOFFSET DEFAULT CURRENT_TIMESTAMP NOT NULL,\n" +
                        "    Filename NVARCHAR(256) NOT NULL,\n" +
                        "    Pages INT NOT NULL,\n" +
                        "    Checksum NVARCHAR(64) NOT NULL\n" +
                        ");"
                        );

                    var connection = _dbContext.Database.GetDbConnection();

                    // SCOPE_IDENTITY in the same batch returns the ID generated by this insert.
                    // The counter's checksum chain is seeded with INITIAL_CHECKSUM.
                    const string sql = "INSERT INTO ThroughputCounters (Name, Quota, PageMode, Expires, Checksum)\n" +
                        "  VALUES (@Name, @Quota, @PageMode, @Expires, @Checksum);\n" +
                        "SELECT CAST(SCOPE_IDENTITY() AS INT);";

                    // The transaction is passed to Dapper explicitly, because the shared
                    // connection has a pending local transaction.
                    int counter_id = connection.ExecuteScalar<int>(
                        sql,
                        new
                        {
                            Name = counter_name,
                            Quota = data.Quota,
                            PageMode = (data.PageMode ? 1 : 0),
                            Expires = data.Expires,
                            Checksum = INITIAL_CHECKSUM
                        },
                        transaction.GetDbTransaction()
                        );

                    // Create rows for all alert thresholds in the counter
                    foreach (int threshold in QUOTA_ALERT_THRESHOLDS)
                    {
                        // ExecuteSqlInterpolated turns both values into parameters. A new counter
                        // gets one alert row per entry in QUOTA_ALERT_THRESHOLDS: three rows, at
                        // 85, 95 and 100.
                        _dbContext.Database.ExecuteSqlInterpolated(
                            $"INSERT INTO ThroughputQuotaAlerts (CounterId, QuotaThreshold) VALUES ({counter_id}, {threshold})"
                            );
                    }

                    transaction.Commit();
                    return true;
                }
                catch (Exception e)
                {
                    // After logging and rolling back, control falls through to return false.
                    _logger.LogError(e, "ThroughputCounterExists: Error creating throughput counter. {message}", e.Message);
                    transaction.Rollback();
                }
            }
            return false;
        }

        /// <summary>
        /// Starting value of the checksum chain, stored on every newly created counter.
        /// </summary>
        private const string INITIAL_CHECKSUM = "--- Initial checksum value ---";
        // The quota threshold percentages at which quota usage alerts should be sent.
        private static readonly List<int> QUOTA_ALERT_THRESHOLDS = new List<int> { 85, 95, 100 };

        
        /// <summary>
        /// The GetThroughputCounterValue
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <param name="transaction">The transaction<see cref="IDbContextTransaction"/></param>
        /// <returns>The <see cref="int"/></returns>
        private int GetThroughputCounterValue(string counter_name, Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction? transaction)
        {
            // Recomputes the total from the per-counter table: the sum of pages in page mode,
            // otherwise the row count. Any error is logged and gives 0.
            int counter_value = 0;

            string table_name = GetThroughputCounterTableName(counter_name);

            try
            {
                using (var cmd = Connection.CreateCommand())
                {
                    // The transaction is optional. With null, the command runs with no transaction
                    // attached.
                    cmd.Transaction = (SqlTransaction?)transaction?.GetDbTransaction();
                    cmd.CommandText = "SELECT PageMode FROM [ThroughputCounters] WHERE Name = @name";
                    cmd.Parameters.AddWithValue("@name", counter_name);

                    // If the counter row is missing, the null result falls back to false, so the
                    // rows are counted.
                    var page_mode = SqlServerUtils.SqlValueToBoolean(cmd.ExecuteScalar(), false);

                    // SUM over an empty table returns NULL. Convert.ToInt32 then throws on DBNull,
                    // and the catch yields 0.
                    if (page_mode)
                        cmd.CommandText = "SELECT SUM(Pages) FROM [" + table_name + "]";
                    else
                        cmd.CommandText = "SELECT COUNT(*) FROM [" + table_name + "]";

                    counter_value = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "GetCounterValue: SQL error. {message}", e.Message);
            }

            return counter_value;
        }

        /// <summary>
        /// The GetThroughputCounterStatsForTimePeriod
        /// </summary>
        /// <param name="counter_name">The counter_name<see cref="string"/></param>
        /// <param name="start_day_inclusive">The start_day_inclusive<see cref="DateTime"/></param>
        /// <param name="end_day_exclusive">The end_day_exclusive<see cref="DateTime"/></param>
        /// <param name="documents">The documents<see cref="int"/></param>
        /// <param name="pages">The pages<see cref="int"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool GetThroughputCounterStatsForTimePeriod(string counter_name, DateTime start_day_inclusive, DateTime end_day_exclusive, ref int documents, ref int pages)
        {
            // Returns document and page totals for rows whose Timestamp lies in the half-open
            // window between start and end.
            bool success = false;

            string table_name = GetThroughputCounterTableName(counter_name);

            // A start after the end zeroes both outputs and returns false before any SQL. Equal
            // values continue.
            if (start_day_inclusive > end_day_exclusive)
            {
                _logger.LogError("GetCounterStatsForTimePeriod: Start day cannot be greater than end day");
                documents = 0;
                pages = 0;
                return false;
            }
            
            // If the start and end day are the same day, we increment the end day by one day so we get a full day's worth of data
            if (start_day_inclusive.Date.Equals(end_day_exclusive.Date))
            {
                end_day_exclusive = end_day_exclusive.AddDays(1);
            }

            try
            {
                using (var cmd = Connection.CreateCommand())
                {
                    // Any "]" in the table name is doubled so that it cannot end the bracketed
                    // identifier. The bounds are parameters.
                    cmd.CommandText = "SELECT COUNT(*) as documents, SUM(Pages) as pages FROM [" + table_name.Replace("]", "]]") + "] WHERE Timestamp >= @start_day AND Timestamp < @end_day";
                    cmd.Parameters.AddWithValue("@start_day", start_day_inclusive);
                    cmd.Parameters.AddWithValue("@end_day", end_day_exclusive);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The aggregate yields one row. If no rows match, SUM gives NULL and
                            // Convert.ToInt32 throws, so an empty period ends in the catch with
                            // both outputs zero and a false result.
                            documents = Convert.ToInt32(reader["documents"]);
                            pages = Convert.ToInt32(reader["pages"]);
                        }
                    }
                    success = true;
                }

            }
            catch (Exception e)
            {
                _logger.LogError(e, "GetCounterStatsForTimePeriod: SQL error. {message}", e.Message);
                documents = 0;
                pages = 0;
            }

            return success;
        }
    }
}
