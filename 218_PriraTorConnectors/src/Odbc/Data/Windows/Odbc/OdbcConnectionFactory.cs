/*
 * Builds an ODBC connection string from DSN, UID and PWD values plus an optional raw suffix, then
 * opens the connection. Open lets exceptions escape. OpenNoThrow logs them and returns null with
 * the message passed out, or an empty message on success.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcConnectionFactory
    {
        public OdbcConnectionFactory(ILogger logger)
        {
            _logger = logger;
        }

        public OdbcConnectionFactory() : this(NullLogger.Instance)
        {
        }

        public OdbcConnection OpenNoThrow(OdbcConnectionParameters parameters, out string last_error_message)
        {
            try
            {
                last_error_message = string.Empty;

                return Open(parameters);
            }
            catch (OdbcException exception)
            {
                _logger.LogError("Opening ODBC connection failed with - " + exception.Message);
                last_error_message = exception.Message;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.Message);
                last_error_message = exception.Message;
            }
            return null;
        }

        public OdbcConnection Open(OdbcConnectionParameters parameters)
        {
            var values_builder = new OdbcConnectionStringValueBuilder();

            // Each pair comes from OdbcConnectionStringValueBuilder, which adds any quoting the
            // value needs before the three pairs are joined.
            string dsn = values_builder.Build("DSN", parameters.DataSource);
            string uid = values_builder.Build("UID", parameters.UserId);
            string password = values_builder.Build("PWD", parameters.Password);

            // Three key=value pairs, each ending in a semicolon. The suffix is appended right
            // after the last semicolon, so it must already be in key=value form.
            string connection_string = $"{dsn};{uid};{password};";
            if (!string.IsNullOrEmpty(parameters.Suffix))
            {
                _logger.LogInformation("Adding connection string suffix: " + parameters.Suffix);
                connection_string += parameters.Suffix;
            }

            // ConnectionTimeout is in seconds, and the parameters class defaults it to 100.
            var connection = new OdbcConnection(connection_string)
            {
                ConnectionTimeout = parameters.Timeout
            };

            // Only DSN and user are logged; the password is not written.
            _logger.LogInformation("Opening ODBC connection: DSN={data_source} UID={username}", parameters.DataSource, parameters.UserId);
            connection.Open();

            return connection;
        }

        readonly ILogger _logger;
    }
}
