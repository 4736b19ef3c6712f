using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Odbc.Data
{
    /// <summary>
    /// A helper class to execute SQL statements over a database connection and to perform other helper functions.
    /// Operations do not throw; they return a result object and record the last error message. This class must be
    /// disposed of when finished with as it ensures transaction and connections are closed down
    /// </summary>
    internal class DbConnectionUtil :
        IDisposable
    {
        private readonly ILogger _logger;
        private readonly bool _leaveConnectionOpen;

        /// <summary>
        /// In seconds, matching the ADO.NET CommandTimeout units.
        /// </summary>
        private const int DEFAULT_COMMAND_TIMEOUT = 30;

        private DbTransaction _dbTransaction;

        private bool _isDisposed;

        public int CommandTimeout { get; set; } = DEFAULT_COMMAND_TIMEOUT;

        public DbConnectionUtil(ILogger logger, DbProviderFactory provider_factory, DbConnection connection, bool leave_connection_open = false)
        {
            _logger = logger;
            ProviderFactory = provider_factory;
            Connection = connection;
            _leaveConnectionOpen = leave_connection_open;
        }

        public DbProviderFactory ProviderFactory { get; }

        public DbConnection Connection { get; }

        /// <summary>
        /// Begin a transaction
        /// </summary>
        public void BeginTransaction()
        {
            _logger.LogInformation("Beginning transaction");
            // Non-query and image updates use this transaction once it is set. ExecuteQuery does
            // not pass it.
            _dbTransaction = Connection.BeginTransaction();
        }

        /// <summary>
        /// Commit the transaction, once committed you can no longer roll back the changes.
        /// </summary>
        public void Commit()
        {
            // Commit without BeginTransaction is the one call here that throws instead of
            // recording an error.
            if (_dbTransaction != null)
            {
                _logger.LogInformation("Committing transaction");
                _dbTransaction.Commit();
                _dbTransaction.Dispose();
                _dbTransaction = null;
            }
            else
            {
                throw new InvalidOperationException("Transaction is not available");
            }
        }

        /// <summary>
        /// Execute a SQL query and return its results as a DbQueryResult holding a DataTable.
        /// This method will not throw but instead returns a failed result carrying the error message.
        /// </summary>
        /// <param name="odbc_statement">The ODBC compliant SQL statement in plain text.</param>
        public DbQueryResult ExecuteQuery(string odbc_statement)
        {
            try
            {
                // NOTE: At this moment we do not pass a DbTransaction as we're using SqlQuery which doesn't require it.
                var result = new SqlQuery(_logger).ExecuteNoThrow(Connection, this.ProviderFactory, odbc_statement, CommandTimeout);
                if (result.Succeeded)
                {
                    // Counts "1 row" and "3 rows" through PluraliseWithNumber.
                    _logger.LogInformation("Query returned " + PluraliseWithNumber(result.DataTable.Rows.Count, "row"));
                    // An empty string means the last operation succeeded. Close sets it to null.
                    this.LastErrorMessage = string.Empty;
                }
                else
                {
                    this.LastErrorMessage = result.ErrorMessage;
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                this.LastErrorMessage = ex.Message;
                return new DbQueryResult(ex.Message);
            }
        }

        /// <summary>
        /// Public method to return a string in a plural form based on an input amount e.g. given
        /// a value 1, then we can return: '1 SQL command'. If the amount were 2, then we return: '2 SQL commands'
        /// </summary>
        /// <param name="the_amount">The amount being used to construct the phrase</param>
        /// <param name="the_word">The word being pluralised, e.g. 'SQL command'</param>
        /// <param name="singular_suffix">Used for the singular suffix, typically ''.</param>
        /// <param name="plural_suffix">Used for the plural suffix, typically 's'</param>
        /// <returns>The amount and the word, plus any suffixes, if necessary.
        /// e.g. '1 SQL command' or '2 SQL commands'</returns>
        private static string PluraliseWithNumber(int the_amount, string the_word, string singular_suffix = "", string plural_suffix = "s")
        {
            // For example, (2, "row") gives "2 rows", and (1, "row") gives "1 row".
            return $"{the_amount} {the_word}{(the_amount == 1 ? singular_suffix : plural_suffix)}";
        }

        /// <summary>
        /// Execute a DML type SQL statement, returning the number of rows affected. This method will not throw
        /// but instead returns a failed result carrying the error message.
        /// </summary>
        public DbResult ExecuteNonQuery(string odbc_statement)
        {
            try
            {
                _logger.LogTrace("SQL Statement: " + odbc_statement);

                // Enlists in the current transaction, if any, so the change stays uncommitted
                // until Commit.
                var result = new SqlQuery(_logger).ExecuteNonQueryNoThrow(Connection, odbc_statement, CommandTimeout, _dbTransaction);

                this.LastErrorMessage = result.Succeeded ? string.Empty : result.ErrorMessage;

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                this.LastErrorMessage = ex.Message;
                return new DbResult(ex.Message);
            }
        }

        /// <summary>
        /// Update a binary column with the contents of an input file. The statement must select exactly one
        /// row; the first column of that row is updated only.
        /// </summary>
        /// <param name="odbc_statement">The plain text ODBC compliant SQL statement. Must only refer to a single column.</param>
        /// <param name="file_path">The input file to read binary from and place into the column</param>
        /// <returns>A result with 1 row affected on success, 0 if the query did not return exactly one row, or a failed
        /// result carrying the error message. Refer to the log file for more details.</returns>
        public DbResult UpdateWithImage(string odbc_statement, string file_path)
        {
            // Use the provider's data adapter to do the clever work. Our job here is to read in binary data
            // and apply it to the DataRow
            this.LastErrorMessage = string.Empty;

            try
            {
                _logger.LogInformation("Executing SQL statement - " + odbc_statement);

                // Wrap the DataAdapter in a using statement so it's disposed of correctly when we finish with it
                using (var dataAdapter = ProviderFactory.CreateDataAdapter())
                {
                    dataAdapter.SelectCommand = Connection.CreateCommand();
                    dataAdapter.SelectCommand.CommandText = odbc_statement;
                    dataAdapter.SelectCommand.CommandTimeout = CommandTimeout;
                    // The select and the generated update must share the transaction, otherwise
                    // the provider rejects the command on a connection with a pending transaction.
                    dataAdapter.SelectCommand.Transaction = _dbTransaction;

                    _logger.LogDebug("Filling DateTable with query results");

                    // Wrap the DataTable in a using statement as well, because DataTables are IDisposable.
                    using (var dataTable = new DataTable())
                    {
                        // The update below is built from this select's schema, so the select must
                        // include the key columns.
                        dataAdapter.Fill(dataTable);
                        _logger.LogInformation($"SQL query returned {dataTable.Rows.Count} rows");

                        // Updating SQL binaries is a special and rare case, you should
                        // be updating just a single row, not multiple rows
                        if (dataTable.Rows.Count == 1)
                        {
                            _logger.LogInformation("Reading binary from file " + file_path);

                            // Open a filestream to the file, read the contents (the binary) and then close the filestream again
                            byte[] file_contents = null;
                            using (var filestream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                            {
                                // The file length must fit in an int, so files of 2 GB or more
                                // fail.
                                file_contents = new byte[filestream.Length];
                                filestream.Read(file_contents, 0, (int)filestream.Length);
                            }

                            // At the moment we only support the first column
                            _logger.LogInformation("Updating first column with file binary");
                            // Only the first selected column is written; any other columns are
                            // left as they are.
                            dataTable.Rows[0][0] = file_contents;

                            // Commit the change to the row, because that's what the .NET provider automates for us
                            _logger.LogInformation("Committing changes to row");
                            using (var commandBuilder = ProviderFactory.CreateCommandBuilder())
                            {
                                commandBuilder.DataAdapter = dataAdapter;
                                // Generated from the select command, so it fails for joins or for
                                // tables without a key.
                                dataAdapter.UpdateCommand = commandBuilder.GetUpdateCommand();
                                dataAdapter.Update(dataTable);
                            }

                            _logger.LogInformation("Update with image successful " + file_path);

                            // One row is reported without checking what Update returned.
                            return new DbResult(1);
                        }
                        else
                        {
                            _logger.LogWarning("SQL query return an invalid number of rows");
                            return new DbResult(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                this.LastErrorMessage = ex.Message;
                return new DbResult(ex.Message);
            }
        }

        public string LastErrorMessage { get; private set; }

        /// <summary>
        /// Close the data source 
        /// </summary>
        public bool Close()
        {
            try
            {
                // A connection supplied with leave_connection_open true stays open; only the
                // transaction is disposed.
                if (!_leaveConnectionOpen && Connection != null && Connection.State != ConnectionState.Closed)
                {
                    _logger.LogInformation("Closing connection");
                    Connection.Close();
                }

                if (_dbTransaction != null)
                {
                    _logger.LogInformation("Closing transaction");
                    // Disposing an uncommitted transaction rolls it back.
                    _dbTransaction.Dispose();
                }

                // Null rather than empty, to mark that the object is closed.
                this.LastErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                this.LastErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// There is no finalizer, so only explicit Dispose closes the connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    this.Close();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
