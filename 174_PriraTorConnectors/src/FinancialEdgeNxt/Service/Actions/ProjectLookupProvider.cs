using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SkyApiGeneralLedger = Blackbaud.SkyApi.GeneralLedger;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    /// <summary>
    /// A lookup provider that calls the general ledger "Search Projects" API method to lookup project records.
    /// </summary>
    class ProjectLookupProvider : LookupProviderBase<SkyApiGeneralLedger.ProjectSummary>
    {

        #region defaults

        /// <summary>
        /// ProjectId is used both to display and to output, so both formats point to the same
        /// identifier.
        /// </summary>
        protected override string DefaultDisplayValueFormat => "{ProjectId} - {Description}";

        protected override string DefaultOutputValueFormat => "{ProjectId}";

        #endregion

        #region constructors

        public ProjectLookupProvider(Connector connector)
            : base(connector)
        {
        }

        #endregion

        #region operations

        /// <summary>
        /// The client is disposed when this method returns, which happens before the returned
        /// paging task finishes, so later pages run against a disposed client.
        /// </summary>
        protected override async Task<IEnumerable<SkyApiGeneralLedger.ProjectSummary>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
        {
            using (GeneralLedgerClient gl_client = Connector.CreateGeneralLedgerClient(context, connection_settings, client_authorisation))
            {
                // Pages through SearchProjectsAsync by offset and limit until max_results items
                // are gathered or the server runs out.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    SkyApiGeneralLedger.ApiCollectionOfProjectSummary projects_results = await gl_client.SearchProjectsAsync(offset, limit).ConfigureAwait(false);
                    // The server's total Count goes with each page so paging can stop when all
                    // records are read.
                    PageResult<SkyApiGeneralLedger.ProjectSummary> page_result = new PageResult<SkyApiGeneralLedger.ProjectSummary>(projects_results.Count, projects_results.Value);
                    return page_result;
                }, max_results);
            }
        }

        #endregion

    }
}
