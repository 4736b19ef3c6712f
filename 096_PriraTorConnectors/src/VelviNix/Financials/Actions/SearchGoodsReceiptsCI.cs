/*
 * Provides the goods receipt search that goes through the client's CI list call, with a different
 * field set: four searchable fields and seven output columns. It follows the same flow as the
 * other search handlers. One optional endpoint-suffix setting becomes the request options, and a
 * single definition list drives both the advertised search type and the query conversion. Each
 * result is then flattened into a string dictionary whose keys must match the ids of the columns
 * built by MakeSearchNodeProperties.
 */
#region CR058370 New action - Search Goods Receipts

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using Microsoft.Extensions.Logging;
// ReSharper disable PossibleMultipleEnumeration

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
    internal class SearchGoodsReceiptsCI : ISearchHandler<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields,global::VelviNix.FinancialsApis.IGoodsReceiptDetailsCI>
    {
        /// <summary>
        /// Key of the setting registered in AddSettingsDefinitions and read in LoadRequestOptions;
        /// both places must use this constant.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

     
        /// <summary>
        /// Seven output names. ALL filters requested display fields, and each name must match a
        /// dictionary key in MakeSearchNodes and the id of a NodeProperty below, or the column
        /// shows no value.
        /// </summary>
        private static class Properties
        {
            public const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
            public const string RECEIPT_DATE = "ReceiptDate";
            public const string RECEIPT_STATUS = "ReceiptStatus";
            public const string RECEIPT_USER_NAME = "ReceiptUserName";
            public const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = "TotalReceiptIncludingBaseAmount";
            public const string LOCATION_CODE = "LocationCode";
            public const string BACK_ORDER_NUMBER = "BackOrderNumber";

            public static readonly HashSet<string> ALL = new()
            {
                PURCHASE_ORDER_NUMBER,
                RECEIPT_STATUS,
                TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                RECEIPT_DATE,
                RECEIPT_USER_NAME,
                LOCATION_CODE,
                BACK_ORDER_NUMBER
            };
        }
        
       
        
        /// <summary>
        /// Registers the only setting this handler reads; leaving it empty makes LoadRequestOptions
        /// send a null suffix.
        /// </summary>
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix",
                                               "Customise the suffix to be used to query Goods Receipts Ci API endpoint, or leave blank to use the default");
        }

        /// <summary>
        /// Four equality-only search fields, mapped by id to members of the CI search enum. The
        /// amount gets the currency formatter. Because GetSearchTypesAsync and LoadSearchParams
        /// both read this list, an entry added here is advertised and convertible at once.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields>> _searchFieldDefinitions=
            new[]
                {
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields>
                        ("PurchaseOrderNumber", "Purchase Order Number", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields.PurchaseOrderNumber),
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields>
                        ("LocationCode", "Location Code", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields.LocationCode),
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields>
                        ("TotalReceiptIncludingBaseAmount", "Total Receipt Amount", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields.TotalReceiptIncludingBaseAmount, SearchValueFormatters.Currency),
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields>
                        ("BackOrderNumber", "Back Order Number", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields.BackOrderNumber)
                };

        
        /// <summary>
        /// Produces a single search type with id "GoodsReceipts", holding one field per definition
        /// in list order. It returns a completed task, so the cancellation token is never checked.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
        {
            var type = new SearchType("GoodsReceipts", "Goods Receipts");

            foreach (var def in _searchFieldDefinitions)
                type.Fields.Add(new SearchField(def.Id, def.DisplayName, def.Operators, def.DefaultValue));
            
            var result=new GetSearchTypesResult(StatusCodes.Success, new SearchType[] { type });

            return Task.FromResult(result);
        }

        public global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
        {
            // Builds the search expression from the caller's query using the same definitions
            // advertised above.
            return search_query.ToSearchExpression(_searchFieldDefinitions);
        }

        public global::VelviNix.FinancialsApis.RequestOptions LoadRequestOptions(ISettings settings)
        {
            // Only a null or empty value is turned into a null suffix. Whitespace or any other
            // text is sent unchanged.
            string apiEndpointSuffix = null;
            if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
                apiEndpointSuffix = settings[API_ENDPOINT_SUFFIX].Value;

            return new global::VelviNix.FinancialsApis.RequestOptions
            {
                ApiEndpointSuffix = apiEndpointSuffix
            };
        }

        public global::VelviNix.FinancialsApis.IApiCollection<global::VelviNix.FinancialsApis.IGoodsReceiptDetailsCI> ExecuteSearchAsync(IContext context, global::VelviNix.FinancialsApis.IFinancialsClient client, global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptCISearchFields> search_expression, global::VelviNix.FinancialsApis.RequestOptions request_options)
        {
            // Logs, then returns the collection from the client's CI search call without
            // enumerating it.
            context.Logger.LogInformation($"Searching goods receipts list");
            return client.SearchGoodsReceiptListCIAsync(search_expression, request_options);
        }

        /// <summary>
        /// Builds one node per result, in input order, and fills all seven keys whichever columns
        /// were requested.
        /// </summary>
        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<global::VelviNix.FinancialsApis.IGoodsReceiptDetailsCI> selected_items, IEnumerable<NodeProperty> properties)
        {
            var list = new SearchNodeList();

            foreach (var item in selected_items)
            {
                // Id and Name are both the purchase order number and have no fallback, so a null
                // number yields a null Id. The amount uses the invariant culture, so 1234.5 stays
                // "1234.5" in any locale. BackOrderNumber is formatted by string interpolation,
                // which turns a null into an empty string. The keys must stay distinct, because
                // the initializer throws on a duplicate.
                var node = new SearchNode
                {
                    Id = item.PurchaseOrderNumber,
                    Name = item.PurchaseOrderNumber,
                    Properties = new Dictionary<string, string>
                    {
                        {"PurchaseOrderNumber",item.PurchaseOrderNumber},
                        {"ReceiptStatus",item.ReceiptStatus},
                        {"TotalReceiptIncludingBaseAmount",item.TotalReceiptIncludingBaseAmount.ToString(CultureInfo.InvariantCulture)},
                        {"ReceiptDate",item.ReceiptDate},
                        {"ReceiptUserName",item.ReceiptUserName},
                        {"LocationCode",item.LocationCode},
                        {"BackOrderNumber",$"{item.BackOrderNumber}"}
                        
                    }

                };

                list.Add(node);
            }

            return list;
        }

        

        /// <summary>
        /// Null or empty display fields select every name in ALL. Otherwise the caller's names keep
        /// their order, names not in ALL are dropped and repeats are kept. For example,
        /// ["LocationCode","X","LocationCode"] gives two Location Code columns.
        /// </summary>
        public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields, LocalisationHelper localisation)
        {
            var result = new List<NodeProperty>();
            var fields = new List<string>();

            if (display_fields is null || !display_fields.Any())
                fields.AddRange(Properties.ALL);
            else
                fields.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));

            foreach (var field in fields)
            {
                // Each of the seven names in ALL has a case, so filtered input never reaches the
                // default branch.
                switch (field)
                {
                    case Properties.PURCHASE_ORDER_NUMBER:
                        result.Add(new NodeProperty("PurchaseOrderNumber", "Purchase Order Number", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_STATUS:
                        // Receipt status is a Choice; the amount and back order number are Number;
                        // the rest, including the receipt date, are String.
                        result.Add(new NodeProperty("ReceiptStatus", "Receipt Status", NodePropertyTypes.Choice));
                        break;
                    case Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT:
                        result.Add(new NodeProperty("TotalReceiptIncludingBaseAmount", "Total Receipt Including Base Amount", NodePropertyTypes.Number));
                        break;
                    case Properties.RECEIPT_DATE:
                        result.Add(new NodeProperty("ReceiptDate", "Receipt Date", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_USER_NAME:
                        result.Add(new NodeProperty("ReceiptUserName", "Receipt User Name", NodePropertyTypes.String));
                        break;
                    case Properties.LOCATION_CODE:
                        result.Add(new NodeProperty("LocationCode", "Location Code", NodePropertyTypes.String));
                        break;
                    case Properties.BACK_ORDER_NUMBER:
                        result.Add(new NodeProperty("BackOrderNumber", "Back Order Number", NodePropertyTypes.Number));
                        break;
                    default:
                        break;
                }
            }
            return result;
        }
    }
}

#endregion
