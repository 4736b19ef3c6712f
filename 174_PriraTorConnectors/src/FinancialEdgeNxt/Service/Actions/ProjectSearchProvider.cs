/*
 * Supplies the project form of the shared search provider: project summaries from the general
 * ledger client are listed by project id and description. The same project id is both the output
 * field and, through nameof, each node's identifier.
 */
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Blackbaud.SkyApi.GeneralLedger;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;

class ProjectSearchProvider : SearchProviderBase<ProjectSummary>
{
    protected override string SearchTypeName => "Project";

    protected override string[] DefaultDisplayFields => ["ProjectId", "Description"];

    protected override string[] DefaultOutputFields => ["ProjectId"];

    protected override string EntityIdPropertyName => nameof(ProjectSummary.ProjectId);

    public ProjectSearchProvider(Connector connector) : base(connector)
    {
    }

    protected override async Task<IEnumerable<ProjectSummary>> SearchItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, string search_text, int max_results)
    {
        using var client = Connector.CreateGeneralLedgerClient(context, connection_settings, client_authorisation);
        return await CollectionUtil.GetAllAsync(async (offset, limit) =>
        {
            // Each callback call fetches one slice at the given offset and limit for the same
            // search text, then wraps the reported count with the returned items.
            var result = await client.SearchProjectsAsync(offset, limit, search_text).ConfigureAwait(false);
            return new PageResult<ProjectSummary>(result.Count, result.Value);
        }, max_results).ConfigureAwait(false);
    }
}
