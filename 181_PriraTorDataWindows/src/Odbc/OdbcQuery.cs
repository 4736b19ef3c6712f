using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data;
using System.Data.Odbc;

namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Runs a stored procedure over ODBC and returns its single output parameter as a one-cell table.
/// </summary>
public class OdbcQuery
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of OdbcQuery
    /// </summary>
    /// <param name="logger"></param>
    public OdbcQuery(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Initializes a new instance of OdbcQuery
    /// </summary>
    public OdbcQuery()
        : this(NullLogger.Instance)
    {
    }

    /// <summary>
    /// Executes an ODBC proc and returns the result of the output param
    /// </summary>
    /// <param name="database_connection"></param>
    /// <param name="query_text"></param>
    /// <param name="parameter_name"></param>
    /// <param name="parameter_type"></param>
    /// <param name="parameter_size"></param>
    /// <returns></returns>
    public DbQueryResult ExecuteWithOutputParam(OdbcConnection database_connection, string query_text, string parameter_name, OdbcType parameter_type, int parameter_size)
    {
        try
        {
            using (var command = database_connection.CreateCommand())
            {
                command.CommandText = query_text;
                // With the stored procedure command type, the text is the procedure name rather
                // than a full SQL statement.
                command.CommandType = CommandType.StoredProcedure;

                _logger.LogInformation("Adding parameter to ODBC command: " + parameter_name);

                // Only one parameter is added, so the procedure must take exactly that one output
                // parameter.
                command.Parameters.Add(parameter_name, parameter_type, parameter_size);

                // Specify if the parameter is an Input or an Output parameter               
                command.Parameters[parameter_name].Direction = ParameterDirection.Output;

                // Run the procedure...
                command.ExecuteNonQuery();

                // Return the ODBC parameter 

                var result_table = new DataTable();
                // The column is always string typed, so the value comes back as text whatever the
                // OdbcType is.
                result_table.Columns.Add(parameter_name, typeof(string));

                // A DBNull value is not null, so it goes through ToString and gives an empty
                // string.
                if (command.Parameters[parameter_name].Value != null)
                {
                    _logger.LogInformation("Getting value of ODBC parameter: " + parameter_name);

                    result_table.Rows.Add(command.Parameters[parameter_name].Value.ToString());
                }
                else
                {
                    result_table.Rows.Add(string.Empty);
                }

                // The table always has exactly one row.
                return new DbQueryResult(result_table);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            // On any failure the error message is returned in the result instead of an exception
            // being thrown.
            return new DbQueryResult(ex.Message);
        }
    }
}
