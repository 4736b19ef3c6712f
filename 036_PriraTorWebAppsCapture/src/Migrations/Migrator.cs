using System;
using System.Threading.Tasks;
using FluentMigrator.Runner;
using FluentMigrator.Runner.Announcers;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors;

namespace PriraTor.WebApps.Capture.Migrations
{
    public class Migrator
    {
        private readonly string _connectionString;
        public Migrator(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Applies every pending migration found in this assembly to the SQLite database named by
        /// the connection string.
        /// </summary>
        public async Task Migrate()
        {
            // Runner output is discarded.
            var announcer = new NullAnnouncer();
            var options = new ProcessorOptions();
            var factory = new FluentMigrator.Runner.Processors.SQLite.SQLiteProcessorFactory();

            using var processor = factory.Create(_connectionString, announcer, options);
            var ctx = new RunnerContext(announcer);
            var runner = new MigrationRunner(typeof(Migrator).Assembly, ctx, processor);
            
            // MigrateUp is synchronous, so it runs on a pool thread; the processor is disposed
            // only after it finishes.
            await Task.Run(() =>
            {
                runner.MigrateUp();
            });
        }
    }
}
