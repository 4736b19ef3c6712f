/*
 * Stores and loads forms pools and quota entries through an Entity Framework StorageContext,
 * converting domain objects to DTOs via their momentos with one shared AutoMapper instance. Each
 * Create adds a DTO, saves at once and returns its Id. Update copies momento fields onto the
 * stored row and raises its version. GetById rehydrates a Pool from the stored DTO or returns
 * null. Its unit of work does nothing, since each method saves by itself.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms;
using PriraTor.WebApps.Forms.Throughput.Momento;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Forms.Throughput;

public class ThroughputRepository: IThroughputRepository
{
    private readonly StorageContext _storageContext;
    /// <summary>
    /// Built once for the type; both maps are reversible so GetById can map a PoolDto back to a
    /// PoolMomento.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(expression =>
        {          
            expression.CreateMap<QuotaEntryMomento, QuotaEntryDto>()
                .ReverseMap();
            expression.CreateMap<PoolMomento, PoolDto>()
                .ReverseMap();
        });
        return config.CreateMapper();
    }

    public ThroughputRepository(StorageContext storageContext)
    {
        _storageContext = storageContext;
        UnitOfWork = new NoOpUnitOfWork();
    }

    public async Task<Guid> Create(Pool pool)
    {
        var dto = Mapper.Map<PoolDto>(pool.CreateMomento());
        await _storageContext.FormPools.AddAsync(dto);
        await _storageContext.SaveChangesAsync();
        // Read after saving, so a key assigned during the save is the one returned.
        return dto.Id;
    }

    public async Task<Guid> Create(QuotaEntry entry)
    {
        var dto = Mapper.Map<QuotaEntryDto>(entry.CreateMomento());
        await _storageContext.FormQuotas.AddAsync(dto);
        await _storageContext.SaveChangesAsync();
        return dto.Id;
    }

    public async Task Update(Pool pool)
    {
        var poolDto = await _storageContext.FindAsync<PoolDto>(pool.Id.Value);

        // An unknown id changes nothing and raises no error.
        if (poolDto is not null)
        {
            var momento = pool.CreateMomento();
            // The timestamp is the current UTC time, not a value from the momento.
            poolDto.ModifiedOn = DateTime.UtcNow;
            poolDto.ModifiedBy = momento.ModifiedBy;
            poolDto.CreatedBy = momento.CreatedBy;
            poolDto.ProcessorGroup = momento.ProcessorGroup;
            poolDto.Name = momento.Name;
            poolDto.Description = momento.Description;
            poolDto.Disabled = momento.Disabled;
            // Version comes from the stored row, not the momento: a stored 3 becomes 4 whatever
            // the momento holds.
            poolDto.Version = poolDto.Version + 1;
            poolDto.UploadPath = momento.UploadPath;
            // What a forms pool holds of its own: a changed quota is saved here.
            poolDto.Expiry = momento.Expiry;
            poolDto.Quota = momento.Quota;
            _storageContext.Update(poolDto);

            await _storageContext.SaveChangesAsync();

        }
    }
    public async Task<Pool?> GetById(Id<Pool> id)
    {
        var poolDto = await _storageContext.FindAsync<PoolDto>(id.Value);
        return poolDto is null ? null : Pool.Rehydrate(Mapper.Map<PoolMomento>(poolDto));
    }
    public IUnitOfWork UnitOfWork { get; }
}
