/*
 * Runs SQL on a caller's open connection in the common shapes: a non-query returning rows
 * affected, a query filled into a DataTable by a provider adapter or a reader, and a scalar.
 * ExecuteNonQuery and Execute each have a NoThrow partner that logs the exception and returns a
 * failed result. A timeout of -1 keeps the provider's default, and only the non-query methods
 * accept a transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data
{
	public class SqlQuery
	{
		private readonly ILogger _logger;

		public SqlQuery(ILogger logger)
		{
			_logger = logger;
		}

		public SqlQuery()
			: this(NullLogger.Instance)
		{ }

		public DbResult ExecuteNonQuery(DbConnection database_connection, string query_text, 
			int timeout_seconds = -1, DbTransaction transaction = null )
		{
			using (var command = database_connection.CreateCommand()) {
				command.CommandText = query_text;

				// 0 is passed through, which ADO.NET treats as no time limit.
				if (timeout_seconds > -1)
					command.CommandTimeout = timeout_seconds;

				if (transaction != null) {
					_logger.LogDebug("Attaching DB transaction");
					command.Transaction = transaction;
				}

				// Providers return -1 for statements that change no rows, such as SELECT, and that
				// value is passed on unchanged.
				var rows_affected = command.ExecuteNonQuery();

				return new DbResult(rows_affected);
			}
		}

		public DbResult ExecuteNonQueryNoThrow(DbConnection database_connection, string query_text, 
			int timeout_seconds = -1, DbTransaction transaction = null )
		{
			try {
				return ExecuteNonQuery( database_connection, query_text, timeout_seconds, transaction );
			} catch (Exception ex) {
				_logger.LogError( ex, ex.Message );
				return new DbResult(ex.Message);
			}
		}

		public DbQueryResult Execute(DbConnection database_connection,  DbProviderFactory db_provider_factory, string query_text, int timeout_seconds=-1)
		{
			using (var command = database_connection.CreateCommand()) {
				using (var data_adapter = db_provider_factory.CreateDataAdapter()) {
					command.CommandText = query_text;
					if (timeout_seconds > -1)
						command.CommandTimeout = timeout_seconds;

					var data_table = new DataTable();
					try {
						data_adapter.SelectCommand = command;
						data_adapter.Fill(data_table);
					} catch {
						// Logs any row errors collected before the failure, then rethrows the
						// original exception.
						var row_errors = data_table.GetErrors();
						foreach (DataRow row in row_errors) {
							_logger.LogError("Row error '" + row.RowError + "'");
						}

						throw;
					}

					// The result now owns the table and disposes it.
					return new DbQueryResult(data_table);
				}
			}
		}

		public DbQueryResult ExecuteNoThrow(DbConnection database_connection,  DbProviderFactory db_provider_factory, 
			string query_text, int timeout_seconds=-1)
		{
			try {
				return Execute(database_connection, db_provider_factory, query_text, timeout_seconds);
			} catch (Exception ex) {
				_logger.LogError( ex, ex.Message );
				return new DbQueryResult(ex.Message);
			}
		}

		/// <summary>
		/// Reads through DataTable.Load instead of an adapter. The reader is disposed in the
		/// finally block.
		/// </summary>
		public static DbQueryResult ExecuteWithoutAdapter(DbConnection database_connection, string query_text, int timeout_seconds = -1)
		{
			using (var command = database_connection.CreateCommand()) {
				command.CommandText = query_text;
				if (timeout_seconds > -1)
					command.CommandTimeout = timeout_seconds;

				var data_table = new DataTable();
				// Constraints stay off while loading, so keys inferred from the reader's schema
				// cannot reject rows halfway.
				var data_set = new DataSet { EnforceConstraints = false };
				data_set.Tables.Add(data_table);
				var data_reader = command.ExecuteReader();
				try {
					data_table.Load(data_reader);
					RemoveUniqueRowIdConstraint(data_table);
					// Turning constraints back on rechecks the ones that remain and throws if
					// loaded rows break them.
					data_set.EnforceConstraints = true;
					// The table is detached from the set so the returned result holds it on its
					// own.
					data_set.Tables.Remove(data_table);
					return new DbQueryResult(data_table);
				} catch (Exception ) {
					throw;
				} finally {
					data_reader.Dispose();
				}
			}
		}

		/// <summary>
		/// Drops unique constraints whose first column is rowid, so the table does not reject rows that
		/// repeat it. Removing an item shifts the list, so the index only advances when nothing was
		/// removed.
		/// </summary>
		private static void RemoveUniqueRowIdConstraint(DataTable data_table)
		{
			var i = 0;
			while ( i < data_table.Constraints.Count ) {
				if (data_table.Constraints[i] is UniqueConstraint constraint && 
					string.Equals(constraint.Columns[0].ColumnName, "rowid", StringComparison.OrdinalIgnoreCase)) {
					data_table.Constraints.RemoveAt( i );
				}
				else {
					i++;
				}
			}
		}
		
		/// <summary>
		/// Returns the first column of the first row, null when there are no rows, and DBNull for
		/// an SQL NULL.
		/// </summary>
		public static object ExecuteScalar(DbConnection database_connection, string query_text, int timeout_seconds = -1)
		{
			using (var command = database_connection.CreateCommand()) {
				command.CommandText = query_text;
				if (timeout_seconds > -1)
					command.CommandTimeout = timeout_seconds;

				return command.ExecuteScalar();
			}
		}
	}
}
