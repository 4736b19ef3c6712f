using System;
using System.Threading.Tasks;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;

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
            // FluentMigrator 8 builds its runner from a service collection (the announcer and
            // processor-factory API it once had is gone); runner output is not logged.
            using var services = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(runner => runner
                    .AddSQLite()
                    .WithGlobalConnectionString(_connectionString)
                    .ScanIn(typeof(Migrator).Assembly).For.Migrations())
                .BuildServiceProvider(false);

            var runner = services.GetRequiredService<IMigrationRunner>();
            
            // MigrateUp is synchronous, so it runs on a pool thread; the runner is disposed
            // only after it finishes.
            await Task.Run(() =>
            {
                runner.MigrateUp();
            });
        }
    }
}
