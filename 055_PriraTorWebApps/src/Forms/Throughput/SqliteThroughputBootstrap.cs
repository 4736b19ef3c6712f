namespace PriraTor.WebApps.Forms.Throughput;

using FluentMigrator.Runner;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Announcers;
using FluentMigrator.Runner.Processors;
using FluentMigrator.Runner.Processors.SQLite;

/// <summary>
/// Applies every pending FluentMigrator migration to the SQLite database before the repository is
/// used.
/// </summary>
public class SqliteThroughputBootstrap : IThroughputBootstrap
{
    private readonly string _connectionString;

    public SqliteThroughputBootstrap(string connectionString)
    {
        _connectionString = connectionString;
    }

    public async Task Bootstrap()
    {
        IAnnouncer? announcer = new NullAnnouncer();
        var options = new ProcessorOptions();

        var processorFactory = new SQLiteProcessorFactory();
        using var processor = processorFactory.Create(
            _connectionString,
            announcer,
            options);

        var runnerContext = new RunnerContext(announcer);
        // Migrations are discovered in the repository's assembly, so they must live in the same
        // project as SqliteThroughputRepository.
        var runner = new MigrationRunner(
            typeof(SqliteThroughputRepository).Assembly,
            runnerContext,
            processor);

        // MigrateUp is synchronous; running it on the thread pool keeps the caller from blocking
        // while the schema is updated.
        await Task.Run(() =>
        {
            runner.MigrateUp();
        });
    }
}
