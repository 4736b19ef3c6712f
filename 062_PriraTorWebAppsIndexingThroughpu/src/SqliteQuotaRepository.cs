/*
 * Persists quota entries and pools to SQLite through Dapper, turning domain objects into DTOs via
 * their momentos so that DTO property names bind to the SQL parameters. One static AutoMapper
 * configuration converts pools both ways but entries only from momento to DTO. Every operation
 * opens and disposes its own connection, so nothing but the connection string is kept between
 * calls. Migrate has to run before the other methods so that the Pools and QuotaEntries tables
 * exist.
 */
using AutoMapper;
using Dapper;
using FluentMigrator.Runner;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors.SQLite;
using PriraTor.WebApps.Indexing.Throughput.DTO;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Indexing.Throughput.Momento;

namespace PriraTor.WebApps.Indexing.Throughput
{
    /// <summary>
    /// Implements the IQuotaRepository interface using a SQLite database as the storage backend.
    /// Provides methods for creating, updating, and retrieving quota-related entities such as pools.
    /// </summary>
    public class SqliteQuotaRepository : IQuotaRepository
    {
        private readonly string _connectionString;

        /// <summary>
        /// Built once into the static Mapper below; the Guid and string maps let any Guid member
        /// map to a string member and back, and Guid.Parse throws on text that is not a GUID.
        /// </summary>
        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(expression =>
            {
                expression.CreateMap<QuotaEntryMomento, QuotaEntryDto>();
                expression.CreateMap<PoolMomento, PoolDto>();
                expression.CreateMap<PoolDto, PoolMomento>();
                // Add mapping for Guid to string for Id
                expression.CreateMap<Guid, string>().ConstructUsing(guid => guid.ToString());
                expression.CreateMap<string, Guid>().ConvertUsing(value => Guid.Parse(value));
            });
            return config.CreateMapper();
        }
        
        private static readonly IMapper Mapper = createMapper();
        private readonly Serilog.ILogger _logger = Serilog.Log.ForContext<SqliteQuotaRepository>();
        
        public SqliteQuotaRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Dapper binds each @ name in the SQL to the DTO property of the same name, so renaming a
        /// DTO property breaks this insert.
        /// </summary>
        public async Task CreateQuotaEntry(QuotaEntry entry)
        {
            var dto = Mapper.Map<QuotaEntryDto>(entry.CreateMomento());
            using var conn = new Microsoft.Data.Sqlite.SqliteConnection(_connectionString);
            await conn.OpenAsync();
            await conn.ExecuteAsync(
                "INSERT INTO QuotaEntries (id, poolId, processorId, timestamp, units) VALUES (@Id, @PoolId, @ProcessorId, @Timestamp, @Units)",
                dto
            );
        }

        public async Task CreatePool(Pool pool)
        {
            var dto = Mapper.Map<PoolDto>(pool.CreateMomento());
            using var conn = new Microsoft.Data.Sqlite.SqliteConnection(_connectionString);
            await conn.OpenAsync();
            await conn.ExecuteAsync(
                "INSERT INTO Pools (id, expiry, quota) VALUES (@Id, @Expiry, @Quota)",
                dto
            );
        }

        /// <summary>
        /// An id with no matching row updates nothing, and the affected-row count is discarded, so
        /// that case passes silently.
        /// </summary>
        public async Task UpdatePool(Pool pool)
        {
            var dto = Mapper.Map<PoolDto>(pool.CreateMomento());
            using var conn = new Microsoft.Data.Sqlite.SqliteConnection(_connectionString);
            await conn.OpenAsync();
            await conn.ExecuteAsync(
                "UPDATE Pools SET expiry = @Expiry, quota = @Quota WHERE id = @Id",
                dto
            );
        }

        /// <summary>
        /// The id is bound as its ToString text, matching how the mapper stores Guids as strings;
        /// Dapper opens the closed connection for the query, and QuerySingleAsync throws when no
        /// row or more than one row matches.
        /// </summary>
        public async Task<Pool> GetPool(Guid id)
        {
            using var conn = new Microsoft.Data.Sqlite.SqliteConnection(_connectionString);
            var dto = await conn.QuerySingleAsync<PoolDto>(
                "SELECT * FROM Pools WHERE id = @id",
                new { id = id.ToString() }
            );
            var pool = new Pool();
            pool.SetMomento(Mapper.Map<PoolMomento>(dto));
            return pool;
        }

        /// <summary>
        /// No transaction is held, so each insert or update above takes effect as soon as its own
        /// statement runs, and these two calls only log.
        /// </summary>
        public Task Commit()
        {
            _logger.Debug("Transactions not implemented for this repository");
            return Task.CompletedTask;
        }

        public Task Rollback()
        {
            _logger.Debug("Transactions not implemented for this repository");
            return Task.CompletedTask;
        }

        public async Task Migrate()
        {
            // Runs every migration in this assembly that the database has not yet applied, so
            // repeated calls are harmless once it is current. (FluentMigrator 8 builds its runner
            // through dependency injection; the processor factory and announcer API are gone.)
            using var services = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(builder => builder.AddSQLite()
                    .WithGlobalConnectionString(_connectionString)
                    .ScanIn(typeof(SqliteQuotaRepository).Assembly).For.Migrations())
                .BuildServiceProvider(false);
            var runner = services.GetRequiredService<IMigrationRunner>();
            // MigrateUp is synchronous, so it runs on the thread pool and the caller awaits it
            // rather than blocking.
            await Task.Run(() => runner.MigrateUp());
        }
    }
}
