/*
 * Runs a DocuShare search from the filters a caller builds against a fixed set of fields, and
 * returns each match as a flat node with a fixed set of string properties. SettingDefinitions
 * declares the search type and result limit, and LoadSettings reads them back. GetSearchTypesAsync
 * offers the filterable fields. SearchNodesAsync turns each filter into a library search
 * parameter, runs one search through a pooled connection and maps the hits to nodes. The text
 * constants are both the stored setting values and the list labels, and SearchTypeFromName matches
 * on that same text.
 */
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.DocuShare.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Service.Actions;

internal record DocumentAndCollectionBrowseProviderSettings
{
    public bool BrowseCollections { get; init; } = false;
    public bool BrowseDocuments { get; init; } = false;
}

internal class DocumentAndCollectionSearchProvider(Connector connector) : ISearch
{
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // The list defaults to Document, and its values come from SEARCH_TYPES, so they are
        // exactly the strings SearchTypeFromName recognises.
        search_settings.AddListSetting(SEARCH_TYPE, "Search Type", "Search Type", SEARCH_TYPE_DOCUMENT,
            SEARCH_TYPES);
        // The default "200" matches the fallback that LoadSettings passes to
        // ForceConvertToInteger.
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Maximum size of search results",
            TextBoxValidations.Numeric, "200");

        return true;
    }

    private static DocumentAndCollectionSearchProviderSettings LoadSettings(ISettings action_settings)
    {
        // The settings are read by their constant keys, so the keys must match those registered in
        // SettingDefinitions.
        return new()
        {
            SearchType = action_settings[SEARCH_TYPE].Value,
            MaxResults = action_settings[MAX_RESULTS].Value.ForceConvertToInteger(200)
        };
    }

    /// <summary>
    /// The configured search type must match one of the list values offered in SettingDefinitions; any
    /// other text yields SearchTarget.None.
    /// </summary>
    private static SearchTarget SearchTypeFromName(string search_type)
    {
        switch (search_type)
        {
            case SEARCH_TYPE_DOCUMENT:
                return SearchTarget.Document;
            case SEARCH_TYPE_COLLECTION:
                return SearchTarget.Collection;
            case SEARCH_TYPE_BOTH:
                // The "both" choice combines the two targets into one flag value, so a single
                // library call covers documents and collections.
                return SearchTarget.Document | SearchTarget.Collection;
            default:
                return SearchTarget.None;
        }
    }

    /// <summary>
    /// Offers the search type chosen in the action settings, with the fields SearchNodesAsync maps
    /// to the library's search types; any other field id is searched as a custom property.
    /// </summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        var settings = LoadSettings(search_settings);
        // An empty or missing setting falls back to Document, matching the list default.
        string type_id = string.IsNullOrEmpty(settings.SearchType) ? SEARCH_TYPE_DOCUMENT : settings.SearchType;
        // Date and content-type fields get only EqualTo, because a wildcard pattern on them is not
        // offered.
        FilterOperators[] operators = [FilterOperators.Contains, FilterOperators.StartsWith, FilterOperators.EndsWith, FilterOperators.EqualTo];
        var fields = new List<SearchField>
        {
            new("displayname", "Title", operators),
            new("content", "Content", operators),
            new("document", "File Name", operators),
            new("getcontenttype", "File Type", [FilterOperators.EqualTo]),
            new("keywords", "Keywords", operators),
            new("entityowner", "Owner", operators),
            new("creationdate", "Created", [FilterOperators.EqualTo]),
            new("getlastmodified", "Modified", [FilterOperators.EqualTo]),
        };
        // Only one search type is returned, and its id and display name are both the configured
        // type text.
        return Task.FromResult(new GetSearchTypesResult(Sdk.Service.StatusCodes.Ok, new[] { new SearchType(type_id, type_id, fields) }));
    }

    public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, Sdk.Service.Actions.Search.SearchQuery search_query, string? parent_id, CancellationToken cancellation_token)
    {
        // The field id is used both to pick the library search type and as the property name, so
        // ids outside the known list still reach the library as a custom property search.
        SearchParameter MakeSearchParameter(Sdk.Service.Actions.Search.SearchFilter search_filter)
        {
            var searchProperty = ApplyOperators(search_filter.Operator, search_filter.Value);
            return new SearchParameter()
            {
                SearchType = SelectSearchType(search_filter.FieldId),
                Term = searchProperty,
                Property = search_filter.FieldId
            };
        }

        // Operators become wildcard patterns: a filter of Contains "report" yields "*report*",
        // StartsWith gives "report*" and EndsWith gives "*report"; EqualTo and any other operator
        // pass the value unchanged.
        string ApplyOperators(Sdk.Service.Actions.Search.FilterOperators filter_operator, string exp)
        {
            switch (filter_operator)
            {
                case Sdk.Service.Actions.Search.FilterOperators.Contains:
                    return "*" + exp + "*";
                case Sdk.Service.Actions.Search.FilterOperators.StartsWith:
                    return exp + "*";
                case Sdk.Service.Actions.Search.FilterOperators.EndsWith:
                    return "*" + exp;
                case Sdk.Service.Actions.Search.FilterOperators.EqualTo:
                    return exp;
                default:
                    return exp;
            }
        }

        SearchTypes SelectSearchType(string search)
        {
            switch (search)
            {
                case "content":
                    return SearchTypes.Content;
                case "creationdate":
                    return SearchTypes.CreatedTime;
                case "document":
                    return SearchTypes.FileName;
                case "getcontenttype":
                    return SearchTypes.FileType;
                case "keywords":
                    return SearchTypes.Keywords;
                case "getlastmodified":
                    return SearchTypes.ModifiedTime;
                case "entityowner":
                    return SearchTypes.Owner;
                case "displayname":
                    return SearchTypes.Title;
                default:
                    return SearchTypes.Custom;
            }
        }

        // The connection is declared outside the try so the finally block can dispose it on every
        // exit path, including the early error returns.
        IPooledConnection? connection = null;

        try
        {
            var coll_settings = LoadSettings(search_settings);

            // A failed logon returns an Error result with no search attempted, and connection is
            // then not used.
            if (_connector.CreateConnection(context, connection_settings, out connection) !=
                Sdk.Service.StatusCodes.Ok)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Error, "Error logging on"));
            }

            var library = connection.Instance;
            // Each filter becomes one search parameter, in filter order; an empty filter list
            // passes an empty query to the library.
            var query = search_query.Filters.Select(MakeSearchParameter).ToList();

            // The target comes from the saved setting, not from the type id of the query, and text
            // that matches no constant gives SearchTarget.None.
            var response =
                library.SearchForCollectionsOrFiles(query, SearchTypeFromName(coll_settings.SearchType),
                    coll_settings.MaxResults);

            // A failed library response is passed on as an Error result carrying the library's own
            // message.
            if (!response.Success)
                return Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Error, response.ErrorMessage));

            // These property ids are the column definitions and must equal the Properties keys
            // built for each node below.
            var nodeList = new List<NodeProperty>
            {
                new(
                    "Title",
                    "Title",
                    NodePropertyTypes.String
                ),
                new(
                    "Handle",
                    "Handle",
                    NodePropertyTypes.String
                ),
                new(
                    "ParentHandle",
                    "Parent Handle",
                    NodePropertyTypes.String
                ),
                new(
                    "Type",
                    "Type",
                    NodePropertyTypes.String
                ),
                new(
                    "MimeType",
                    "Mime Type",
                    NodePropertyTypes.String
                ),
                new(
                    "IsLocked",
                    "Is Locked",
                    NodePropertyTypes.Bool
                ),
            };

            // Hits are sorted by Title, and every node is marked as having no children. IsLocked
            // is written as its Convert.ToString text, and a null result set gives an empty
            // sequence instead of a failure.
            var nodeItems = response.Value?.OrderBy(result => result.Title).Select(result => new Sdk.Service.Actions.Search.SearchNode()
            {
                Id = result.Handle,
                IsContainer = result.IsCollection,
                Name = result.Title,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "Title", result.Title },
                    { "Handle", result.Handle },
                    { "ParentHandle", result.ParentHandle },
                    { "Type", result.Type },
                    { "MimeType", result.MimeType },
                    { "IsLocked", Convert.ToString(result.IsLocked) }
                }
            }) ?? Enumerable.Empty<Sdk.Service.Actions.Search.SearchNode>();

            return Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Ok, nodeList, nodeItems));
        }
        catch (Exception ex)
        {
            // Any exception is logged in full but reported to the caller only by its message, with
            // Error status.
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new SearchNodesResult(Sdk.Service.StatusCodes.Error, ex.Message));
        }
        finally
        {
            connection?.Dispose();
        }
    }

    /// <summary>
    /// These values are persisted in the action settings, so renaming one would stop saved settings
    /// from matching in SearchTypeFromName.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";
    private const string SEARCH_TYPE = "SearchType";
    private const string SEARCH_TYPE_DOCUMENT = "Document";
    private const string SEARCH_TYPE_COLLECTION = "Collection";
    private const string SEARCH_TYPE_BOTH = "Document and Collection";

    /// <summary>
    /// The array order is the order the options appear in the Search Type list.
    /// </summary>
    private static readonly string[] SEARCH_TYPES =
    [
        SEARCH_TYPE_DOCUMENT,
        SEARCH_TYPE_COLLECTION,
        SEARCH_TYPE_BOTH
    ];

    private readonly Connector _connector = connector;
}

/// <summary>
/// Holds the parsed settings; SearchType keeps the raw list text, which callers check for empty or
/// unknown values.
/// </summary>
internal record DocumentAndCollectionSearchProviderSettings
{
    public string SearchType { get; init; }
    public int MaxResults { get; init; }
}
