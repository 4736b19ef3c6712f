/*
 * Stores app-credit quota entries and pools through the EF Core storage context, converting domain
 * objects to and from database DTOs via their momentos. Writes take a momento from the domain
 * object, map it to a DTO with a shared AutoMapper instance and save straight away. Reads map the
 * stored DTO back to a momento and load it into a fresh Pool. Commit and Rollback only log,
 * because each write has already been saved on its own.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.AppCredit.Throughput.Momento;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.AppCredit.Throughput;

public class AppCreditQuotaRepository : IQuotaRepository
{
    private readonly StorageContext _storageContext;

    /// <summary>
    /// Built once and shared by every repository instance. Only PoolDto has a reverse map, so quota
    /// entries can be written here but not read back.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private readonly ILogger _logger = Log.ForContext<AppCreditQuotaRepository>();

    public AppCreditQuotaRepository(StorageContext storageContext)
    {
        _storageContext = storageContext;
    }

    public async Task CreateQuotaEntry(QuotaEntry entry)
    {
        QuotaEntryDto dto =
            Mapper.Map<QuotaEntryDto>(entry.CreateMomento());
        await _storageContext.AppCreditQuotas.AddAsync(dto);
        // Saving inside each create means the entry is persisted before any Commit call, which
        // therefore has nothing left to do.
        await _storageContext.SaveChangesAsync();
    }

    public async Task CreatePool(Pool pool)
    {
        PoolDto dto = Mapper.Map<PoolDto>(pool.CreateMomento());
        await _storageContext.AppCreditPools.AddAsync(dto);
        await _storageContext.SaveChangesAsync();
    }

    public async Task UpdatePool(Pool pool)
    {
        PoolDto mappedPool = Mapper.Map<PoolDto>(pool.CreateMomento());
        // The pool is loaded with tracking so SaveChanges detects the edits below. If no pool has
        // that Id, nothing is saved and no error is raised.
        PoolDto? currentPool = await _storageContext.AppCreditPools.Where(p => p.Id == mappedPool.Id).FirstOrDefaultAsync();
        if (currentPool is not null)
        {
            currentPool.Expiry = mappedPool.Expiry;
            // Only Expiry and Quota are copied; any other field on the mapped pool is ignored.
            currentPool.Quota = mappedPool.Quota;

            await _storageContext.SaveChangesAsync();
        }
    }

    public async Task<Pool> GetPool(Guid id)
    {
        // No tracking is needed because the DTO is only read and mapped, never saved.
        PoolDto dto = await _storageContext.AppCreditPools.AsNoTracking().Where(p => p.Id == id).FirstOrDefaultAsync();
        Pool result = new();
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

    private static IMapper createMapper()
    {
        MapperConfiguration config = new(expression =>
        {
            expression.CreateMap<QuotaEntryMomento, QuotaEntryDto>();
            expression.CreateMap<PoolMomento, PoolDto>();
            expression.CreateMap<PoolDto, PoolMomento>();
        });

        return config.CreateMapper();
    }
}
