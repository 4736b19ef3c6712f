using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data.Odbc;

namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Builds and opens ODBC connections from DSN, user id and password parts plus an optional raw
/// suffix.
/// </summary>
public class OdbcConnectionFactory
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of OdbcConnectionFactory
    /// </summary>
    /// <param name="logger"></param>
    public OdbcConnectionFactory(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Initializes a new instance of OdbcConnectionFactory
    /// </summary>
    public OdbcConnectionFactory()
        : this(NullLogger.Instance)
    {
    }

    /// <summary>
    /// Opens an odbc connection and supresses any exceptions that occur
    /// </summary>
    /// <param name="parameters"></param>
    /// <param name="last_error_message"></param>
    /// <returns></returns>
    public OdbcConnection? OpenNoThrow(OdbcConnectionParameters parameters, out string last_error_message)
    {
        try
        {
            // The out value is empty on success and set to the exception message on any failure.
            last_error_message = string.Empty;
            return Open(parameters);
        }
        catch (OdbcException ex)
        {
            // ODBC errors are logged by message only; other exceptions are logged with the full
            // exception.
            _logger.LogError("Opening ODBC connection failed with - " + ex.Message);
            last_error_message = ex.Message;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            last_error_message = ex.Message;
        }
        return null;
    }

    /// <summary>
    /// Opens an odbc connection
    /// </summary>
    /// <param name="parameters"></param>
    public OdbcConnection Open(OdbcConnectionParameters parameters)
    {
        // NOTE: The main reason for this class is for handling of connection string values when they contain more than one '{' or '}' character
        //       please see OdbcConnectionStringValueBuilder for more information of why this is required.

        var string_value_builder = new OdbcConnectionStringValueBuilder();

        // Each value is built on its own so braces in one value cannot change how the others are
        // parsed.
        var dsn = string_value_builder.Build("DSN", parameters.DataSource);
        var uid = string_value_builder.Build("UID", parameters.UserId);
        var pwd = string_value_builder.Build("PWD", parameters.Password);

        // Example: DSN "Sales", UID "bob", PWD "x" gives "Dsn=Sales;Uid=bob;Pwd=x;" with a
        // trailing semicolon so the suffix can be appended directly.
        var connection_string = $"{dsn};{uid};{pwd};";

        if (!string.IsNullOrEmpty(parameters.Suffix))
        {
            _logger.LogInformation("Adding connection string suffix: " + parameters.Suffix);
            // The suffix is appended as is, with no escaping, so it must already be valid
            // connection string syntax.
            connection_string += parameters.Suffix;
        }
        
        var connection = new OdbcConnection(connection_string)
        {
            ConnectionTimeout = parameters.Timeout
        };

        // Only DSN and user id are logged; the password is kept out of the log.
        _logger.LogInformation("Opening ODBC connection: DSN={data_source} UID={username}", 
            parameters.DataSource, parameters.UserId);

        connection.Open(); // Open the connection
        return connection;
    }
}
