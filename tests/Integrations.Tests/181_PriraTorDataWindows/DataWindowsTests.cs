/*
 * Checks how a provider factory is obtained from a connection and how opening an ODBC connection
 * reports failure. DbProviderFactoriesExtensions is given a logger, so the test can see the
 * warning it writes when a connection names no factory. OdbcConnectionFactory.OpenNoThrow is shown
 * returning null and an error message for a data source that does not exist.
 */
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using Integrations.Tests.Common;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using PriraTor.Data.Windows;
using PriraTor.Data.Windows.Odbc;

namespace Integrations.Tests._181_PriraTorDataWindows;

public class DataWindowsTests
{
    /// <summary>A connection of a provider that names no factory.</summary>
    private sealed class FactorylessConnection : DbConnection
    {
        /// <summary>
        /// The connection only has to exist; these members return fixed values.
        /// </summary>
        public override string ConnectionString { get; set; } = string.Empty;
        public override string Database => string.Empty;
        public override string DataSource => string.Empty;
        public override string ServerVersion => string.Empty;
        public override ConnectionState State => ConnectionState.Closed;
        public override void ChangeDatabase(string databaseName) { }
        public override void Close() { }
        public override void Open() { }
        /// <summary>
        /// The test never begins a transaction or creates a command on this connection, so these
        /// members throw.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotSupportedException();
        protected override DbCommand CreateDbCommand() => throw new NotSupportedException();
    }

    [Fact]
    public void Factory_comes_from_the_connection_or_is_null_with_a_warning()
    {
        var logger = new ListLogger();
        var extensions = new DbProviderFactoriesExtensions(logger);

        using var sqlite = new SqliteConnection("Data Source=:memory:");
        using var odbc = new OdbcConnection();
        Assert.Same(SqliteFactory.Instance, extensions.SaferGetFactory(sqlite));
        Assert.Same(OdbcFactory.Instance, extensions.SaferGetFactory(odbc));
        // DbConnection's base factory property is null unless a provider overrides it, as SQLite
        // and ODBC do, so this connection gives null.
        Assert.Null(extensions.SaferGetFactory(new FactorylessConnection()));
        // The warning names the connection's type.
        Assert.Contains(logger.Entries, e => e.Level == LogLevel.Warning && e.Message.Contains(nameof(FactorylessConnection)));
    }

    [Fact]
    public void Opening_an_unknown_odbc_data_source_returns_null_and_the_error()
    {
        var factory = new OdbcConnectionFactory(new ListLogger());

        // The braces and the } in the password are characters that ODBC connection strings give
        // meaning to.
        var connection = factory.OpenNoThrow(new OdbcConnectionParameters { DataSource = "NoSuchDsn{x}", UserId = "u", Password = "p}w" }, out var error);

        Assert.Null(connection);
        // The failure comes back through the out error string rather than as an exception.
        Assert.False(string.IsNullOrEmpty(error));
    }
}
