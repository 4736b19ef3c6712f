/*
 * Persists pools and quota entries in SQLite through Dapper, turning domain objects into DTOs via
 * their momentos with one shared AutoMapper configuration. Each call opens its own connection and
 * runs a single statement with no explicit transaction. Pools are written and read back, while
 * quota entries are only inserted.
 */
namespace PriraTor.WebApps.Forms.Throughput;

using PriraTor.WebApps.Forms.Throughput.Dto;
using PriraTor.WebApps.Forms.Throughput.Momento;

using AutoMapper;

using Dapper;

using Microsoft.Data.Sqlite;

public class SqliteThroughputRepository : IThroughputRepository
{
    private readonly string _connectionString;

    /// <summary>
    /// Built once when the type initializes and shared by every repository instance.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        var cfg = new MapperConfiguration(expression =>
        {
            expression.CreateMap<QuotaEntryMomento, QuotaEntryDto>();
            expression.CreateMap<PoolMomento, PoolDto>();
            expression.CreateMap<PoolDto, PoolMomento>();

            // Lets Guid members map onto string DTO members and back; Guid.Parse throws on text
            // that is not a Guid.
            expression.CreateMap<Guid, string>().ConvertUsing(guid => guid.ToString());
            expression.CreateMap<string, Guid>().ConvertUsing((s, guid) => Guid.Parse(s));
        });

        return cfg.CreateMapper();
    }

    public SqliteThroughputRepository(string connectionString)
    {
        _connectionString = connectionString;
        UnitOfWork = new NoOpUnitOfWork();
    }

    public async Task<Guid> Create(Pool pool)
    {
        var dto = Mapper.Map<PoolDto>(pool.CreateMomento());

        using var conn = new SqliteConnection(_connectionString);
        await conn.OpenAsync();

        await conn.ExecuteAsync("INSERT INTO Pools (id, expiry, quota) VALUES (@Id, @Expiry, @Quota)", dto);

        // Returns the pool's own id cast to Guid, not anything generated by the insert.
        return (Guid)pool.Id;
    }

    public async Task<Guid> Create(QuotaEntry entry)
    {
        var dto = Mapper.Map<QuotaEntryDto>(entry.CreateMomento());

        using var conn = new SqliteConnection(_connectionString);
        await conn.OpenAsync();

        await conn.ExecuteAsync(
            "INSERT INTO QuotaEntries (id, poolId, submissionId, timestamp, units) VALUES (@Id, @PoolId, @SubmissionId, @Timestamp, @Units)",
            dto
        );

        return (Guid)entry.Id;
    }

    public async Task Update(Pool pool)
    {
        var dto = Mapper.Map<PoolDto>(pool.CreateMomento());

        using var conn = new SqliteConnection(_connectionString);
        await conn.OpenAsync();

        // Matched on id, so an unknown pool updates zero rows without raising an error.
        await conn.ExecuteAsync("UPDATE Pools SET expiry = @Expiry, quota = @Quota WHERE id = @Id", dto);
    }

    public async Task<Pool> GetById(Id<Pool> id)
    {
        using var conn = new SqliteConnection(_connectionString);

        // Dapper opens the closed connection for this query and closes it afterwards;
        // QuerySingleAsync throws when no row or more than one row matches.
        var dto = await conn.QuerySingleAsync<PoolDto>("SELECT * FROM Pools WHERE id = @id", new { id = id.ToString() });
        var m = Mapper.Map<PoolMomento>(dto);
        return Pool.FromMomento(m);
    }

    public IUnitOfWork UnitOfWork { get; }
}
