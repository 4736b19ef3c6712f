/*
 * Supplies the creditor search that SearchAction runs. It holds a fixed map of nine creditor
 * fields, builds one Creditor search type from that map, and makes the API call that fetches
 * creditor category sites. SearchAction reads NodeProperties to decide which filters to keep. The
 * same keys therefore serve as filter property names, as search field ids and as the property keys
 * of each result node.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System.Linq;
using static PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions.SearchAction;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    internal class SearchCreditors : ISearchHandler
    {

        /// <summary>
        /// The type picks both the operators a field offers and how its filter value is parsed.
        /// CreditorId, CategoryCode and SiteNumber get numeric parsing; the other six are compared
        /// as text.
        /// </summary>
        public static readonly Dictionary<string, NodeProperty> NODE_PROPERTIES =
            new Dictionary<string, NodeProperty>
            {
                { "ActiveFlag", new NodeProperty( "ActiveFlag", "Active", NodePropertyTypes.String ) },
                { "AbnGstRegistered", new NodeProperty( "AbnGstRegistered", "Abn Gst Registered", NodePropertyTypes.String ) },
                { "AbnNonGstRegistered", new NodeProperty( "AbnNonGstRegistered", "Abn Non Gst Registered", NodePropertyTypes.String ) },
                { "CreditorId", new NodeProperty( "CreditorId", "Creditor Id", NodePropertyTypes.Int ) },
                { "CategoryCode", new NodeProperty( "CategoryCode", "Category Code", NodePropertyTypes.Int ) },
                { "SiteNumber", new NodeProperty( "SiteNumber", "Site Number", NodePropertyTypes.Int ) },
                { "CreditorName", new NodeProperty( "CreditorName", "Creditor Name", NodePropertyTypes.String ) },
                { "BankBsbNumber", new NodeProperty( "BankBsbNumber", "Bank Bsb Number", NodePropertyTypes.String ) },
                { "BankAccountNumber", new NodeProperty( "BankAccountNumber", "Bank Account Number", NodePropertyTypes.String ) },
            };

        public Dictionary<string, NodeProperty> NodeProperties => NODE_PROPERTIES;

        public Task<GetSearchTypesResult> GetSearchTypesAsync( IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token )
        {
            var search_type = new SearchType( "Creditor", "Creditor" );

            // Per GetFiltersFromType, the six String fields each get nine operators and the three
            // Int fields get six.
            IEnumerable<SearchField> fields = NODE_PROPERTIES.Values.Select( x => new SearchField( x.Id, x.DisplayName, GetFiltersFromType(x.Type) ) );

            search_type.Fields.AddRange( fields );

            // Completes synchronously; no API call is made here.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Ok, new[] { search_type }));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, AccountsPayableOcrClient client, SearchSettings settings, OData.ODataQuery odata_query, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching creditor category sites");

            // Filter, order, top and skip are passed straight from the built query, and
            // QueryConvert sets only Filter and Top.
            var result = await client.GetCreditorCategorySitesAsync( odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip ).ConfigureAwait( false );

            // A null response or any status other than Success becomes an error result that
            // carries the API's errors, or "Query error" when the API sent none.
            if ( result?.Status != ApiResponseListOfCreditorCategorySiteDataStatus.Success )
                return new SearchNodesResult(StatusCodes.Error, result?.Errors ?? new List<string>() { "Query error" });

            // The full field list is returned alongside the nodes on every successful search.
            var fields = NODE_PROPERTIES.Values.ToList();

            // Each row becomes one leaf node whose id is the creditor id as text, and a null
            // Result gives an empty node list rather than an error. The property keys repeat those
            // of NODE_PROPERTIES and must stay in step with them.
            var nodes = result.Result?.Select( creditor => new SearchNode
            {
                Id = $"{creditor.CreditorId}",
                Name = creditor.CreditorName,
                Properties = new Dictionary<string, string>
                {
                    { "ActiveFlag", creditor.ActiveFlag },
                    { "AbnGstRegistered", creditor.AbnGstRegistered },
                    { "AbnNonGstRegistered", creditor.AbnNonGstRegistered },
                    { "CreditorId", $"{creditor.CreditorId}" },
                    { "CategoryCode", $"{creditor.CategoryCode}" },
                    { "SiteNumber", $"{creditor.SiteNumber}" },
                    { "CreditorName", creditor.CreditorName },
                    { "BankBsbNumber", creditor.BankBsbNumber },
                    { "BankAccountNumber", creditor.BankAccountNumber },
                },
                IsContainer = false,
                HasChildren = false
            } ).ToList() ?? new List<SearchNode>();

            return new SearchNodesResult(StatusCodes.Ok, fields, nodes);
        }

    }
}
