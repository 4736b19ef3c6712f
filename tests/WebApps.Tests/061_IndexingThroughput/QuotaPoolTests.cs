/*
 * Exercises the indexing quota pools two ways. The first test goes through MediatR commands and a
 * query whose handlers work on an EF Core storage context over a shared in-memory SQLite
 * connection. The second drives the SQLite repository directly over a temporary database file
 * whose schema it migrates itself. Each test class instance owns its own connection and file name,
 * so tests never see each other's data.
 */
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Indexing.Throughput.Commands;
using PriraTor.WebApps.Indexing.Throughput.Queries;

namespace WebApps.Tests.IndexingThroughput;

/// <summary>
/// The indexing quota pools through their MediatR command and query handlers, over the
/// administration storage (QuotaRepository, GetPoolsQueryHandler) in SQLite, and over the
/// Dapper/FluentMigrator SQLite repository.
/// </summary>
public class QuotaPoolTests : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database lives only while a connection to it stays open, so this one is
    /// opened in the constructor and handed to EF Core; the schema that EnsureCreated builds then
    /// stays visible to every handler until Dispose.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"quota-{Guid.NewGuid():N}.db3");

    public QuotaPoolTests() => _connection.Open();

    public void Dispose()
    {
        _connection.Dispose();
        // Pooled connections can keep the database file open, so the pool is cleared before the
        // temporary file is deleted.
        SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    private IMediator createMediator()
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddDbContext<StorageContext, SqliteStorageContext>(o => o.UseSqlite(_connection))
            .AddScoped<IQuotaRepository, QuotaRepository>()
            .AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(OpenPoolCommand).Assembly, typeof(QuotaRepository).Assembly));
        var provider = services.BuildServiceProvider();
        // Builds the schema on the shared connection before any command is sent.
        provider.GetRequiredService<StorageContext>().Database.EnsureCreated();
        return provider.GetRequiredService<IMediator>();
    }

    [Fact]
    public async Task A_pool_quota_is_changed_and_negative_quotas_are_refused()
    {
        var mediator = createMediator();
        var poolId = await mediator.Send(new OpenPoolCommand(Guid.NewGuid(), 5, new DateTime(2030, 1, 31)));

        await mediator.Send(new ChangePoolQuotaCommand(poolId, 9));

        // The single pool reports 9, not 5 + 9 = 14: changing the quota replaces it rather than
        // adding to it.
        Assert.Equal(9, Assert.Single(await mediator.Send(new GetPoolsQuery())).TotalQuota);
        await Assert.ThrowsAsync<InvalidOperationException>(() => mediator.Send(new ChangePoolQuotaCommand(poolId, -1)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => mediator.Send(new OpenPoolCommand(Guid.NewGuid(), -1, DateTime.Today)));
    }

    [Fact]
    public async Task The_sqlite_repository_migrates_its_schema_and_stores_pools_and_entries()
    {
        var repository = new SqliteQuotaRepository($"Data Source={_dbFile}");
        await repository.Migrate();
        var pool = Pool.Create(new DateTime(2030, 1, 31), 3);

        await repository.CreatePool(pool);
        pool.UpdateQuota(4);
        await repository.UpdatePool(pool);
        // Two entries for the same pool and the same page are both stored; the count of 2 below
        // shows they are not merged.
        await repository.CreateQuotaEntry(QuotaEntry.CaptureForPool(pool.Id, Guid.NewGuid(), "page-1"));
        await repository.CreateQuotaEntry(QuotaEntry.CaptureForPool(pool.Id, Guid.NewGuid(), "page-1"));

        var stored = await repository.GetPool(pool.Id);
        Assert.Equal((pool.Id, pool.Expiry, 4), (stored.Id, stored.Expiry, stored.Quota));
        using var conn = new SqliteConnection($"Data Source={_dbFile}");
        using var count = new SqliteCommand("SELECT COUNT(*) FROM QuotaEntries", conn);
        conn.Open();
        // SQLite returns COUNT(*) as a 64-bit integer, hence the long 2L.
        Assert.Equal(2L, count.ExecuteScalar());
    }
}
