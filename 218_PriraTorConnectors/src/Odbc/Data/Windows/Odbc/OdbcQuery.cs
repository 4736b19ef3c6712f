/*
 * Calls an ODBC stored procedure with one output parameter and returns that parameter's value as a
 * one-row, one-column string table. Exceptions are logged and turned into a DbQueryResult holding
 * only the message.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Data;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcQuery
    {
        public OdbcQuery(ILogger logger)
        {
            _logger = logger;
        }

        public OdbcQuery() : this(NullLogger.Instance)
        {
        }

        /// <summary>
        /// Because the command type is StoredProcedure, query_text is the procedure name.
        /// parameter_size sets the output buffer size, and the result column is named after the
        /// parameter.
        /// </summary>
        public DbQueryResult ExecuteWithOutputParam(OdbcConnection database_connection, string query_text, string parameter_name, OdbcType parameter_type, int parameter_size)
        {
            try
            {
                using (var command = database_connection.CreateCommand())
                {
                    command.CommandText = query_text;
                    command.CommandType = CommandType.StoredProcedure;

                    _logger.LogInformation("Adding parameter to ODBC command: " + parameter_name);

                    command.Parameters.Add(parameter_name, parameter_type, parameter_size);
                    command.Parameters[parameter_name].Direction = ParameterDirection.Output;

                    command.ExecuteNonQuery();

                    var data_table = new System.Data.DataTable();
                    data_table.Columns.Add(parameter_name, typeof(string));

                    // A null value adds an empty string. DBNull is not null, so it goes through
                    // ToString, which also yields an empty string.
                    if (command.Parameters[parameter_name].Value != null)
                    {
                        _logger.LogInformation("Getting value of ODBC parameter: " + parameter_name);
                        data_table.Rows.Add(command.Parameters[parameter_name].Value.ToString());
                    }
                    else
                    {
                        data_table.Rows.Add(string.Empty);
                    }

                    return new DbQueryResult(data_table);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
                return new DbQueryResult(exception.Message);
            }
        }

        readonly ILogger _logger;
    }
}
