/*
 * Runs an advanced search against one fixed OData endpoint. It copies the filter, ordering and
 * paging from the incoming query into the client's query options and returns the objects the
 * client yields.
 */
using Ixlevan.AuthorityAltitude.WebApi;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

namespace PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;

internal class ModuleEndpointSearchHandler : IAdvancedSearchHandler
{
    private readonly ODataQueryClient _client;
    private readonly string _endpointPath;

    public ModuleEndpointSearchHandler(ODataQueryClient client, string endpoint_path)
    {
        _client = client;
        _endpointPath = endpoint_path;
    }

    public async Task<IEnumerable<Newtonsoft.Json.Linq.JObject>> ExecuteAsync(ODataQuery odata_query, CancellationToken cancellation_token)
    {
        var odata_query_options = new ODataQueryOptions()
        {
            Filter = odata_query.Filter,
            OrderBy = odata_query.OrderBy,
            Skip = odata_query.Skip,
            Top = odata_query.Top,
        };

        // The token goes straight to the client, and nothing here catches a failure, so exceptions
        // reach the caller.
        var results = await _client.QueryAsync(_endpointPath, odata_query_options, cancellation_token);

        return results.Result;
    }
}
