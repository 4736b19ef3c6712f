using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using PriraTor.RestSync.Persistence.SqlServer;

namespace PriraTor.RestSync.Api;

/// <summary>
/// 009's AppDbContext (same model, configurations and repositories) on SQLite instead of SQL Server,
/// for machines without a SQL Server. The SQL Server collations that the model names are registered
/// on each connection with the same comparison: CI = ignore case, CS = exact.
/// </summary>
public class SqliteAppDbContext : AppDbContext
{
    private readonly AppDbContextOptions _sqliteOptions;

    public SqliteAppDbContext(AppDbContextOptions options) : base(options)
    {
        _sqliteOptions = options;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
    {
        options_builder.UseSqlite(_sqliteOptions.ConnectionString)
            .AddInterceptors(new CollationInterceptor());
    }

    private class CollationInterceptor : DbConnectionInterceptor
    {
        public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData event_data)
        {
            AddCollations((SqliteConnection)connection);
        }

        public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData event_data, CancellationToken cancellation_token = default)
        {
            AddCollations((SqliteConnection)connection);
            return Task.CompletedTask;
        }

        private static void AddCollations(SqliteConnection connection)
        {
            connection.CreateCollation("SQL_Latin1_General_CP1_CI_AS", (x, y) => string.Compare(x, y, StringComparison.OrdinalIgnoreCase));
            connection.CreateCollation("SQL_Latin1_General_CP1_CS_AS", (x, y) => string.CompareOrdinal(x, y));
        }
    }
}
