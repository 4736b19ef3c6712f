/*
 * Acts as a search handler that lists the values of one numbered custom attribute, optionally
 * limited by a parent attribute name. AppendSettingDefinitions declares the number and parent
 * name, and LoadSettings reads them back inside Search. The search type offers a single Name field
 * with a Starts operator. Results become flat, non-container nodes whose property keys match the
 * columns from GetDisplayPropertiesAsync.
 */
using PriraTor.Connectors.iManageWork.Client.Extensions;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Actions;

class SearchCustomAttributes : ISearchHandler
{
    private const string CUSTOM_ATTRIBUTE_NUMBER = "CustomAttributeNumber";
    private const string PARENT_CUSTOM_ATTRIBUTE_NAME = "ParentCustomAttributeName";

    public void AppendSettingDefinitions(PriraTor.WebApps.Connectors.Sdk.ISettings action_settings)
    {
        action_settings.AddTextSetting(CUSTOM_ATTRIBUTE_NUMBER, "Custom attribute number",
            "Specify the custom attribute, between 1 and 30, to lookup",
            TextBoxValidations.NumbersOnly, defaultValue: "1");
        action_settings.AddTextSetting(PARENT_CUSTOM_ATTRIBUTE_NAME, "Restrict view using parent attribute name",
            "Filter customer attributes by parent value, or leave blank",
            defaultValue: "");
    }

    private CustomAttributesSearchSettings LoadSettings(PriraTor.WebApps.Connectors.Sdk.ISettings action_settings)
    {
        return new CustomAttributesSearchSettings
        {
            CustomAttributeNumber = action_settings[CUSTOM_ATTRIBUTE_NUMBER].ValueAsInt32(-1),
            ParentCustomAttributeName = action_settings[PARENT_CUSTOM_ATTRIBUTE_NAME].Value,
        };
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, IReadOnlyDatabasePropertyCache database_property_cache,
        PriraTor.WebApps.Connectors.Sdk.ISettings search_settings, CancellationToken cancellation_token)
    {
        var search_type = new SearchType("Custom Attributes", "Custom Attributes");
        // Name with Starts is the only filter offered; its value reaches Search as the first
        // filter.
        search_type.Fields.Add(new SearchField("Name", "Name", [FilterOperators.Starts]));

        return Task.FromResult(new GetSearchTypesResult(
            status_code: StatusCodes.OK,
            search_types: [search_type]));
    }

    /// <summary>
    /// Fixed columns that do not depend on the database property cache.
    /// </summary>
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
        PriraTor.WebApps.Connectors.Sdk.ISettings action_settings,
        int max_results,
        SearchQuery search_query,
        CancellationToken cancellation_token)
    {
        CustomAttributesSearchSettings settings = LoadSettings(action_settings);

        // Zero, negative numbers and the -1 fallback all end the search here with BAD_REQUEST and
        // no nodes, and SearchNodesAsync returns that result instead of any nodes.
        if (settings.CustomAttributeNumber <= 0)
        {
            context.Logger.LogWarning("Custom attribute number is required to lookup custom attributes");
            return (null, new SearchNodesResult(StatusCodes.BAD_REQUEST,
                "Custom attribute number is required to lookup custom attributes"));
        }

        // Only the first filter's value is sent, exactly as typed, without applying its operator;
        // any further filters are ignored, and with no filters the query is null.
        var search_params = new CustomsQueryParams
        {
            Query = search_query.Filters.FirstOrDefault()?.Value ?? null
        };

        ApiResponse<IList<Custom>> custom_attributes_result = await client.SearchCustomAttributesAsync(settings.CustomAttributeNumber,
            search_params, settings.ParentCustomAttributeName, cancellation_token).ConfigureAwait(false);

        IList<Custom> custom_attributes = custom_attributes_result.Data;

        // Nodes are sorted by description, which also becomes the node name. OrderBy and Select
        // are deferred, so sorting and mapping run when the nodes are enumerated. The Id and
        // Description keys match GetDisplayPropertiesAsync.
        return (custom_attributes.OrderBy(attribute => attribute.Description).Select(attribute => new SearchNode
        {
            Id = attribute.Id,
            IsContainer = false,
            Name = attribute.Description,
            HasChildren = false,
            Properties = new Dictionary<string, string>
            {
                { "Id", attribute.Id },
                { "Description", attribute.Description },
            },
        }), null);
    }
}
