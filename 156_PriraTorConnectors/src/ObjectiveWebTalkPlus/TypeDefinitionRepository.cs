/*
 * Caches type definitions by id and by name, and both keys ignore case under the current culture.
 * A miss by id fetches that one definition. A miss by name lists every type definition in pages of
 * 50 and caches all of them, so later name lookups for any listed type need no request. Every
 * fetched definition goes through AddOrUpdate, which keeps the two maps filled together.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    internal class TypeDefinitionRepository
    {
        private const int PAGE_SIZE = 50;

        private readonly EcmHttpClient _client;
        private readonly StringComparer _stringComparer;
        private readonly Dictionary<string, ResponseObjectType> _idMap;
        private readonly Dictionary<string, ResponseObjectType> _nameMap;

        public TypeDefinitionRepository(EcmHttpClient client)
        {
            _client = client;
            _stringComparer = StringComparer.CurrentCultureIgnoreCase;
            _idMap = new Dictionary<string, ResponseObjectType>(_stringComparer);
            _nameMap = new Dictionary<string, ResponseObjectType>(_stringComparer);
        }

        private void AddOrUpdate(ResponseObjectType catalogue)
        {
            _idMap[catalogue.Id] = catalogue;
            // A later definition with the same name replaces the earlier entry in the name map,
            // while both stay in the id map.
            _nameMap[catalogue.Name] = catalogue;
        }

        public async Task<ResponseObjectType> GetDefinitionById(string id)
        {
            if (_idMap.ContainsKey(id))
            {
                return _idMap[id];
            }

            GetDefinitionOptions options = new();
            ResponseObjectType type_definition = await _client.GetTypeDefinition(id, options).ConfigureAwait(false);
            AddOrUpdate(type_definition);
            return type_definition;
        }

        public async Task<ResponseObjectType> GetDefinitionByName(string name)
        {
            // This throws a plain Exception, not TypeDefinitionNotFound.
            return await GetDefinitionByNameOrNull(name).ConfigureAwait(false) ?? throw new Exception("Could not find type definition by name '" + name + "'");
        }

        public async Task<ResponseObjectType> GetDefinitionByNameOrNull(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // This is also thrown for an empty string, not only for null.
                throw new ArgumentNullException(nameof(name));
            }

            if (_nameMap.ContainsKey(name))
            {
                return _nameMap[name];
            }

            ListTypeDefinitionsOptions options = new();
            await foreach (IPageResult<IList<ResponseObjectType>> page in _client.ListTypeDefinitions(options,PAGE_SIZE)
                               .ConfigureAwait(false))
            {
                if (page.Content != null)
                {
                    foreach (ResponseObjectType catalogue in page.Content)
                    {
                        AddOrUpdate(catalogue);
                    }
                }
            }

            // The map is checked again after the full listing. A name that is still absent returns
            // null, and each further call with that name repeats the whole listing.
            if (_nameMap.ContainsKey(name))
            {
                return _nameMap[name];
            }

            return null;
        }
    }
}
