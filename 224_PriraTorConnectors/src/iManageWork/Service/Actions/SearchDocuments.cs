/*
 * Provides document search: it declares one document search type, lists the columns shown for
 * results, and runs the search itself. GetSearchTypesAsync builds a regex for document folder-item
 * ids and uses it both to recognise documents and to map matching parents to the document search
 * type, whose container is the folder search type. Search folds the query's filters into one
 * DocumentsQueryParams, calls the REST client once, and turns each returned document into a leaf
 * SearchNode. Column captions for the two custom properties come from the database property cache.
 * No state is kept between calls.
 */
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.iManageWork.Library.Extensions;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.QueryParams;
using static PriraTor.Connectors.Sdk.Service.Actions.Search.STID;
using static PriraTor.Connectors.iManageWork.Service.Actions.SearchAction;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal class SearchDocuments : ISearchHandler
{
    /// <summary>
    /// Adds no settings, so this handler has no action settings of its own.
    /// </summary>
    public void AppendSettingDefinitions(ISettings action_settings)
    {
    }

    public async Task<GetSearchTypesResult?> GetSearchTypesAsync(IContext? context, IReadOnlyDatabasePropertyCache database_property_cache, ISettings? search_settings, CancellationToken cancellation_token)
    {
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        // One regex serves both as this type's IdRegExp and as the mapping's ParentGlobalIdRegExp
        // below.
        var folder_re = GetFolderItemGlobalIdRegex(FolderItemTypes.Document);

        return new GetSearchTypesResult
        {
            SearchTypes =
            [
                new SearchTypeDef
                {
                    // The container type named below is the same STID that SearchFolders declares,
                    // so documents are nested under folder searches.
                    Id = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_DOCUMENT),
                    IdRegExp = folder_re,
                    Name = "Documents",
                    ContainerSearchTypeId = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_FOLDER_ITEM)
                }
            ],
            SearchTypeMapping =
            [
                new SearchTypeMapping
                {
                    // A parent whose global id matches the document-item regex is offered the
                    // document search type as its child search.
                    ParentGlobalIdRegExp = folder_re,
                    ChildSearchTypeId = new STID(ST_SEARCH, ST_FOLDER_ITEM, ST_DOCUMENT)
                }
            ]
        };
    }

    public async Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
    {
        // Cached captions label the custom columns, and alias columns reuse them with " Alias"
        // appended; a caption "Client" yields the columns "Client" and "Client Alias".
        var custom_1_label = await database_property_cache.GetCustomProperty1CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);
        var custom_2_label = await database_property_cache.GetCustomProperty2CaptionOrDefaultAsync(cancellation_token).ConfigureAwait(false);

        return
        [
            new NodeProperty("Name"     , "Name"           , NodePropertyTypes.String),
            new NodeProperty("CustomProperty1", custom_1_label    , NodePropertyTypes.String),
            new NodeProperty("CustomProperty1Alias", custom_1_label + " Alias" , NodePropertyTypes.String),
            new NodeProperty("CustomProperty2", custom_2_label    , NodePropertyTypes.String),
            new NodeProperty("CustomProperty2Alias", custom_2_label + " Alias" , NodePropertyTypes.String),
            new NodeProperty("DocNumber", "Document Number"  , NodePropertyTypes.Number),
        ];
    }

    /// <summary>
    /// Filters become profile fields, then one query goes out, and results are projected lazily
    /// into nodes whose Properties keys match the ids from GetDisplayPropertiesAsync.
    /// </summary>
    public async Task<(IEnumerable<SearchNode>? search_nodes, SearchNodesResult? extended_result)> Search(IContext context, IRestClient client, ISettings? action_settings, int max_results, SearchQuery search_query, CancellationToken cancellation_token)
    {
        // When two filters map to the same field, the first one is used. The mapping done by
        // GetProfileSearchField decides which filters count as duplicates.
        var search_fields_dict = search_query.Filters
            .Select(
                search_filter =>
                {
                    // SearchAction maps the filter's field id onto a ProfileSearchFields value,
                    // which becomes the grouping key below.
                    var field    = GetProfileSearchField(search_filter.FieldId);

                    // SearchAction turns the operator and raw value into the string sent to the
                    // server.
                    var value    = ApplyOperators(search_filter.Operator, search_filter.Value, false);

                    var document_filter = new ProfileSearchFilter(field, value);
                    
                    return document_filter;
                })
            .ToList()
            .GroupBy(f => f.Field)
            .ToDictionary(g => g.Key, g => g.First().Value);

        // A field with no filter leaves its variable null, so that query parameter stays unset.
        _ = search_fields_dict.TryGetValue(ProfileSearchFields.Name, out var name_value);

        _ = search_fields_dict.TryGetValue(ProfileSearchFields.CustomProperty1, out var custom_1_value);

        _ = search_fields_dict.TryGetValue(ProfileSearchFields.CustomProperty2, out var custom_2_value);
        
        _ = search_fields_dict.TryGetValue(ProfileSearchFields.DocumentNumber, out var docnumber_value);

        var query_params = new DocumentsQueryParams()
        {
            Name = name_value,
            Custom1 = custom_1_value,
            Custom2 = custom_2_value
        };

        // A non-numeric document number, or one beyond the int range, matches no documents. An
        // empty or null value skips the number filter entirely.
        if (!string.IsNullOrEmpty(docnumber_value))
        {
            // "0042" parses to 42 and is sent; "12a" fails, and the empty result is returned
            // without calling the server.
            if (!int.TryParse(docnumber_value, out var docnumber))
                return (Enumerable.Empty<SearchNode>(), null);
            query_params.DocumentNumber = docnumber;
        }

        // Only the response's Data collection is used.
        var iManageDocuments   = (await client.SearchDocumentsAsync(query_params, cancellation_token).ConfigureAwait(false)).Data;

        // Select is deferred, so documents are read into nodes only when the caller enumerates the
        // result.
        var search_nodes = iManageDocuments
            .Select(
                document => new SearchNode
                {
                    Id          = new FolderItemMoniker(FolderItemTypes.Document, document.Id).Serialise(),
                    IsContainer = false,
                    Name        = document.Name,
                    HasChildren = false,

                    Properties = new Dictionary<string, string?>
                    {
                        { "Id", document.Id },
                        { "Name", document.Name },
                        { "CustomProperty1", Convert.ToString(document.Customs[1]) },
                        { "CustomProperty1Alias", Convert.ToString(document.CustomDescriptions[1]) },
                        { "CustomProperty2", Convert.ToString(document.Customs[2]) },
                        { "CustomProperty2Alias", Convert.ToString(document.CustomDescriptions[2]) },
                        { "DocNumber", document.DocumentNumber.ToString() }
                    }
                }
            );

         // No extended result is produced for document searches.
         return (search_nodes, null);
    }
}
