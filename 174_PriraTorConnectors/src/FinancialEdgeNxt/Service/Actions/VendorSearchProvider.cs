/*
 * Searches accounts payable vendors by free text. CollectionUtil.GetAllAsync drives the paging: it
 * calls the lambda with offset and limit values and is given max_results. Each call passes the
 * search text to ListVendorsAsync. Matches are displayed by VendorName and CustomerNumber and
 * output as VendorId.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service.Authorisation;


namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;

class VendorSearchProvider : SearchProviderBase<VendorSummary>
{
    protected override string SearchTypeName => "Vendor";
    protected override string[] DefaultDisplayFields => ["VendorName", "CustomerNumber"];
    protected override string[] DefaultOutputFields => ["VendorId"];
    protected override string EntityIdPropertyName => "VendorId";

	public VendorSearchProvider(Connector connector): base(connector)
	{
	}

    protected override async Task<IEnumerable<VendorSummary>> SearchItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, string search_text, int max_results)
    {
        using SkyApi.AccountsPayableClient client = Connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation);
            
        // Awaiting here keeps the using-declared client alive until every page request in the
        // lambda has finished. Returning the task without awaiting it would dispose the client too
        // early.
        return await CollectionUtil.GetAllAsync<VendorSummary>(async (offset, limit) =>
        {
            var response = await client.ListVendorsAsync(offset, limit, search_text, null, null, null, null, null, null, null).ConfigureAwait(false);

            // Each page hands GetAllAsync the response's Count together with its Value items.
            return new PageResult<VendorSummary>(response.Count, response.Value);

        }, max_results).ConfigureAwait(false);
    }
}
