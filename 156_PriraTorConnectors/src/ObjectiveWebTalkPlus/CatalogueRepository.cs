/*
 * Caches catalogues from the ECM client in two case-insensitive maps, one keyed by id and one by
 * name, so repeated lookups on the same repository object avoid new requests. A lookup by id
 * fetches just that catalogue with its fields expanded. A lookup by name that misses reads the
 * whole catalogue listing page by page and stores every entry. Both paths write through
 * AddOrUpdate, so a catalogue stored by either route serves later lookups by id and by name.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    /// <summary>
    /// Catalogues by id or name, each fetched once per repository, as TypeDefinitionRepository does
    /// for type definitions.
    /// </summary>
    internal class CatalogueRepository
    {
        private const int PAGE_SIZE = 50;

        private readonly EcmHttpClient _client;
        private readonly Dictionary<string, ResponseCatalogue> _idMap;
        private readonly Dictionary<string, ResponseCatalogue> _nameMap;

        public CatalogueRepository(EcmHttpClient client)
        {
            _client = client;
            // Keys compare case-insensitively under the current culture, so "Invoices" and
            // "INVOICES" hit the same entry.
            _idMap = new Dictionary<string, ResponseCatalogue>(StringComparer.CurrentCultureIgnoreCase);
            _nameMap = new Dictionary<string, ResponseCatalogue>(StringComparer.CurrentCultureIgnoreCase);
        }

        private void AddOrUpdate(ResponseCatalogue catalogue)
        {
            // A later catalogue with the same id or name replaces the earlier entry. A catalogue
            // with a null name is stored by id only.
            _idMap[catalogue.Id] = catalogue;

            if (catalogue.Name != null)
            {
                _nameMap[catalogue.Name] = catalogue;
            }
        }

        public async Task<ResponseCatalogue> GetCatalogueById(string id)
        {
            // A hit here may be an entry stored by the name listing rather than by the expanded
            // fetch below.
            if (_idMap.TryGetValue(id, out var cached))
            {
                return cached;
            }

            var catalogue = await _client.GetCatalogue(id, new GetCatalogueOptions { Expand = ["fields"] }).ConfigureAwait(false);
            AddOrUpdate(catalogue);
            return catalogue;
        }

        public async Task<ResponseCatalogue> GetCatalogueByName(string name)
        {
            // An empty name is rejected with ArgumentNullException, the same as null.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // On a miss the whole listing is read even if the name is on its first page, and every
            // catalogue found refreshes the cache. A name that is still absent afterwards repeats
            // the full listing on every call.
            if (!_nameMap.ContainsKey(name))
            {
                await foreach (var page in _client.ListCatalogues(PAGE_SIZE).ConfigureAwait(false))
                {
                    foreach (var catalogue in page.Content ?? [])
                    {
                        AddOrUpdate(catalogue);
                    }
                }
            }

            // A name absent even after the listing ends in a general Exception carrying the name.
            return _nameMap.TryGetValue(name, out var found)
                ? found
                : throw new Exception("Could not find catalogue by name '" + name + "'");
        }
    }
}
