/*
 * Logs an exception's message as a warning and, when the connection is an OdbcConnection, also
 * logs its driver name at information level; other connection types get only the warning.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Data.Common;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Data.Windows
{
    internal class SqlDateLogging
    {
        public SqlDateLogging(ILogger logger)
        {
            _logger = logger;
        }

        public SqlDateLogging() : this(NullLogger.Instance)
        {
        }


        public void LogKeywordException(DbConnection connection, Exception exception)
        {
            if (connection is OdbcConnection odbc_connection)
            {
                _logger.LogWarning(exception.Message);
                _logger.LogInformation("Driver type: " + odbc_connection.Driver);
            }
            else
            {
                _logger.LogWarning(exception.Message);
            }
        }

        readonly ILogger _logger;
    }
}
