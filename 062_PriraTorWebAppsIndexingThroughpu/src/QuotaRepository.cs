/*
 * Persists quota entries and pools through the storage context, turning domain objects into stored
 * rows via their momentos and a mapper configuration built once for the class. Creates add a row
 * and save at once, updates copy new values onto the stored row, and reads rebuild a Pool from an
 * untracked row. Commit and Rollback only log, so each write is already saved when its method
 * returns.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;
using PriraTor.WebApps.Indexing.Throughput.Momento;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.Indexing.Throughput;

public class QuotaRepository : IQuotaRepository
{
    private static readonly IMapper Mapper = createMapper();

    private readonly StorageContext _storageContext;
    private readonly ILogger _logger = Log.ForContext<QuotaRepository>();

    /// <summary>
    /// Maps entry and pool momentos to rows, and pool rows back to momentos for GetPool; there is
    /// no map from an entry row to a momento.
    /// </summary>
    private static IMapper createMapper()
        => new MapperConfiguration(expression =>
        {
            expression.CreateMap<QuotaEntryMomento, QuotaEntryDto>();
            expression.CreateMap<PoolMomento, PoolDto>();
            expression.CreateMap<PoolDto, PoolMomento>();
        }).CreateMapper();

    public QuotaRepository(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task CreateQuotaEntry(QuotaEntry entry)
    {
        var dto = Mapper.Map<QuotaEntryDto>(entry.CreateMomento());
        await _storageContext.IndexingQuotas.AddAsync(dto);
        await _storageContext.SaveChangesAsync();
    }

    public async Task CreatePool(Pool pool)
    {
        var dto = Mapper.Map<PoolDto>(pool.CreateMomento());
        await _storageContext.IndexingPools.AddAsync(dto);
        await _storageContext.SaveChangesAsync();
    }

    public async Task UpdatePool(Pool pool)
    {
        var mappedPool = Mapper.Map<PoolDto>(pool.CreateMomento());
        // The row is loaded with tracking, so the assignments below are written by
        // SaveChangesAsync.
        var dto = await _storageContext.IndexingPools
            .Where(p => p.Id == mappedPool.Id)
            .FirstOrDefaultAsync();

        // When no row has the pool's Id, nothing is saved and no error is raised; only Expiry and
        // Quota are overwritten, other columns keep their stored values.
        if (dto != null)
        {
            dto.Expiry = mappedPool.Expiry;
            dto.Quota = mappedPool.Quota;
            await _storageContext.SaveChangesAsync();
        }
    }

    public async Task<Pool> GetPool(Guid id)
    {
        var dto = await _storageContext.IndexingPools
            .AsNoTracking()
            .Where(p => p.Id == id)
            .FirstOrDefaultAsync();

        // The Pool starts empty and takes its state from the mapped momento through SetMomento.
        var result = new Pool();
        result.SetMomento(Mapper.Map<PoolMomento>(dto));
        return result;
    }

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
}
