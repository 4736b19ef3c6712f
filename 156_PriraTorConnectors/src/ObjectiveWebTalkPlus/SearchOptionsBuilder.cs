/*
 * Collects search settings through chained setters and turns them into a SearchOptions only when
 * BuildAsync is awaited. The setters only store values, and every server call happens in
 * BuildAsync. That method resolves object types first and the metadata filter second, so a type
 * name that cannot be found throws before the query text is parsed. Where both forms of a setting
 * were given, the resolved form wins: type definitions over type names, and an expression over
 * query text.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery;
using PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus
{
    internal sealed class SearchOptionsBuilder
    {
        private readonly ILogger _logger;
        private readonly EcmHttpClient _ecmHttpClient;
        /// <summary>
        /// The names are looked up on the server during BuildAsync and are ignored when
        /// _objectTypeDefinitions is also set.
        /// </summary>
        private IList<string> _objectTypeNames;
        private IList<ResponseObjectType> _objectTypeDefinitions;
        private string _contentQuery;
        private string _metadataQueryText;
        private IExpression _metadataQuery;
        /// <summary>
        /// This is nullable so that "no limit set" stays distinct from any number and reaches
        /// SearchOptions as null.
        /// </summary>
        private int? _maxResults;
        private IList<string> _expandFields;
        private bool _includeUnpublished;

        public SearchOptionsBuilder(ILogger logger, EcmHttpClient ecm_http_client)
        {
            _logger = logger;
            _ecmHttpClient = ecm_http_client;
        }

        /// <summary>
        /// The array is stored as given, so a later call replaces the list instead of adding to it.
        /// </summary>
        public SearchOptionsBuilder SetObjectTypes(params string[] object_type_names)
        {
            _objectTypeNames = object_type_names;
            return this;
        }

        public SearchOptionsBuilder SetObjectTypes(params ResponseObjectType[] type_definitions)
        {
            _objectTypeDefinitions = type_definitions;
            return this;
        }

        public SearchOptionsBuilder SetContentQuery(string query)
        {
            _contentQuery = query;
            return this;
        }

        public SearchOptionsBuilder SetMetadataQuery(string query)
        {
            _metadataQueryText = query;
            return this;
        }

        public SearchOptionsBuilder SetMetadataQuery(IExpression query)
        {
            _metadataQuery = query;
            return this;
        }

        public SearchOptionsBuilder SetMaxResults(int limit)
        {
            _maxResults = limit;
            return this;
        }

        public SearchOptionsBuilder SetExpandFields(params string[] fields)
        {
            _expandFields = fields;
            return this;
        }

        public SearchOptionsBuilder IncludeUnpublished()
        {
            _includeUnpublished = true;
            return this;
        }

        private async Task<IReadOnlyList<ObjectDefinition>> GetObjectDefinitionsAsync()
        {
            // Only the Id of each supplied definition is carried into the search, so no lookup is
            // needed.
            if (_objectTypeDefinitions != null)
            {
                return _objectTypeDefinitions.Select(x => new ObjectDefinition { Id = x.Id }).ToList();
            }

            if (_objectTypeNames != null)
            {
                _logger.LogInformation("Resolve type definitions by name = {TypeNames}", string.Join(",", _objectTypeNames));

                List<ObjectDefinition> definitions = [];
                // There is one lookup per name, in order. GetTypeDefinitionByName throws
                // TypeDefinitionNotFound when a name matches nothing, so one bad name fails the
                // whole build. Nothing is cached, so every BuildAsync call looks the names up
                // again.
                foreach (string name in _objectTypeNames)
                {
                    ResponseObjectType type_def = await TypeDefinitions.GetTypeDefinitionByName(_ecmHttpClient, name).ConfigureAwait(false);
                    definitions.Add(new ObjectDefinition { Id = type_def.Id });
                }

                return definitions;
            }

            // This is null when no types were set, which leaves Definitions null in the result.
            return null;
        }

        private async Task<IExpression> GetMetadataQueryAsync()
        {
            if (_metadataQuery != null)
            {
                return _metadataQuery;
            }

            if (!string.IsNullOrEmpty(_metadataQueryText))
            {
                _logger.LogInformation("Setting metadata query = {MetadataQuery}", _metadataQueryText);
                // The text goes through two steps: it is parsed into an IQueryExpression, then
                // passed to an awaited conversion that also receives the ECM client.
                IQueryExpression expression = QueryParser.Parse(_metadataQueryText);
                return await ExpressionConverter.Convert(_ecmHttpClient, expression).ConfigureAwait(false);
            }

            return null;
        }

        public async Task<SearchOptions> BuildAsync()
        {
            IReadOnlyList<ObjectDefinition> definitions = await GetObjectDefinitionsAsync().ConfigureAwait(false);

            if (!string.IsNullOrEmpty(_contentQuery))
            {
                _logger.LogInformation("Setting content query = {ContentQuery}", _contentQuery);
            }

            IExpression metadata_query = await GetMetadataQueryAsync().ConfigureAwait(false);

            if (_maxResults is not null)
            {
                _logger.LogInformation("Setting Max Results = {MaxResults}", _maxResults);
            }

            // SearchContent and SearchMetadata follow from what was set. For example, a content
            // query 'invoice' with no metadata query gives SearchContent true, SearchMetadata
            // false and Filter null.
            return new SearchOptions
            {
                Definitions = definitions,
                Expand = _expandFields?.ToArray(),
                Filter = metadata_query,
                IncludeUnpublished = _includeUnpublished,
                Search = _contentQuery,
                SearchContent = !string.IsNullOrEmpty(_contentQuery),
                SearchMetadata = metadata_query != null,
                MaxResults = _maxResults
            };
        }
    }
}
