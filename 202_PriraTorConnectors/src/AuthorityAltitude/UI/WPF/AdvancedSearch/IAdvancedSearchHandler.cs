using Newtonsoft.Json.Linq;
using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

/// <summary>
/// Written for the build: the search the advanced search dialog runs (an OData query against one endpoint, each row a
/// JSON object); NameAddressSearchHandler and ModuleEndpointSearchHandler implement it.
/// </summary>
internal interface IAdvancedSearchHandler
{
    Task<IEnumerable<JObject>> ExecuteAsync(ODataQuery odata_query, CancellationToken cancellation_token);
}

/// <summary>
/// Written for the build: how the advanced search treats a field's value (text, or a whole number).
/// </summary>
internal enum FieldDataTypes
{
    String,
    Integer,
}
