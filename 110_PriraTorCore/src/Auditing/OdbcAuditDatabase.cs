/*
 * Audit database provider over ODBC. Each query or command opens a fresh connection from the
 * current connection parameters, runs, and disposes it. The SQL dialect is detected on first need
 * from the current-date keyword the server reports, cached, and then used by QuoteDateValue to
 * shape date literals. Backup and Initialise throw UnreachableException, CanBeInitialised is
 * false, and ClearPool does nothing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using PriraTor.Data;
using PriraTor.Data.Windows;
using PriraTor.Data.Windows.Odbc;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    internal class OdbcAuditDatabase : IAuditDatabaseProvider
    {
        private readonly OdbcConnectionParametersQuery _connectionParametersQuery;
        private readonly OdbcConnectionFactory _connectionFactory;
        private readonly ILogger _logger;
        /// <summary>
        /// _treatAsOracle, _treatAsAccess and _dateNowFunction are set together in DateNowFunction;
        /// an empty _dateNowFunction means detection has not run yet.
        /// </summary>
        private bool _treatAsOracle;
        private bool _treatAsAccess;
        private string _dateNowFunction = string.Empty;

        public OdbcAuditDatabase(OdbcConnectionParametersQuery connection_parameters_query, OdbcConnectionFactory  connection_factory, ILogger logger)
        {
            _connectionParametersQuery = connection_parameters_query;
            _connectionFactory = connection_factory;
            _logger = logger;
        }

        public bool CanBeInitialised => false;
        public bool DatabaseExists { get; }
        
        
        public void BackupTo(string backup_directory)
        {
            throw new UnreachableException("Backup via PriraTor is not supported for network databases");
        }

        public Result Initialise()
        {
            throw new UnreachableException("Initialise via PriraTor is not supported for network databases");
        }

        public string IdColumnName => "ID";

        /// <summary>
        /// This method is expected to should be called once during startup PriraTor 
        /// in order to determine the date function for the connection
        /// </summary>
        /// <returns>A date function that should be used for the configured ODBC connection</returns>
        /// <exception cref="SqlDateKeywordException"></exception>
        public string DateNowFunction()
        {
            // The cached value is returned without opening a connection. If detection ever yields
            // an empty string, it runs again on each call.
            if (!string.IsNullOrEmpty(_dateNowFunction))
            {
                return _dateNowFunction;
            }
            
            // This connection is used only for detection and is disposed when the method exits,
            // including when the exception is rethrown.
            using var connection = Open();

            try
            {
                var date_function = new SqlDate(_logger).CurrentDateKeywordForConnection(connection);

                // A keyword starting with NOW (for example "NOW()") marks Access-style date
                // literals, an exact SYSDATE marks Oracle, and anything else leaves both flags
                // false.
                _treatAsAccess = date_function.StartsWith("NOW", StringComparison.InvariantCultureIgnoreCase);

                // SYSDATE indicates an Oracle connection, which needs dates wrapped in 'TO_DATE'
                _treatAsOracle = date_function.Equals("SYSDATE", StringComparison.InvariantCultureIgnoreCase);

                _dateNowFunction = date_function;

                return date_function;
            }
            catch (SqlDateKeywordException sqlex)
            {
                new SqlDateLogging(_logger).LogKeywordException(connection, sqlex);
                // The exception is rethrown with its stack intact after the connection details are
                // logged.
                throw;
            }          
        }

        /// <summary>
        /// For a value v: on Oracle it returns TO_DATE('v','YYYY/MM/DD HH24:MI:SS'), which matches
        /// the yyyy/MM/dd HH:mm:ss strings AuditDatabaseWriter builds. On Access it returns #v#
        /// without quotes. Otherwise it returns SqlValue.Quote(v). Oracle is checked first.
        /// </summary>
        public string QuoteDateValue(string value)
        {
            // there are against the design, but a workaround to make sure that the date functions have been set before being called
            if (string.IsNullOrEmpty(_dateNowFunction))
            {
                DateNowFunction();
            }

            if (_treatAsOracle)
            {
                return "TO_DATE(" + SqlValue.Quote(value) + ",'YYYY/MM/DD HH24:MI:SS')";
            }

            if (_treatAsAccess)
            {
                return "#" + value +  "#";
            }

            return SqlValue.Quote(value);
        }

        private OdbcConnection Open()
        {
            // Connection parameters are read again on every open, so configuration changes apply
            // from the next call. A null connection from the factory becomes a generic Exception.
            return _connectionFactory.Open(_connectionParametersQuery.Execute()) ?? throw new Exception("Unable to open connection to the audit database");
        }

        public DataTable ExecuteQuery(string query)
        {
            using var connection = Open();
            using var command = new OdbcCommand(query, connection);
            // The reader is loaded fully into the DataTable before the using scope disposes the
            // reader, command and connection, so the returned table stays usable.
            using var reader = command.ExecuteReader();
            var table = new DataTable();
            table.Load(reader);
            return table;
        }

        public int ExecuteNonQuery(string sql)
        {
            using var connection = Open();
            using var command = new OdbcCommand(sql, connection);
            // Returns the affected row count; AuditDatabaseWriter ignores it.
            return command.ExecuteNonQuery();
        }
        
        public void ClearPool()
        {
            // no-op
        }
    }
}
