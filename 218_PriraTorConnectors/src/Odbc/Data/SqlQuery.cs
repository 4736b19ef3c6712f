/*
 * Runs SQL text on an ADO.NET connection and wraps the outcome in DbResult or DbQueryResult. Each
 * method builds and disposes its own command, and it sets CommandTimeout only when the timeout is
 * zero or more, where zero means no limit. Each throwing method has a NoThrow twin that logs the
 * exception and returns a result built from its message. Query results come either through a
 * provider data adapter or, in ExecuteWithoutAdapter, through a data reader loaded into a table.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Data;
using System.Data.Common;

namespace PriraTor.Connectors.Odbc.Data
{
    internal class SqlQuery
    {
        public SqlQuery(ILogger logger)
        {
            _logger = logger;
        }

        public SqlQuery() : this(NullLogger.Instance)
        {
        }

        /// <summary>
        /// Wraps the affected-row count from ExecuteNonQuery. The optional transaction is attached
        /// when given. The connection must already be open.
        /// </summary>
        public DbResult ExecuteNonQuery(DbConnection database_connection, string query_text, int timeout_seconds = -1, DbTransaction transaction = null)
        {
            using (var command = database_connection.CreateCommand())
            {
                command.CommandText = query_text;

                if (timeout_seconds > -1)
                {
                    command.CommandTimeout = timeout_seconds;
                }
                if (transaction != null)
                {
                    _logger.LogDebug("Attaching DB transaction");
                    command.Transaction = transaction;
                }

                return new DbResult(command.ExecuteNonQuery());
            }
        }

        /// <summary>
        /// Any exception, including one caused by a closed connection, is logged and becomes a
        /// DbResult holding only its message.
        /// </summary>
        public DbResult ExecuteNonQueryNoThrow(DbConnection database_connection, string query_text, int timeout_seconds = -1, DbTransaction transaction = null)
        {
            try
            {
                return ExecuteNonQuery(database_connection, query_text, timeout_seconds, transaction);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
                return new DbResult(exception.Message);
            }
        }

        /// <summary>
        /// The adapter comes from the given provider factory, so the factory must match the
        /// connection type. Fill opens a closed connection itself and closes it again afterwards.
        /// </summary>
        public DbQueryResult Execute(DbConnection database_connection, DbProviderFactory db_provider_factory, string query_text, int timeout_seconds = -1)
        {
            using (var command = database_connection.CreateCommand())
            using (var adapter = db_provider_factory.CreateDataAdapter())
            {
                command.CommandText = query_text;

                if (timeout_seconds > -1)
                {
                    command.CommandTimeout = timeout_seconds;
                }

                var data_table = new System.Data.DataTable();
                try
                {
                    adapter.SelectCommand = command;
                    adapter.Fill(data_table);
                }
                catch
                {
                    /*
                    * When QC wants details of what the error was during the fill
                    */
                    foreach (DataRow error_row in data_table.GetErrors())
                    {
                        // Rows loaded before the failure that carry a RowError are logged one by
                        // one. The bare throw then rethrows the original exception with its stack
                        // trace intact.
                        _logger.LogError("Row error '" + error_row.RowError + "'");
                    }
                    throw;
                }

                return new DbQueryResult(data_table);
            }
        }

        public DbQueryResult ExecuteNoThrow(DbConnection database_connection, DbProviderFactory db_provider_factory, string query_text, int timeout_seconds = -1)
        {
            try
            {
                // Same contract as ExecuteNonQueryNoThrow, but the message goes into a
                // DbQueryResult.
                return Execute(database_connection, db_provider_factory, query_text, timeout_seconds);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
                return new DbQueryResult(exception.Message);
            }
        }

        /// <summary>
        /// Reads through a data reader instead of an adapter, so the FillError event is
        /// unavailable. The reader is disposed by its using declaration.
        /// </summary>
        public static DbQueryResult ExecuteWithoutAdapter(DbConnection database_connection, string query_text, int timeout_seconds = -1)
        {
            using (var command = database_connection.CreateCommand())
            {
                command.CommandText = query_text;

                if (timeout_seconds > -1)
                {
                    command.CommandTimeout = timeout_seconds;
                }

                var data_table = new System.Data.DataTable();
                // The table sits in a DataSet with constraint checking off while loading, so keys
                // the reader reports don't reject rows partway through. Turning checking back on
                // after the rowid constraint is removed validates the loaded rows and throws
                // ConstraintException if any violate a remaining constraint. The table is then
                // detached from the set before it is returned.
                var data_set = new DataSet { EnforceConstraints = false };
                data_set.Tables.Add(data_table);

                // ExecuteReader doesn't open the connection, so it must already be open.
                using var data_reader = command.ExecuteReader();
                try
                {
                    /*
                     * Note that FillError can't be set when using 'Load'
                     */
                    data_table.Load(data_reader);

                    /*
                     * Some drivers return 'rowid' as a unique column constraint. Remove it if we find one.
                     */
                    RemoveUniqueRowIdConstraint(data_table);
                    data_set.EnforceConstraints = true;
                    data_set.Tables.Remove(data_table);

                    return new DbQueryResult(data_table);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes every unique constraint whose first column is named rowid in any case. The index
        /// advances only when nothing was removed, because RemoveAt shifts later entries down. Only
        /// the first column is checked, so a multi-column constraint that starts with rowid is
        /// removed as well.
        /// </summary>
        static void RemoveUniqueRowIdConstraint(DataTable data_table)
        {
            int i = 0;
            while (i < data_table.Constraints.Count)
            {
                if (data_table.Constraints[i] is UniqueConstraint && string.Equals(((UniqueConstraint)data_table.Constraints[i]).Columns[0].ColumnName, "rowid", StringComparison.OrdinalIgnoreCase))
                {
                    data_table.Constraints.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the result set has no rows. The
        /// command is disposed after the call.
        /// </summary>
        public static object ExecuteScalar(DbConnection database_connection, string query_text, int timeout_seconds = -1)
        {
            using (var command = database_connection.CreateCommand())
            {
                command.CommandText = query_text;

                if (timeout_seconds > -1)
                {
                    command.CommandTimeout = timeout_seconds;
                }

                return command.ExecuteScalar();
            }
        }
        readonly ILogger _logger;
    }
}
