/*
 * Stores throughput counters in SQLite: a row per counter in ThroughputCounters, a per-counter log
 * table that records each document with its page count and a chained HMAC checksum, and quota
 * alert rows in ThroughputQuotaAlerts. Most reads and writes are raw commands on the EF context's
 * own connection, so transactions begun on the context cover them, while single-counter lookups go
 * through the EF set and ThroughputMapper. ThroughputCounterExists is the gate for named counters:
 * it validates the name, checks for the log table, and can create the log table, counter row and
 * default alerts in one transaction. IncrementThroughputCounter builds on it, rebuilding the count
 * from the log table and advancing the checksum once per document. Most failures are logged and
 * returned as an empty list, false, zero or a failed DbResult.
 */
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.Database;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;
using PriraTor.AuthorityServer.Utils;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority
{
	public class SqliteThroughputRepository : IThroughputRepository
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Source of both the EF sets and the raw SQLite connection used by every command here.
		/// </summary>
		private readonly SqliteAuthorityDbContext _dbContext;

		/// <summary>
		/// Seed written into a new counter's Checksum column; the first document's HMAC uses it as
		/// both the message prefix and the key.
		/// </summary>
		private const string INITIAL_CHECKSUM = "--- Initial checksum value ---";

		/// <summary>
		/// The database has already been initialised elsewhere
		/// </summary>
		public SqliteThroughputRepository(SqliteAuthorityDbContext db_context, ILoggerFactory logger_factory)
		{
			_logger = logger_factory.CreateLogger<SqliteThroughputRepository>();
			_dbContext = db_context;
		}

		/// <summary>
		/// Get the database connection. We always use the one from the DB context so that
		/// all database operations share the same connection object and any changes to it
		/// (e.g. schema) are displayed to other DbContexts using it.
		/// </summary>
		private SqliteConnection Connection
		{
			get
			{
				var conn = _dbContext.Database.GetDbConnection();
				// Opening through the context keeps this the same connection object that context
				// transactions are begun on.
				if (conn.State != ConnectionState.Open)
				{
					_dbContext.Database.OpenConnection();
				}
				return (SqliteConnection)conn;
			}
		}

		#region Public methods

		public IList<ThroughputStatus> GetAllThroughputCounters()
		{
			var result = new List<ThroughputStatus>();

			try
			{
				using (var cmd = Connection.CreateCommand())
				{
#pragma warning disable format
					// The left join keeps counters that have no matching LicenseFiles row; the
					// counter Name is matched against LicenseHash.
					cmd.CommandText =  @"SELECT tpc.*, lf.Filename, lf.FileIsMissing
                                        FROM ThroughputCounters tpc
                                        LEFT OUTER JOIN LicenseFiles lf
                                        ON tpc.Name = lf.LicenseHash";
#pragma warning restore format

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var status = new ThroughputStatus()
							{
								ID = Convert.ToInt32(reader["ID"]),
								CounterName = SqliteUtils.SqlValueToString(reader["Name"], ""),
								LicenseName = SqliteUtils.SqlValueToString(reader["Filename"], "") == "" ? $"Throughput counter {reader["ID"]}" : SqliteUtils.SqlValueToString(reader["Filename"], ""),
								FileIsMissing = SqliteUtils.SqlValueToBoolean(reader["FileIsMissing"], false),
								Created = SqliteUtils.SqlValueToDateTime(reader["Created"], DateTime.MinValue),
								Expires = SqliteUtils.SqlValueToDateTime(reader["Expires"], DateTime.MinValue),
								Quota = Convert.ToInt32(reader["Quota"]),
								Count = Convert.ToInt32(reader["CurrentCount"]),
								PageMode = SqliteUtils.SqlValueToBoolean(reader["PageMode"], false),
								LicenseInfo = SqliteUtils.SqlValueToString(reader["LicenseInfo"], ""),
								SendMonthlyReport = SqliteUtils.SqlValueToBoolean(reader["SendMonthlyReport"], false),
								MonthlyReportDay = Convert.ToInt32(reader["MonthlyReportDay"]),
								LastMonthlyReport = SqliteUtils.SqlValueToDateTime(reader["LastMonthlyReport"], DateTime.MinValue)
							};
							result.Add(status);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Rows read before an exception stay in the returned list, so a failure can yield
				// a partial or empty list.
				_logger.LogError("GetAllThroughputCounters: SQL error. {0}", e.Message);
			}

			return result;
		}

		/// <summary>
		/// Fetch the status of the named throughput counter. This doesn't apply to page mode in progress.
		/// </summary>
		public DbResult<ThroughputStatus> GetThroughputCounterStatus(string counter_name)
		{
			try
			{
				// The existence check validates the name against COUNTER_NAME_PATTERN and requires
				// the log table; if the table exists but the row does not, First throws and the
				// catch returns a failure.
				if (ThroughputCounterExists(counter_name))
				{
					var throughputCounter = _dbContext.ThroughputCounters.First(c => c.Name == counter_name);
					var rr = ThroughputMapper.Map(throughputCounter);
					return DbResult<ThroughputStatus>.Success(rr);
				}

				_logger.LogWarning("GetThroughputCounterStatus: Counter does not exist '{0}'", counter_name);
				return DbResult<ThroughputStatus>.Failure("No such counter");
			}
			catch (Exception e)
			{
				_logger.LogError("GetThroughputCounterStatus: SQL error. {0}", e.Message);
				return DbResult<ThroughputStatus>.Failure("SQL error: " + e.Message);
			}
		}

		public DbResult<ThroughputStatus> GetThroughputCounterByID(int counter_id)
		{
			try
			{
				// Lookup by ID alone; no name validation or log table check is involved here.
				var throughputCounter = _dbContext.ThroughputCounters.FirstOrDefault(c => c.ID == counter_id);
				if (throughputCounter != null)
				{
					var rr = ThroughputMapper.Map(throughputCounter);
					return DbResult<ThroughputStatus>.Success(rr);
				}

				_logger.LogWarning("GetThroughputCounterByID: Counter ID does not exist '{0}'", counter_id);
				return DbResult<ThroughputStatus>.Failure("No such counter ID");
			}
			catch (Exception e)
			{
				_logger.LogError("GetThroughputCounterByID: SQL error. {0}", e.Message);
				return DbResult<ThroughputStatus>.Failure("SQL error: " + e.Message);
			}
		}

		/// <summary>
		/// Increment a throughput counter by the number of pages in the Data parameter.
		/// This doesn't apply to page mode in progress.
		/// </summary>
		public DbResult<ThroughputStatus> IncrementThroughputCounter(string counter_name, ThroughputStatus data, bool create_if_required = false)
		{
			_logger.LogDebug("Incrementing throughput counter {0}", counter_name);

			// The check is asked to create the counter from data when its log table is missing, so
			// a new counter is committed by its own transaction before any document is added.
			if (ThroughputCounterExists(counter_name, true, data))
			{
				// There should be at least one document we need to add
				if (data.Documents != null && data.Documents.Count > 0)
				{
					// Everything must happen within one transaction
					using var x = _dbContext.Database.BeginTransaction();

					// An early return here leaves the using block, which disposes the transaction
					// without committing it.
					var result = GetThroughputCounterStatus(counter_name);
					if (!result.Ok)
					{
						return result;
					}
					var newstatus = result.Value!;

					// The starting count is rebuilt from the log table rather than read from
					// CurrentCount, so the stored count is brought back in line with the logged
					// rows.
					var count = GetThroughputCounterValue(counter_name);
					var tablename = GetThroughputCounterTableName(counter_name);
					try
					{
						foreach (var doc in data.Documents)
						{
							// Get the latest checksum first
							using (var csCmd = this.Connection.CreateCommand())
							{
								// The checksum is re-read for every document because the UPDATE
								// below replaces it, so each document chains on the hash of the
								// one before.
								csCmd.CommandText = "SELECT Checksum FROM [ThroughputCounters] WHERE Name = @name";
								csCmd.Parameters.AddWithValue("@name", counter_name);
								var checksum = SqliteUtils.SqlValueToString(csCmd.ExecuteScalar(), "");

								// The previous checksum is both part of the message and the HMAC
								// key; for a new counter the first message is the initial seed,
								// the file name and the page count joined by "|".
								var hash = HashUtil.CalculateHmacHash($"{checksum}|{doc.Filename}|{doc.Pages}", checksum);

								// Insert the increment
								csCmd.CommandText = @"INSERT INTO [" + tablename + "] (Filename, Pages, Checksum) VALUES (@filename, @pages, @checksum)";
								// Parameters accumulate on this command, so @name bound for the
								// SELECT is still bound when the UPDATE below runs.
								csCmd.Parameters.AddWithValue("@filename", doc.Filename);
								csCmd.Parameters.AddWithValue("@pages", doc.Pages);
								csCmd.Parameters.AddWithValue("@checksum", hash);
								csCmd.ExecuteNonQuery();

								// Page mode adds pages, otherwise one per document: from 10 in
								// page mode, documents of 3 and 5 pages give 13 then 18; in
								// document mode they give 11 then 12.
								count += newstatus.PageMode ? doc.Pages : 1;

								// Update the details of the counter
								csCmd.CommandText = "UPDATE [ThroughputCounters] SET Checksum = @checksum, CurrentCount = @current_count WHERE Name = @name";
								// @checksum is already bound to this document's hash, so the
								// counter's stored checksum becomes the newest link in the chain.
								csCmd.Parameters.AddWithValue("@current_count", count);
								csCmd.ExecuteNonQuery();
							}
						}

						// Committed only after every document is written; an exception on any
						// document rolls back all of them.
						x.Commit();

						// Return the updated status
						return GetThroughputCounterStatus(counter_name);
					}
					catch (Exception e)
					{
						_logger.LogError(e, "IncrementThroughputCounter: {0}", e.Message);
						x.Rollback();

						return DbResult<ThroughputStatus>.Failure("Failed when adding documents to the counter");
					}
				}
				else
				{
					// Reached with null or empty Documents; nothing is written here, though the
					// counter may already have been created by the existence check.
					return DbResult<ThroughputStatus>.Failure("No documents to add to the counter");
				}
			}
			else
			{
				return DbResult<ThroughputStatus>.Failure("Counter does not exist");
			}
		}

		/// <summary>
		/// Fetch any pending quota alerts that we haven't reported as 'sent' yet. Check the
		/// AlertSent flag to see which ones haven't been sent.
		/// </summary>
		public IList<ThroughputQuotaAlertDetails> GetQuotaAlerts(bool include_already_sent = false)
		{
			var result = new List<ThroughputQuotaAlertDetails>();

			try
			{
				using (var cmd = Connection.CreateCommand())
				{
#pragma warning disable format
					// Only alerts with AlertSent = 0 are returned, ordered by counter and then
					// ascending threshold, each joined with its counter's current quota and count.
					cmd.CommandText =  @"SELECT tqa.ID, tqa.CounterID, tqa.QuotaThreshold, tqa.AlertSent, tqa.SentAt,
                                        tc.Quota, tc.CurrentCount, tc.PageMode, tc.Created, tc.Expires, tc.LicenseInfo
                                        FROM ThroughputQuotaAlerts tqa
                                        INNER JOIN ThroughputCounters tc
                                        ON tqa.CounterID = tc.iD
                                        WHERE tqa.AlertSent = 0
                                        ORDER BY tqa.CounterID, tqa.QuotaThreshold ";
#pragma warning restore format

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var status = new ThroughputQuotaAlertDetails()
							{
								ID = SqliteUtils.SqlValueToInt32(reader["ID"], 0),
								CounterID = SqliteUtils.SqlValueToInt32(reader["CounterID"], 0),
								Quota = SqliteUtils.SqlValueToInt32(reader["Quota"], 0),
								CurrentCount = SqliteUtils.SqlValueToInt32(reader["CurrentCount"], 0),
								Threshold = SqliteUtils.SqlValueToInt32(reader["QuotaThreshold"], 0),
								Created = SqliteUtils.SqlValueToDateTime(reader["Created"]),
								Expires = SqliteUtils.SqlValueToDateTime(reader["Expires"]),
								PageMode = SqliteUtils.SqlValueToBoolean(reader["PageMode"], false),
								LicenseInfo = SqliteUtils.SqlValueToString(reader["LicenseInfo"], ""),
								AlertSent = SqliteUtils.SqlValueToBoolean(reader["AlertSent"], false)
							};
							result.Add(status);
						}
					}
				}
			}
			catch (Exception e)
			{
				// As with the counter list, rows read before an error are still returned.
				_logger.LogError(e, "GetQuotaAlerts: SQL error");
			}

			return result;
		}

		/// <summary>
		/// Update an existing counter with new settings
		/// </summary>
		public bool UpdateThroughputCounterDetails(int counter_id, string license_info, bool send_monthly_report, int monthly_report_day)
		{
			var update_ok = false;

			_logger.LogInformation("Updating throughput counter {0} settings", counter_id);
			using (var transaction = _dbContext.Database.BeginTransaction())
			{
				try
				{
					using (var cmd = this.Connection.CreateCommand())
					{
						// The raw command is bound to the context's transaction so the commit and
						// rollback below apply to it.
						cmd.Transaction = (SqliteTransaction)transaction.GetDbTransaction();
#pragma warning disable format
						cmd.CommandText = @"UPDATE ThroughputCounters 
                                            SET LicenseInfo = @license_info, SendMonthlyReport = @send_monthly, MonthlyReportDay = @report_day
                                            WHERE ID = @counter_id";
#pragma warning restore format
						cmd.Parameters.AddWithValue("@license_info", license_info);
						cmd.Parameters.AddWithValue("@send_monthly", SqliteUtils.BooleanToSqlValue(send_monthly_report));
						cmd.Parameters.AddWithValue("@report_day", monthly_report_day);
						cmd.Parameters.AddWithValue("@counter_id", counter_id);
						// The affected row count is not checked, so an unknown ID matches nothing
						// and still returns true once committed.
						cmd.ExecuteNonQuery();
					}

					transaction.Commit();
					update_ok = true;
				}
				catch (Exception e)
				{
					_logger.LogError(e, "Error updating throughput counter settings");
					transaction.Rollback();
				}
			}

			return update_ok;
		}

		/// <summary>
		/// Set the AlertSent flag on or off for the specified quota alert ID.
		/// </summary>
		public bool SetQuotaAlertSent(int alert_id, bool sent_flag = true)
		{
			var update_ok = false;

			_logger.LogInformation("Setting alert {0} to AlertSent = {1}", alert_id, sent_flag);
			using (var transaction = _dbContext.Database.BeginTransaction())
			{
				try
				{
					using (var cmd = this.Connection.CreateCommand())
					{
						cmd.Transaction = (SqliteTransaction)transaction.GetDbTransaction();
						cmd.CommandText = "UPDATE ThroughputQuotaAlerts SET AlertSent = @sent_flag, SentAt = @sent_at WHERE ID = @alert_id";
						cmd.Parameters.AddWithValue("@sent_flag", SqliteUtils.BooleanToSqlValue(sent_flag));
						// SentAt is stamped with the current UTC time whether the flag is being
						// set or cleared.
						cmd.Parameters.AddWithValue("@sent_at", DateTime.UtcNow);
						cmd.Parameters.AddWithValue("@alert_id", alert_id);
						cmd.ExecuteNonQuery();
					}

					transaction.Commit();
					update_ok = true;
				}
				catch (Exception e)
				{
					_logger.LogError(e, "Error setting AlertSent flag");
					transaction.Rollback();
				}
			}

			return update_ok;
		}

		/// <summary>
		/// Set/clear the LastMonthlyReportSent date for the specified counter ID. Use the latter option to clear the date when the counter quota is zeroed.
		/// </summary>
		public bool SetLastMonthlyReportSent(int counter_id, bool clear_sent_date = false)
		{
			var update_ok = false;

			_logger.LogInformation("{0} last monthly report date for counter {1}", clear_sent_date ? "Clearing" : "Setting", counter_id);
			using (var transaction = _dbContext.Database.BeginTransaction())
			{
				try
				{
					using (var cmd = this.Connection.CreateCommand())
					{
						cmd.Transaction = (SqliteTransaction)transaction.GetDbTransaction();
						cmd.CommandText = "UPDATE ThroughputCounters SET LastMonthlyReport = @report_date WHERE ID = @counter_id";
						// Clearing stores DateTime.MinValue rather than NULL, the same value the
						// readers here use as their default for a missing date.
						cmd.Parameters.AddWithValue("@report_date", clear_sent_date ? DateTime.MinValue : DateTime.UtcNow);
						cmd.Parameters.AddWithValue("@counter_id", counter_id);
						cmd.ExecuteNonQuery();
					}

					transaction.Commit();
					update_ok = true;
				}
				catch (Exception e)
				{
					_logger.LogError(e, "Error setting LastMonthlyReport date");
					transaction.Rollback();
				}
			}

			return update_ok;
		}

		#endregion

		#region Private methods

		// The pattern that a counter name must match to be valid. Alpha, numeric or underscore characters only.
		private static readonly Regex COUNTER_NAME_PATTERN = new Regex("^[A-Z0-9_]*$", RegexOptions.IgnoreCase);

		/// <summary>
		/// Use this to get the name of the counter's table.
		/// </summary>
		private string GetThroughputCounterTableName(string counter_name)
		{
			// The result is placed into SQL text, so every caller in this class uses it only after
			// the name has passed COUNTER_NAME_PATTERN.
			return "Throughput_" + counter_name;
		}

		/// <summary>
		/// Quota alert percentage thresholds to create.
		/// </summary>
		private static readonly List<int> QUOTA_ALERT_THRESHOLDS = new List<int>() { 85, 95, 100 };

		/// <summary>
		/// See if a throughput counter exists, and optionally create it if it doesn't.
		/// If the counter doesn't exist and create_if_required is false, false is returned.
		/// Normal practice should be to not set create_if_required, and to use the return value to determine if the counter exists.
		/// </summary>
		private bool ThroughputCounterExists(string counter_name, bool create_if_required = false, ThroughputStatus? data = null)
		{
			// Starts true, so an existing log table returns true without touching
			// ThroughputCounters.
			var result = true;

			_logger.LogDebug("Finding throughput counter {0}", counter_name);

			// Reject bad counter names
			if (!COUNTER_NAME_PATTERN.IsMatch(counter_name))
			{
				// Invalid names return false without logging and without creating anything.
				return false;
			}

			// counter table exists?
			var countertable = GetThroughputCounterTableName(counter_name);

			// Existence is decided by the per-counter log table, not by the ThroughputCounters
			// row.
			if (!SqliteUtils.TableExists(Connection, countertable))
			{
				if (create_if_required)
				{
					// Execution continues after this log; reading data's fields below then throws
					// inside the try, so the rollback path returns false.
					if (data == null)
					{
						_logger.LogError("ThroughputCounterExists: Can't create a new counter if data is not provided");
					}

					_logger.LogInformation("Creating throughput counter {0}", counter_name);
					using (var transaction = _dbContext.Database.BeginTransaction())
					{
						try
						{
							using (var cmd = Connection.CreateCommand())
							{
								// Binds the command to the transaction so the table, counter row
								// and alerts are committed or rolled back together.
								cmd.Transaction = (SqliteTransaction)transaction.GetDbTransaction();

								// Create the throughput counter table
#pragma warning disable format
								cmd.CommandText = $@"CREATE TABLE IF NOT EXISTS [{countertable}] (
                                                              ID INTEGER PRIMARY KEY NOT NULL,
                                                              Timestamp DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                                              Filename VARCHAR(256) NOT NULL,
                                                              Pages INTEGER NOT NULL,
                                                              Checksum VARCHAR(32) NOT NULL )";
#pragma warning restore format
								_logger.LogDebug(cmd.CommandText);
								// IF NOT EXISTS lets this statement succeed even if the table
								// appears between the check and this call.
								cmd.ExecuteNonQuery();

#pragma warning disable format
								cmd.CommandText = @"INSERT INTO ThroughputCounters (Name, Quota, PageMode, Expires, Checksum) VALUES (@name, @quota, @pagemode, @expires, @checksum)";
#pragma warning restore format
								cmd.Parameters.AddWithValue("@name", counter_name);
								cmd.Parameters.AddWithValue("@quota", data.Quota);
								// Page mode is stored as 1 or 0, which the readers turn back into
								// a boolean.
								cmd.Parameters.AddWithValue("@pagemode", data.PageMode ? 1 : 0);
								cmd.Parameters.AddWithValue("@expires", data.Expires);
								cmd.Parameters.AddWithValue("@checksum", INITIAL_CHECKSUM);
								cmd.ExecuteNonQuery();

								// @name is still bound from the insert, so the new counter's ID is
								// read back by its name.
								cmd.CommandText = "SELECT ID FROM ThroughputCounters WHERE Name = @name";
								var counter_id = Convert.ToInt32(cmd.ExecuteScalar());

								// Add the default quota alert thresholds
								cmd.CommandText = @"INSERT INTO ThroughputQuotaAlerts (CounterID, QuotaThreshold) VALUES (@counterid, @threshold)";
								// Parameters are cleared on each pass so each insert binds only
								// its own counter ID and threshold; one alert row is created per
								// threshold.
								foreach (var threshold in QUOTA_ALERT_THRESHOLDS)
								{
									cmd.Parameters.Clear();
									cmd.Parameters.AddWithValue("@counterid", counter_id);
									cmd.Parameters.AddWithValue("@threshold", threshold);
									cmd.ExecuteNonQuery();
								}
							}

							// Creation is all or nothing; on any exception the rollback undoes the
							// table, counter row and alerts, and false is returned.
							transaction.Commit();
						}
						catch (Exception e)
						{
							_logger.LogError(e, "ThroughputCounterExists: Error creating throughput counter. {message}", e.Message);
							transaction.Rollback();

							result = false;
						}
					}
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Get the current value of a specific counter
		/// </summary>
		private int GetThroughputCounterValue(string counter_name)
		{
			// Stays 0 when the query fails, since the catch only logs.
			var result = 0;

			var counter_table = GetThroughputCounterTableName(counter_name);
			try
			{
				using (var cmd = Connection.CreateCommand())
				{
					cmd.CommandText = "SELECT PageMode FROM [ThroughputCounters] WHERE Name = @name";
					cmd.Parameters.AddWithValue("@name", counter_name);

					// Page mode selects the sum of pages; otherwise the result is the number of
					// logged documents.
					var is_page_mode = SqliteUtils.SqlValueToBoolean(cmd.ExecuteScalar(), false);
					cmd.CommandText = is_page_mode ? "SELECT SUM(Pages) FROM [" + counter_table + "]" : "SELECT COUNT(*) FROM [" + counter_table + "]";
					result = Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
			catch (Exception e)
			{
				_logger.LogError(e, "GetCounterValue: SQL error. {message}", e.Message);
			}

			return result;
		}

		/// <summary>
		/// This is for statistical reporting. 
		/// If start and end days are the same, updates the end day to be the next day so that all documents for the day are included.
		/// </summary>
		public bool GetThroughputCounterStatsForTimePeriod(string counter_name, DateTime start_day_inclusive, DateTime end_day_exclusive, ref int documents, ref int pages)
		{
			var success = false;

			var tablename = GetThroughputCounterTableName(counter_name);

			// A reversed range is rejected first, and both ref outputs are set to zero on every
			// failure path.
			if (start_day_inclusive > end_day_exclusive)
			{
				_logger.LogError("GetCounterStatsForTimePeriod: Start day cannot be greater than end day");
				documents = 0;
				pages = 0;
				return false;
			}

			// Reject bad counter names
			if (counter_name == null || !COUNTER_NAME_PATTERN.IsMatch(counter_name))
			{
				_logger.LogError("GetCounterStatsForTimePeriod: Invalid counter name");
				documents = 0;
				pages = 0;
				return false;
			}

			// Very special case: both days are the same. Add one day to end day for correct filtering.
			if (start_day_inclusive.Date.Equals(end_day_exclusive.Date))
			{
				// Moves the end value itself forward one day; with start and end both at midnight
				// of the same day, the window becomes that whole day.
				end_day_exclusive = end_day_exclusive.AddDays(1);
			}

			try
			{
				using (var cmd = Connection.CreateCommand())
				{
					// The window is half-open: rows at the start time are counted, rows at the end
					// time are not.
					cmd.CommandText = "SELECT COUNT(*) as documents, SUM(Pages) as pages FROM [" + tablename + "] WHERE Timestamp >= @start_day AND Timestamp < @end_day";
					cmd.Parameters.AddWithValue("@start_day", start_day_inclusive);
					cmd.Parameters.AddWithValue("@end_day", end_day_exclusive);

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// COUNT always yields one row; SUM is NULL when no rows match, so
							// pages falls back to 0, e.g. documents of 2, 4 and 1 pages give 3 and
							// 7.
							documents = Convert.ToInt32(reader["documents"]);
							pages = SqliteUtils.SqlValueToInt32(reader["pages"], 0);
						}
					}

					success = true;
				}
			}
			catch (Exception e)
			{
				// Outputs are zeroed so a failed query never leaves partial values from the reader
				// loop.
				_logger.LogError(e, "GetCounterStatsForTimePeriod: SQL error. {message}", e.Message);
				documents = 0;
				pages = 0;
			}

			return success;
		}

		#endregion
	}
}
