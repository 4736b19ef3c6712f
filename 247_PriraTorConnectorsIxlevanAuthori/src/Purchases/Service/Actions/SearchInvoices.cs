/*
 * Offers invoices as a searchable node type and runs invoice searches through the accounts-payable
 * client. GetSearchTypesAsync describes a single "Invoice" search type whose fields are built from
 * the NODE_PROPERTIES table. SearchNodesAsync forwards an already built OData query to the client
 * and turns each returned invoice into a leaf node whose properties use the same keys as that
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.ObjectModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions;

internal class SearchInvoices : ISearchHandler
{
    /// <summary>
    /// Keyed by property id; each entry becomes a search field in GetSearchTypesAsync and is
    /// returned as the property list with every search result, matching the keys written into each
    /// node's Properties below.
    /// </summary>
    public static readonly Dictionary<string, NodeProperty> NODE_PROPERTIES = new()
    {
        {
            "CreditorId",
            new NodeProperty("CreditorId", "Creditor ID", NodePropertyTypes.Number)
        },
        {
            "InvoiceReference",
            new NodeProperty("InvoiceReference", "Invoice Number", NodePropertyTypes.Text)
        }
    };

    public Dictionary<string, NodeProperty> NodeProperties => NODE_PROPERTIES;

    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings search_settings,
        CancellationToken cancellation_token)
    {
        var search_type = new SearchType("Invoice", "Invoice");

        // The filter operators offered for each field are chosen from the property's type, so
        // CreditorId gets number filters and InvoiceReference gets text filters.
        var fields = NODE_PROPERTIES.Values.Select(x => new SearchField(x.Id, x.DisplayName, SearchAction.GetFiltersFromType(x.Type)));
        search_type.Fields.AddRange(fields);

        return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new[] { search_type }));
    }

    public async Task<SearchNodesResult> SearchNodesAsync(
        IContext context,
        AccountsPayableOcrClient client,
        SearchSettings settings,
        ODataQuery odata_query,
        CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Invoices");

        // Filter, ordering, page size and offset are passed straight through from the OData query,
        // so no filtering or paging happens locally.
        var response = await client.GetInvoicesAsync(
            odata_query.Filter,
            odata_query.OrderBy,
            odata_query.Top,
            odata_query.Skip).ConfigureAwait(false);

        // A null response and any non-success status are handled alike: the search completes with
        // exceptions, carrying the server's errors or, when it sent none, the single message
        // "Query error".
        if (response == null ||
            response.Status != ApiResponseListOfInvoiceDataStatus.Success)
        {
            return new SearchNodesResult(StatusCodes.CompletedWithExceptions, response?.Errors ?? new List<string> { "Query error" });
        }

        var node_properties = NODE_PROPERTIES.Values.ToList();
        // A null result list gives an empty node list instead of a failure; each id joins creditor
        // and reference with a colon, so creditor 42 and reference INV-7 give "42:INV-7".
        var nodes = response.Result?.Select(invoice => new
            SearchNode()
            {
                Id = $"{invoice.CreditorId}:{invoice.InvoiceReference}",
                IsContainer = false,
                Name = invoice.InvoiceReference,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "CreditorId", $"{invoice.CreditorId}" },
                    { "InvoiceReference", invoice.InvoiceReference }
                }
            }).ToList() ?? [];

        return new SearchNodesResult(
            StatusCodes.Success,
            node_properties,
            nodes);
    }
}
