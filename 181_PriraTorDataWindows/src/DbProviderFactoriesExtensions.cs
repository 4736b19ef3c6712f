using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data.Windows;

/// <summary>
/// Provides additional functionality for working with DbProviderFactories
/// </summary>
public class DbProviderFactoriesExtensions
{
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes a new instance of DbProviderFactoriesExtensions
    /// </summary>
    /// <param name="logger"></param>
    public DbProviderFactoriesExtensions(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Initializes a new instance of DbProviderFactoriesExtensions
    /// </summary>
    public DbProviderFactoriesExtensions()
        : this(NullLogger.Instance)
    {
    }

    /// <summary>
    /// Gets database provider factory for a given database connection if available
    /// </summary>
    /// <param name="connection"></param>
    /// <returns></returns>
    public DbProviderFactory? SaferGetFactory(DbConnection connection)
    {
        // Some providers such as ODBC and OleDb are not registered to DbProviderFactories but we can use the
        // static instance of the known DbProviderFactory types as a fallback

        // other database types registered to DbProviderFactory will be returned by this call but if it is ODBC or OleDb
        // the following type checks will return the correct DbProviderFactory instance
        // also this function will ensure a null instance of the factory isn't returned
        var connection_factory = DbProviderFactories.GetFactory(connection);
        // A non-null result from the registry wins, so the type checks below only run for
        // providers it does not know.
        if (connection_factory is not null)
        {
            return connection_factory;
        }

        // Exact type comparison, so a subclass of OdbcConnection or OleDbConnection falls through
        // to the warning and null.
        if (connection.GetType() == typeof(OdbcConnection))
        {
            return OdbcFactory.Instance;
        }
        else if (connection.GetType() == typeof(OleDbConnection))
        {
            return OleDbFactory.Instance;
        }

        // Callers must handle null here; the connection type name is logged to show which provider
        // had no factory.
        _logger.LogWarning("Failed to get factory for db connection of type '{connection_type}'", connection?.GetType().FullName);

        return null;
    }
}
