/*
 * Supplies general ledger projects as lookup items by paging through SearchProjectsAsync with a
 * general ledger client, passing maxResults to CollectionUtil.GetAllAsync and letting the base
 * class format each project summary.
 */
using Blackbaud.SkyApi.GeneralLedger;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions;

internal class ProjectLookupProvider(Connector connector) : LookupProviderBase<ProjectSummary>(connector)
{
    /// <summary>
    /// A project with ProjectId P100 and Description Roof shows as P100 - Roof and outputs P100.
    /// </summary>
    protected override string DefaultDisplayValueFormat => "{ProjectId} - {Description}";
    protected override string DefaultOutputValueFormat => "{ProjectId}";

    protected override async Task<IEnumerable<ProjectSummary>> LookupItemsAsync(IContext context, ISettings connectionSettings,
        ClientAuthorisation clientAuthorisation, ISettings lookupSettings, int maxResults)
    {
        using var generalLedgerClient = Connector.CreateGeneralLedgerClient(context, connectionSettings, clientAuthorisation);
        
        // Awaited, so the using declaration disposes the client only after the last page.
        return await CollectionUtil.GetAllAsync(
            async (offset, limit) =>
            {
                var response = await generalLedgerClient.SearchProjectsAsync(offset, limit).ConfigureAwait(false);
                // Each page is reported as the response's Count together with its Value items.
                return new PageResult<ProjectSummary>(response.Count, response.Value);
            }, maxResults);
    }
}
