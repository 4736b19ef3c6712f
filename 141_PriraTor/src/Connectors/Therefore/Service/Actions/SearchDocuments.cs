/*
 * Runs a document search for a single filter and returns the matches as flat, childless search
 * nodes. GetSearchTypesAsync offers one "Documents" type whose three field ids, Index, Content and
 * Both, later decide which parts of a document are searched. SearchNodesAsync parses the category
 * numbers from settings and logs on through the connector. It turns the first filter's operator
 * into a wildcard pattern and passes the pattern, the categories and the two flags from
 * GetSearchType to the client's SearchDocuments. Matches are sorted by title and exposed with Id
 * and Title properties, and failures, including exceptions, come back as an error
 * SearchNodesResult.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Therefore.Library;

namespace PriraTor.Connectors.Therefore.Service.Actions;

/// <summary>
/// Search Documents.
/// </summary>
internal class SearchDocuments : ISearch
{
    private const string SEARCH_CATEGORIES_DELIMITER = "|";
    private const string SEARCH_CATEGORIES = "SearchCategories";

    private const string SEARCH_TYPE_INDEX = "Index";
    private const string SEARCH_TYPE_CONTENT = "Content";
    private const string SEARCH_TYPE_BOTH = "Both";

    private readonly Connector _connector;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="connector">Connector instance.</param>
    public SearchDocuments(Connector connector)
    {
        _connector = connector;
    }

    /// <inheritdoc/>
    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        search_settings.AddTextSetting(SEARCH_CATEGORIES, "Categories to search under",
            "Enter the Categories to search under (separated by '|'), or leave blank for all", TextBoxValidations.None);
        return true;
    }

    private static SearchDocumentsSettings LoadSettings(ISettings action_settings)
    {
        // "3 | 5||" splits into "3 " and " 5" after the empty entries are dropped, and trimming
        // then gives 3 and 5. A blank setting yields an empty list rather than null. A
        // whitespace-only part such as in "3| |5" trims to "", and int.Parse throws on it, which
        // SearchNodesAsync catches because LoadSettings runs inside its try.
        var categories = action_settings[SEARCH_CATEGORIES].Value.Split([SEARCH_CATEGORIES_DELIMITER],
            StringSplitOptions.RemoveEmptyEntries);
        return new SearchDocumentsSettings
        {
            SearchCategories = categories.Select(x => int.Parse(x.Trim())).ToList(),
        };
    }


    /// <inheritdoc/>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        var documents = new SearchType("Documents", "Documents");
        // All three fields offer only Contains, and the field id, not the operator, is what varies
        // between them.
        documents.Fields.Add(new SearchField(SEARCH_TYPE_INDEX, SEARCH_TYPE_INDEX, FilterOperators.Contains));
        documents.Fields.Add(new SearchField(SEARCH_TYPE_CONTENT, SEARCH_TYPE_CONTENT, FilterOperators.Contains));
        documents.Fields.Add(new SearchField(SEARCH_TYPE_BOTH, SEARCH_TYPE_BOTH, FilterOperators.Contains));
        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Ok, [
            documents
        ]));
    }


    /// <inheritdoc/>
    public Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings,
        SearchQuery search_query, string? parent_id, CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(search_settings);
            var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
            if (result.Status != StatusCodes.Ok)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new SearchNodesResult(result.Status, new[] { "Error logging on" }.Concat(result.Errors)));
            }

            // Only the first filter is used. An empty filter list makes First throw, which the
            // catch below turns into an error result.
            var filter = search_query.Filters.First();
            // For example, Contains with "invoice" becomes "*invoice*", and StartsWith becomes
            // "invoice*".
            var exp = ApplyOperators(filter.Operator, filter.Value);
            var searchTypeFlags = GetSearchType(filter.FieldId);

            var searchResult =
                client.SearchDocuments(exp, settings.SearchCategories, searchTypeFlags.Index, searchTypeFlags.Content);
            if (!searchResult.Success)
            {
                return Task.FromResult(new SearchNodesResult(StatusCodes.Error, searchResult.ErrorMessage));
            }
            
            var searchProperties = new List<NodeProperty>();
            searchProperties.Add(new NodeProperty("Id", "Id", NodePropertyTypes.Text));
            searchProperties.Add(new NodeProperty("Title", "Title", NodePropertyTypes.Text));

            // A null Value produces an empty node list. DocNo serves as both the node Id and the
            // "Id" property, so two documents sharing a title keep distinct ids.
            var searchResults = searchResult.Value?.OrderBy(document => document.Title).Select(document => new SearchNode
            {
                Id = $"{document.DocNo}",
                IsContainer = false,
                Name = document.Title,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "Id", $"{document.DocNo}" },
                    { "Title", document.Title }
                }
            });

            return Task.FromResult(new SearchNodesResult(
                StatusCodes.Ok,
                searchProperties,
                searchResults ?? Enumerable.Empty<SearchNode>()));
        }
        catch(Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new SearchNodesResult(StatusCodes.Error, ex.Message));
        }
    }

    /// <summary>
    /// Any unrecognised field id falls back to an index-only search, the same as "Index".
    /// </summary>
    private static (bool Index, bool Content) GetSearchType(string search_type)
    {
        return search_type switch
        {
            SEARCH_TYPE_INDEX => (true, false),
            SEARCH_TYPE_CONTENT => (false, true),
            SEARCH_TYPE_BOTH => (true, true),
            _ => (true, false)
        };
    }

    /// <summary>
    /// Equals and any operator not listed pass the text through unchanged, so no wildcards are
    /// added.
    /// </summary>
    private static string ApplyOperators(FilterOperators filter, string exp)
    {
        return filter switch
        {
            FilterOperators.Contains => $"*{exp}*",
            FilterOperators.StartsWith => $"{exp}*",
            FilterOperators.EndsWith => $"*{exp}",
            FilterOperators.Equals => exp,
            _ => exp
        };
    }
}

/// <summary>
/// Holds the parsed category numbers. LoadSettings always sets the list, possibly empty, so the
/// null case never comes from it.
/// </summary>
internal record SearchDocumentsSettings
{
    /// <summary>
    /// Category numbers to search under
    /// </summary>
    public List<int>? SearchCategories { get; init; }
}
