using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class CachedWorkgroupRepository : IWorkgroupRepository
{
    private readonly ObjectCache<Workgroup> _cache;
    private readonly WorkgroupRepository _repository;


    public CachedWorkgroupRepository(ObjectCache<Workgroup> cache, WorkgroupRepository repository)
    {
        _cache = cache;
        _repository = repository;
    }


    public async Task<IReadOnlyList<Workgroup>> Search(string metadata_query, int maximum_rows)
    {
        // The key includes both arguments. A query q with 10 rows gives Search_q_10, so the same
        // query with a different row limit gets its own entry.
        return await _cache.GetOrCreateResultSet(
            $"Search_{metadata_query}_{maximum_rows}",
            () => _repository.Search(metadata_query, maximum_rows)
        ).ConfigureAwait(false);
    }


    /// <summary>
    /// Single workgroups use the bare id as their key, unlike the prefixed result-set keys used by
    /// Search.
    /// </summary>
    public async Task<Workgroup> GetById(string id)
    {
        return await _cache.GetOrCreateObject(
            id,
            () => _repository.GetById(id)
        ).ConfigureAwait(false);
    }

    /// <summary>
    /// Resets the cache instance given to this repository, covering both search and id entries.
    /// </summary>
    public void ClearCache()
    {
        _cache.Reset();
    }
}
