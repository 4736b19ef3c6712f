/*
 * Wraps a caller-supplied connection and provider factory, runs statements through SqlQuery, and
 * records failures in LastErrorMessage instead of throwing. A transaction started with
 * BeginTransaction is attached in ExecuteNonQuery and UpdateWithImage, and ended by Commit or
 * disposed by Close. Close and Dispose close the connection unless the instance was built to leave
 * it open. The caller must open the connection before using any method here.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data
{
	public class DbConnectionUtil : IDisposable
	{
		private readonly ILogger _logger;
		/// <summary>
		/// When true, Close leaves the connection open, so whoever opened it keeps it.
		/// </summary>
		private readonly bool _leaveConnectionOpen;
		private const int DEFAULT_COMMAND_TIMEOUT = 30;
		/// <summary>
		/// Null when no transaction is active; BeginTransaction sets it and Commit clears it.
		/// </summary>
		private DbTransaction _dbTransaction;
		private bool _isDisposed;

		/// <summary>
		/// Passed to every command built here, in seconds.
		/// </summary>
		public int CommandTimeout { get; set; } = DEFAULT_COMMAND_TIMEOUT;

		public DbConnectionUtil(ILogger logger, DbProviderFactory provider_factory, 
			DbConnection connection, bool leave_connection_open = false)
		{
			_logger = logger;
			ProviderFactory = provider_factory;
			Connection = connection;
			_leaveConnectionOpen = leave_connection_open;
		}

		public DbProviderFactory ProviderFactory { get; }

		public DbConnection Connection { get; }

		public void BeginTransaction()
		{
			_logger.LogInformation("Beginning transaction");
			// The connection must already be open for DbConnection.BeginTransaction to succeed.
			_dbTransaction = Connection.BeginTransaction();
		}

		public void Commit()
		{
			// Unlike the Execute methods, calling Commit with no active transaction throws instead
			// of setting LastErrorMessage.
			if (_dbTransaction != null) {
				_logger.LogInformation("Committing transaction");
				_dbTransaction.Commit();
				_dbTransaction.Dispose();
				_dbTransaction = null;
			} else {
				throw new InvalidOperationException("Transaction is not available");
			}
		}

		public DbQueryResult ExecuteQuery(string odbc_statement)
		{
			// ExecuteNoThrow already turns query errors into a failed result, so this catch covers
			// failures in the logging and bookkeeping around it.
			try {
				var query = new SqlQuery(_logger);
				var result = query.ExecuteNoThrow(
					Connection, ProviderFactory, odbc_statement, CommandTimeout);
				if (result.Succeeded) {
					_logger.LogInformation("Query returned " +
						PriraTor.Primitives.Formatting.Int32Formatting.PluraliseWithNumber(result.DataTable.Rows.Count, "row", "", "s"));
					LastErrorMessage = string.Empty;
				} else {
					LastErrorMessage = result.ErrorMessage;
				}

				return result;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				LastErrorMessage = ex.Message;
				return new DbQueryResult(ex.Message);
			}
		}

		public DbResult ExecuteNonQuery(string odbc_statement)
		{
			try {
				_logger.LogTrace("SQL Statement: " + odbc_statement);
				var query = new SqlQuery(_logger);
				var result = query.ExecuteNonQueryNoThrow(
					Connection, odbc_statement, CommandTimeout, _dbTransaction);
				// Empty on success, so a stale message from an earlier failed call does not
				// remain.
				LastErrorMessage = result.Succeeded ? string.Empty : result.ErrorMessage;
				return result;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				LastErrorMessage = ex.Message;
				return new DbResult(ex.Message);
			}
		}

		/// <summary>
		/// Takes a SELECT that must return exactly one row and writes the file's bytes into that
		/// row's first column. A command builder derives the UPDATE from the SELECT's schema.
		/// Returns 1 when the row was written, 0 when the query returned 0 or several rows, and an
		/// error result if anything throws.
		/// </summary>
		public DbResult UpdateWithImage(string odbc_statement, string file_path)
		{
			LastErrorMessage = string.Empty;
			try {
				_logger.LogInformation("Executing SQL statement - " + odbc_statement);
				using (var adapter = ProviderFactory.CreateDataAdapter()) {
					adapter.SelectCommand =	Connection.CreateCommand();
					adapter.SelectCommand.CommandText = odbc_statement;
					adapter.SelectCommand.CommandTimeout = CommandTimeout;
					adapter.SelectCommand.Transaction = _dbTransaction;
					_logger.LogDebug("Filling DateTable with query results");

					using (var data_table = new DataTable()) {
						adapter.Fill(data_table);
						_logger.LogInformation(
							string.Format("SQL query returned {0} rows", data_table.Rows.Count));

						if (data_table.Rows.Count == 1) {
							_logger.LogInformation("Reading binary from file " + file_path);
							byte[] buffer = null;
							using (var stream_in = new System.IO.FileStream
								(file_path, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
								// The length is cast to int, so the whole file is held in a single
								// array.
								buffer = new byte[stream_in.Length];
								stream_in.Read(buffer, 0, (int)stream_in.Length);
							}

							_logger.LogInformation(
								"Updating first column with file binary");
							data_table.Rows[0][0] = buffer;

							_logger.LogInformation(
								"Committing changes to row");
							using (var command_builder = ProviderFactory.CreateCommandBuilder()) {
								command_builder.DataAdapter = adapter;
								// GetUpdateCommand builds the UPDATE from the adapter's
								// SelectCommand, so it must be generated after SelectCommand is
								// set.
								adapter.UpdateCommand = command_builder.GetUpdateCommand();
								adapter.Update(data_table);
							}

							_logger.LogInformation(
								"Update with image successful " + file_path);
							return new DbResult(1);
						}
						_logger.LogWarning(
							"SQL query return an invalid number of rows");
						return new DbResult(0);
					}
				}
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				LastErrorMessage = ex.Message;
				return new DbResult(ex.Message);
			}
		}

		/// <summary>
		/// Null before any call and after a successful Close, empty after a successful query,
		/// otherwise the last exception or error text.
		/// </summary>
		public string LastErrorMessage { get; private set; }

		public bool Close()
		{
			try {
				// Disposing an uncommitted DbTransaction rolls it back, so any work not committed
				// is discarded here.
				if (_dbTransaction != null) {
					_logger.LogInformation("Closing transaction");
					_dbTransaction.Dispose();
				}

				// Returns true on success; on failure it logs the error and returns false.
				if (_leaveConnectionOpen == false) {
					if ((Connection != null) && (Connection.State != ConnectionState.Closed)) {
						_logger.LogInformation("Closing connection");
						Connection.Close();
					}
				}
				LastErrorMessage = null;
				return true;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				LastErrorMessage = ex.Message;
				return false;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes a second Dispose a no-op, so Close runs only once through this path.
			if (_isDisposed)
				return;

			if (disposing) {
				Close();
			}

			_isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
