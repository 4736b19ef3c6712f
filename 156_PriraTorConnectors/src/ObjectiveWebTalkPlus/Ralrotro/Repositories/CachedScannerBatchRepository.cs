/*
 * Wraps ScannerBatchRepository with an ObjectCache so that lookups go through the cache. Name
 * searches are stored as result sets under a key built from the name. Single objects are stored
 * under their id. ClearCache resets that one cache instance.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class CachedScannerBatchRepository : IScannerBatchRepository
{
    private readonly ObjectCache<ScannerBatch> _cache;
    private readonly ScannerBatchRepository _repository;


    public CachedScannerBatchRepository(ObjectCache<ScannerBatch> cache, ScannerBatchRepository repository)
    {
        _cache = cache;
        _repository = repository;
    }


    public async Task<IReadOnlyList<ScannerBatch>> FindByName(string name)
    {
        // For the name "Post" the key is FindByName_Post. The delegate hands the uncached
        // repository search to the cache.
        return await _cache.GetOrCreateResultSet(
            $"FindByName_{name}",
            () => _repository.FindByName(name)
        ).ConfigureAwait(false);
    }


    public async Task<ScannerBatch> GetById(string id)
    {
        // The raw id is the key, so the same id always maps to the same cached object entry.
        return await _cache.GetOrCreateObject(
            id,
            () => _repository.GetById(id)
        ).ConfigureAwait(false);
    }

    public void ClearCache()
    {
        _cache.Reset();
    }
}
