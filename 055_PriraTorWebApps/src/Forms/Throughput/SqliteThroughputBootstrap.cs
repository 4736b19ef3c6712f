/*
 * Applies every pending FluentMigrator migration found in the repository's assembly to the SQLite
 * database at the given connection string. Each call builds a fresh service provider, resolves the
 * migration runner from it, and migrates up on a thread-pool thread.
 */
namespace PriraTor.WebApps.Forms.Throughput;

using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;

public class SqliteThroughputBootstrap : IThroughputBootstrap
{
    private readonly string _connectionString;

    public SqliteThroughputBootstrap(string connectionString)
    {
        _connectionString = connectionString;
    }

    public async Task Bootstrap()
    {
        // FluentMigrator 8 builds its runner from a service collection (the announcer and
        // processor-factory API it once had is gone).
        using var services = new ServiceCollection()
            .AddFluentMigratorCore()
            .ConfigureRunner(runner => runner
                .AddSQLite()
                .WithGlobalConnectionString(_connectionString)
                .ScanIn(typeof(SqliteThroughputRepository).Assembly).For.Migrations())
            .BuildServiceProvider(false);

        var runner = services.GetRequiredService<IMigrationRunner>();

        // MigrateUp is synchronous, so Task.Run keeps the blocking work off the caller's thread;
        // any failure surfaces when the returned task is awaited.
        await Task.Run(() =>
        {
            runner.MigrateUp();
        });
    }
}
