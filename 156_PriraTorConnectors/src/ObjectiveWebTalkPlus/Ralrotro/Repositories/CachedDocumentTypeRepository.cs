/*
 * Wraps DocumentTypeRepository with an ObjectCache. Each lookup hands the cache a key and a lambda
 * that calls the inner repository, and the awaited result is passed straight back. ClearCache
 * resets that shared cache.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Caching;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class CachedDocumentTypeRepository : IDocumentTypeRepository
{
    private readonly ObjectCache<DocumentType> _cache;
    private readonly DocumentTypeRepository _repository;

    public CachedDocumentTypeRepository(ObjectCache<DocumentType> cache, DocumentTypeRepository repository)
    {
        _cache = cache;
        _repository = repository;
    }

    public async Task<IReadOnlyList<DocumentType>> FindByName(string name)
    {
        // Name lookups use the key "FindByName_" plus the name, for example "FindByName_Invoice".
        // GetById uses the bare id as its key.
        var document_types = await _cache.GetOrCreateResultSet(
                $"FindByName_{name}",
                () => _repository.FindByName(name)
            )
            .ConfigureAwait(false);

        return document_types;
    }

    public async Task<DocumentType> GetById(string id)
    {
        var document_type = await _cache.GetOrCreateObject(
                id,
                () => _repository.GetById(id)
            )
            .ConfigureAwait(false);

        return document_type;
    }

    public void ClearCache()
    {
        _cache.Reset();
    }
}
