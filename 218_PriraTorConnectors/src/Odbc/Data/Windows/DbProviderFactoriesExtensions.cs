/*
 * Finds the ADO.NET provider factory for a connection. When the general lookup returns null, it
 * falls back to the ODBC and OLE DB singletons. For any other type it logs a warning and returns
 * null.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;

namespace PriraTor.Connectors.Odbc.Data.Windows
{
    internal class DbProviderFactoriesExtensions
    {
        public DbProviderFactoriesExtensions(ILogger logger)
        {
            _logger = logger;
        }

        public DbProviderFactoriesExtensions() : this(NullLogger.Instance)
        {
        }

        public DbProviderFactory SaferGetFactory(DbConnection connection)
        {
            var factory = DbProviderFactories.GetFactory(connection);
            if (factory != null)
            {
                return factory;
            }

            // These are exact type checks, so a subclass of either connection type won't match
            // here.
            if (connection.GetType() == typeof(OdbcConnection))
            {
                return OdbcFactory.Instance;
            }
            if (connection.GetType() == typeof(OleDbConnection))
            {
                return OleDbFactory.Instance;
            }


            _logger.LogWarning($"Failed to get factory for db connection of type '{connection.GetType().FullName}'");

            return null;
        }

        readonly ILogger _logger;
    }
}
