/*
 * Maps capture pools and captures between domain objects and storage DTOs through the shared
 * StorageContext. Get reads a pool untracked, while Update loads it tracked and copies only Quota
 * onto the stored row before saving. Both Create overloads add a new row and save at once, and all
 * conversions are written out by hand.
 */
using AutoMapper;

using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Throughput.Capture;
using PriraTor.WebApps.Capture.Throughput.Domain;

using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Capture.Throughput;

public class ThroughputRepository(StorageContext storageContext) : IThroughputRepository
{
    private readonly StorageContext _storageContext = storageContext;
    private static readonly IMapper _mapper = createMapper();

    private static IMapper createMapper()
    {
        var configuration = new MapperConfiguration(expression => { });
        return configuration.CreateMapper();
    }


    public async Task<Pool> Get(PoolId poolId)
    {
        // The PoolId becomes a Guid by parsing its string form, so its ToString must yield Guid
        // text, or Parse throws a FormatException.
        var poolGuid = Guid.Parse(poolId.ToString());
        var p = await _storageContext.CapturePools.AsNoTracking().Where(y => y.Id == poolGuid).FirstOrDefaultAsync(cancellationToken: CancellationToken.None);
        return fromDto(p);
    }

    private static Pool fromDto(PoolDto dto)
    {
        var res = new Pool
        {
            Id = (PoolId)dto.Id,
            License = dto.License,
            Expiry = dto.Expiry,
            Quota = dto.Quota
        };
        return res;
    }

    public async Task Create(Domain.Capture capture)
    {
        var c = toDto(capture);
        await _storageContext.AddAsync(c);
        await _storageContext.SaveChangesAsync();
    }

    private CaptureDto toDto(Domain.Capture capture)
    {
        var res = new CaptureDto
        {
            Pool = (Guid)capture.Pool,
            Device = (Guid)capture.Device,
            File = (string)capture.File,
            Timestamp = capture.Timestamp,
            Units = capture.Units,
            User = capture.User
        };
        return res;
    }

    public async Task Update(Pool pool)
    {
        var poolId = (Guid)pool.Id;
        // The row is loaded without AsNoTracking so the context detects the Quota change and
        // SaveChangesAsync writes it; if no row has this id, nothing is saved.
        var p = await _storageContext.CapturePools.Where(y => y.Id == poolId).FirstOrDefaultAsync(cancellationToken: CancellationToken.None);
        if (p != null)
        {
            p.Quota = pool.Quota;
            await _storageContext.SaveChangesAsync();
        }
    }

    private static PoolDto toDto(Pool pool)
    {
        // Id is copied from the pool, so the stored row keeps the pool's own id.
        var res = new PoolDto
        {
            Id = (Guid)pool.Id,
            Expiry = pool.Expiry,
            License = pool.License,
            Quota = pool.Quota
        };
        return res;
    }

    /// <summary>
    /// Adds the pool as a new row and saves straight away, so the row exists once this call
    /// completes.
    /// </summary>
    public async Task Create(Pool pool)
    {
        await _storageContext.AddAsync(toDto(pool));
        await _storageContext.SaveChangesAsync();
    }
}
