using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data.Common;
using System.Data.Odbc;

namespace PriraTor.Data.Windows;

public class SqlDateLogging
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of SqlDateLogging
    /// </summary>
    /// <param name="logger"></param>
    public SqlDateLogging(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Initializes a new instance of SqlDateLogging
    /// </summary>
    public SqlDateLogging()
        : this(NullLogger.Instance)
    {
    }

    /// <summary>
    /// Logs an exception that occurred when time formats are involved in the query
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="exception"></param>
    public void LogKeywordException(DbConnection connection, Exception exception)
    {
        // Only the message is logged, not the stack trace.
        _logger.LogWarning(exception.Message);

        // Only ODBC connections expose a driver name here; other connection types log just the
        // message.
        if (connection is OdbcConnection odbc_connection)
        {
            var driver_type = odbc_connection.Driver;

            // Output Driver Name to log
            _logger.LogInformation("Driver type: " + driver_type);
        }
    }
}
