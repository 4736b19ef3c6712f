/*
 * Acts as a search handler that lists document classes, or those under a configured parent class
 * name. AppendSettingDefinitions stores the parent name as a setting, and Search reads it back.
 * Search then sends the first filter's value to SearchClassesAsync and maps each class to a flat
 * node sorted by description. GetSearchTypesAsync and GetDisplayPropertiesAsync return fixed
 * values that line up with those nodes.
 */
using PriraTor.Connectors.iManageWork.Client.Extensions;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using Microsoft.Extensions.Logging;
using ISettings = PriraTor.WebApps.Connectors.Sdk.ISettings;

namespace PriraTor.Connectors.iManageWork.Actions;

class SearchDocumentClasses : ISearchHandler
{
    private const string PARENT_DOCUMENT_CLASS_NAME = "ParentDocumentClassName";

    public void AppendSettingDefinitions(ISettings action_settings)
    {
        action_settings.AddTextSetting(PARENT_DOCUMENT_CLASS_NAME, "Parent document class name",
            "Enter the name of the parent class to get sub classes, or leave blank",
            defaultValue: "");
    }

    private DocumentClassesSearchSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentClassesSearchSettings
        {
            ParentDocumentClassName = action_settings[PARENT_DOCUMENT_CLASS_NAME].Value,
        };
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache,
        ISettings search_settings, CancellationToken cancellation_token)
    {
        var search_type = new SearchType("Document Classes", "Document Classes");
        // This single Name field with Starts supplies the value that Search sends as its query.
        search_type.Fields.Add(new SearchField("Name", "Name", [FilterOperators.Starts]));

        return Task.FromResult(new GetSearchTypesResult(
            status_code: StatusCodes.OK,
            search_types: [search_type]));
    }

    public Task<IEnumerable<NodeProperty>> GetDisplayPropertiesAsync(IReadOnlyDatabasePropertyCache database_property_cache, CancellationToken cancellation_token)
    {
        return Task.FromResult<IEnumerable<NodeProperty>>([
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("Description", "Description", NodePropertyTypes.String)
        ]);
    }

    public async Task<(IEnumerable<SearchNode> Nodes, SearchNodesResult Result)> Search(
        IContext context,
        IRestClient client,
        ISettings action_settings,
        int max_results,
        SearchQuery search_query,
        CancellationToken cancellation_token)
    {
        DocumentClassesSearchSettings settings = LoadSettings(action_settings);

        // Only the first filter's value is used, without its operator; with no filters the query
        // is null.
        var search_params = new ClassesQueryParams
        {
            Query = search_query.Filters.FirstOrDefault()?.Value ?? null
        };

        IEnumerable<Class> classes;
        ApiResponse<System.Collections.Generic.IList<Class>> classes_result;

        // Both branches make the same call and differ only in the parent argument: a null or empty
        // name is sent as "", and any other name is sent unchanged.
        if (string.IsNullOrEmpty(settings.ParentDocumentClassName))
        {
            classes_result =  await client.SearchClassesAsync(search_params, "",
                cancellation_token).ConfigureAwait(false);
            classes = classes_result.Data;
        }
        else
        {
            classes_result = await client.SearchClassesAsync(search_params, settings.ParentDocumentClassName,
            cancellation_token).ConfigureAwait(false);
            classes = classes_result.Data;
        }

        // Description is both the sort key and the node name, and the Id and Description keys
        // match GetDisplayPropertiesAsync. The deferred OrderBy and Select run only when the
        // caller enumerates the nodes.
        return (classes.OrderBy(document_class => document_class.Description).Select(document_class => new SearchNode
        {
            Id = document_class.Id,
            IsContainer = false,
            Name = document_class.Description,
            HasChildren = false,
            Properties = new Dictionary<string, string>
            {
                { "Id", document_class.Id},
                { "Description", document_class.Description },
            },
        }), null);
    }
}
