/*
 * Serves document search: it advertises one search type with its filter fields, builds column
 * labels from the database's custom property captions, and runs a document query through the REST
 * client. Search turns each incoming filter into a profile field and an operator-adjusted value
 * through SearchAction, keeps one value per field, and copies the name, two custom values and a
 * parsed document number into DocumentsQueryParams. It then projects each returned document into a
 * SearchNode. The property keys written on each node match the keys returned by
 * GetDisplayPropertiesAsync, so the two methods must change together.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;

namespace PriraTor.Connectors.iManageWork.Actions
{
    /// <summary>
    /// Holds no state, so each call works only from its arguments.
    /// </summary>
    internal class SearchDocuments : ISearchHandler
    {
        /// <summary>
        /// Adds no settings for this action.
        /// </summary>
        public void AppendSettingDefinitions(ISettings action_settings)
        {

        }

        /// <summary>
        /// Has no await, so the task it returns is already complete when the method returns;
        /// context and search_settings are not read.
        /// </summary>
        public async Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings search_settings, CancellationToken cancellation_token)
        {
            var matter_search_type = "Matters";

            // Name omits the Equals operator, while ClientNo, MatterNo and AlternateMatterNo allow
            // it along with Contains, StartsWith and EndsWith.
            var search_types = new[]
            {
                new SearchType
                {
                    Id = matter_search_type,
                    Name = matter_search_type,
                    Description = "Search for Matters to upload into",
                    SearchFields = new []
                    {
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "Name",
                            Name = "Name",
                            Description = "Name",
                            SupportedOperators = new []{ FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "ClientNo",
                            Name = "ClientNo",
                            Description = "ClientNo",
                            SupportedOperators = new []{ FilterOperators.Equals, FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "MatterNo",
                            Name = "MatterNo",
                            Description = "MatterNo",
                            SupportedOperators = new []{ FilterOperators.Equals, FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        },
                        new SearchField
                        {
                            Type = SearchFieldTypes.Filter,
                            FieldId = "AlternateMatterNo",
                            Name = "AlternateMatterNo",
                            Description = "AlternateMatterNo",
                            SupportedOperators = new []{ FilterOperators.Equals, FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith}
                        }
                    }
                }
            };

            return new GetSearchTypesResult
            {
                SearchTypes = search_types.ToList(),
                DefaultSearchType = search_types.BeltafenFirstOrDefault().Id
            };
        }

        /// <summary>
        /// Each key here matches a key that Search writes into node Properties, so a column added
        /// here needs a matching entry there.
        /// </summary>
        public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
        {

            // Both captions come from the database property cache, so column headings follow the
            // database's own labels for custom properties 1 and 2.
            var custom_1_label = await database_property_cache
                .GetCustomProperty1CaptionOrDefaultAsync(cancellation_token)
                .ConfigureAwait(false);

            var custom_2_label = await database_property_cache
                .GetCustomProperty2CaptionOrDefaultAsync(cancellation_token)
                .ConfigureAwait(false);

            // Alias columns reuse the caption with a suffix, so a caption of "Client" yields
            // "Client Alias"; DocNumber is the only column typed as a number.
            return new[] 
            {
                    new NodeProperty("Name", "Name"),
                    new NodeProperty("CustomProperty1", custom_1_label),
                    new NodeProperty("CustomProperty1Alias", $"{custom_1_label} Alias"),
                    new NodeProperty("CustomProperty2", custom_2_label),
                    new NodeProperty("CustomProperty2Alias", $"{custom_2_label} Alias"),
                    new NodeProperty("DocNumber", "Document Number", NodePropertyTypes.Number)
                };
        }

        public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(IContext context, IRestClient client, ISettings action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
        {
            // Each filter is mapped to a profile field by its FieldId, and ApplyOperators combines
            // its operator with its value, so the REST query receives plain field and value pairs
            // with no separate operator.
            List<ProfileSearchFilter> search_filters = search_query.Filters.Select((search_filter) =>
            {
                var profile_field = SearchAction.GetProfileSearchField(search_filter.FieldId);
                var search_value = SearchAction.ApplyOperators(search_filter.Operator, search_filter.Value);
                return new ProfileSearchFilter(profile_field, search_value);
            }).ToList();

            // When two filters map to the same profile field, the first one is used.
            Dictionary<ProfileSearchFields, string> search_kvp = search_filters.GroupBy(f => f.Field).ToDictionary(g => g.Key, g => g.First().Value);
            string name, custom1, custom2;

            // TryGetValue leaves each variable null when no filter targets that field, so the
            // matching query parameter stays null. Only these three fields and DocumentNumber are
            // read; any other mapped field is dropped here.
            search_kvp.TryGetValue(ProfileSearchFields.Name, out name);
            search_kvp.TryGetValue(ProfileSearchFields.CustomProperty1, out custom1);
            search_kvp.TryGetValue(ProfileSearchFields.CustomProperty2, out custom2);

            var search_params = new DocumentsQueryParams
            {
                Name = name,
                Custom1 = custom1,
                Custom2 = custom2
            };

            // Document Number
            string doc_number;

            search_kvp.TryGetValue(ProfileSearchFields.DocumentNumber, out doc_number);

            // Non-numeric or out-of-range input such as "12a" or "99999999999" matches no
            // documents; an empty or missing value just leaves DocumentNumber unset.
            if (!string.IsNullOrEmpty(doc_number))
            {
                // Returning before the REST call means a malformed number costs no server request;
                // the second tuple item is null, as it is on success.
                if (!int.TryParse(doc_number, out var parsed_doc_number))
                    return (Enumerable.Empty<SearchNode>(), null);
                search_params.DocumentNumber = parsed_doc_number;
            }

            // Awaited with ConfigureAwait(false), so the continuation does not resume on a
            // captured context.
            var search_documents_result = await client
                .SearchDocumentsAsync(search_params, cancellation_token)
                .ConfigureAwait(false);

            var documents = search_documents_result.Data;
            
            // Select is deferred, so the projection runs each time the caller enumerates the
            // nodes, not here. Each node is a non-container leaf whose Id is a serialised Document
            // moniker; Customs and CustomDescriptions are read at indexes 1 and 2 for custom
            // properties 1 and 2.
            var search_nodes = documents
                .Select(document => new SearchNode
                {
                    Id = new FolderItemMoniker(FolderItemTypes.Document, document.Id).Serialise(),
                    IsContainer = false,
                    Name = document.Name,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>
                    {
                        { "Id", document.Id },
                        { "Name", document.Name },
                        { "CustomProperty1", Convert.ToString(document.Customs[1]) },
                        { "CustomProperty1Alias", Convert.ToString(document.CustomDescriptions[1])},
                        { "CustomProperty2", Convert.ToString(document.Customs[2]) },
                        { "CustomProperty2Alias", Convert.ToString(document.CustomDescriptions[2]) },
                        { "DocNumber", document.DocumentNumber.ToString() }
                    }
                });

            // No SearchNodesResult is built, so the second tuple item is null.
            return (search_nodes, null);
        }
    }
}
