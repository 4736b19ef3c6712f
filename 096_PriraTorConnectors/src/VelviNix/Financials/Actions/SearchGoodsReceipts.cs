/*
 * Exposes a goods receipt search to the connector SDK. AddSettingsDefinitions and
 * LoadRequestOptions share one optional endpoint-suffix setting. The search field definitions feed
 * both the search type advertised by GetSearchTypesAsync and the query conversion in
 * LoadSearchParams, so both always use the same fields. ExecuteSearchAsync passes the converted
 * expression and options to the financials client. MakeSearchNodeProperties describes the output
 * columns and MakeSearchNodes flattens each result into a string dictionary, and both are tied
 * together by the names in Properties.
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
    internal class SearchGoodsReceipts : ISearchHandler<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields, global::VelviNix.FinancialsApis.IGoodsReceiptDetails>
    {
        /// <summary>
        /// Key of the text setting registered in AddSettingsDefinitions and read back in
        /// LoadRequestOptions; both must use this same constant.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

        /// <summary>
        /// Names of the output properties a node can carry. ALL is the filter
        /// MakeSearchNodeProperties applies to requested display fields. Each name must equal a
        /// dictionary key written in MakeSearchNodes and the id of the matching NodeProperty, or a
        /// requested column will not line up with node values.
        /// </summary>
        private class Properties
        {
            public const string APPROVAL_DATE = "ApprovalDate";
            public const string APPROVAL_USER_ID = "ApprovalUserId";
            public const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
            public const string PURCHASE_RECEIPT_NUMBER = "PurchaseReceiptNumber";
            /// <summary>
            /// This name ends with a space, and the node dictionary key and the NodeProperty id are
            /// spelled the same way, so a caller asking for this display field must send the
            /// trailing space. Changing only one of the three breaks the match. The search field id
            /// "PurchasingSystem" below is a separate string without the space.
            /// </summary>
            public const string PURCHASING_SYSTEM = "PurchasingSystem ";
            public const string RECEIPT_DATE = "ReceiptDate";
            public const string RECEIPT_STATUS = "ReceiptStatus";
            public const string RECEIPT_USER_NAME = "ReceiptUserName";
            public const string REFERENCE_1 = "Reference1";
            public const string REFERENCE_2 = "Reference2";
            public const string TOTAL_NUMBER_LINES = "TotalNumberLines";
            public const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = "TotalReceiptIncludingBaseAmount";

            /// <summary>
            /// Holds twelve names, and each has a case in MakeSearchNodeProperties, so any name
            /// that passes this filter produces a column.
            /// </summary>
            public static readonly HashSet<string> ALL = new()
            {
                PURCHASE_RECEIPT_NUMBER,
                PURCHASE_ORDER_NUMBER,
                PURCHASING_SYSTEM,
                RECEIPT_STATUS,
                TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                RECEIPT_DATE,
                RECEIPT_USER_NAME,
                REFERENCE_1,
                REFERENCE_2,
                APPROVAL_DATE,
                APPROVAL_USER_ID,
                TOTAL_NUMBER_LINES
            };
        }

        /// <summary>
        /// Registers the only setting this handler reads; an empty value makes LoadRequestOptions
        /// send no suffix.
        /// </summary>
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix",
                                               "Customise the suffix to be used to query Goods Receipts API endpoint, or leave blank to use the default");
        }

        /// <summary>
        /// Only these three fields can be searched, and each allows equality only. The first
        /// argument is the field id callers use and the last maps it to the API enum member. The
        /// amount field also gets the currency formatter. Because GetSearchTypesAsync and
        /// LoadSearchParams both read this list, an added entry becomes both visible and
        /// convertible.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields>> _searchFieldDefinitions=
            new[]
                {
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields>
                        ("PurchaseOrderNumber", "Purchase Order Number", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields.PurchaseOrderNumber),
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields>
                        ("PurchasingSystem", "Purchasing System", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields.PurchasingSystem),
                    new SearchFieldDefinition<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields>
                        ("TotalReceiptIncludingBaseAmount", "Total Receipt Amount (Including Base Amount)", SearchFieldOperators.EqualsOnly, global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields.TotalReceiptIncludingBaseAmount, SearchValueFormatters.Currency),
                };

        /// <summary>
        /// Builds one search type with one field per definition, in list order, and returns an
        /// already completed task, so the work is synchronous and the cancellation token is never
        /// checked.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
        {
            var type = new SearchType("GoodsReceipts", "Goods Receipts");

            foreach (var def in _searchFieldDefinitions)
                type.Fields.Add(new SearchField(def.Id, def.DisplayName, def.Operators,def.DefaultValue));


            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new SearchType[] { type }));
        }

        /// <summary>
        /// Converts the caller's query into the API search expression, using the same definitions
        /// that GetSearchTypesAsync advertised.
        /// </summary>
        public global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
        {
            return search_query.ToSearchExpression(_searchFieldDefinitions);
        }

        public global::VelviNix.FinancialsApis.RequestOptions LoadRequestOptions(ISettings settings)
        {
            // A null or empty setting leaves the suffix null. Any other value, including one made
            // only of spaces, is passed through unchanged.
            string apiEndpointSuffix = null;
            if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
                apiEndpointSuffix = settings[API_ENDPOINT_SUFFIX].Value;

            return new global::VelviNix.FinancialsApis.RequestOptions
            {
                ApiEndpointSuffix = apiEndpointSuffix
            };
        }

        public global::VelviNix.FinancialsApis.IApiCollection<global::VelviNix.FinancialsApis.IGoodsReceiptDetails> ExecuteSearchAsync(IContext context, global::VelviNix.FinancialsApis.IFinancialsClient client, global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields> search_expression, global::VelviNix.FinancialsApis.RequestOptions request_options)
        {
            // Logs before handing the expression and options to the client. The client produces
            // the returned collection, and it is not enumerated here.
            context.Logger.LogInformation($"Searching goods receipts list");
            return client.SearchGoodsReceiptListAsync(search_expression, request_options);
        }

        /// <summary>
        /// Builds one node per result, in input order. Each node's Properties hold all twelve
        /// values as strings, keyed by the names in Properties, whichever columns were requested.
        /// </summary>
        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<global::VelviNix.FinancialsApis.IGoodsReceiptDetails> selected_items, IEnumerable<NodeProperty> properties)
        {
            var list = new SearchNodeList();

            foreach (var item in selected_items)
            {
                // Id falls back to an empty string when the receipt number is null, while Name
                // interpolates null as nothing and gives "Goods Receipt ". The amount and line
                // count use the invariant culture, so 1234.5 is written "1234.5" in any locale.
                // Other values go in as they are and may be null, which the dictionary accepts.
                // The keys must stay distinct, because the initializer throws on a duplicate.
                var node = new SearchNode
                {
                    Id = item.PurchaseReceiptNumber ?? "",
                    Name = $"Goods Receipt {item.PurchaseReceiptNumber}",
                    Properties = new Dictionary<string, string>
                    {
                        {"PurchaseReceiptNumber",item.PurchaseReceiptNumber},
                        {"PurchaseOrderNumber",item.PurchaseOrderNumber},
                        {"PurchasingSystem ",item.PurchasingSystem},
                        {"ReceiptStatus",item.ReceiptStatus},
                        {"TotalReceiptIncludingBaseAmount",item.TotalReceiptIncludingBaseAmount.ToString(CultureInfo.InvariantCulture)},
                        {"ReceiptDate",item.ReceiptDate},
                        {"ReceiptUserName",item.ReceiptUserName},
                        {"Reference1",item.Reference1},
                        {"Reference2",item.Reference2},
                        {"ApprovalDate",item.ApprovalDate},
                        {"ApprovalUserId",item.ApprovalUserId},
                        {"TotalNumberLines",item.TotalNumberLines.ToString(CultureInfo.InvariantCulture)}
                    }

                };

                list.Add(node);
            }

            return list;
        }

        /// <summary>
        /// With null or empty display fields, every name in ALL is used. Otherwise requested names
        /// keep the caller's order, unknown ones are dropped and repeats are kept. For example,
        /// ["ReceiptDate","Foo","ReceiptDate"] yields two Receipt Date columns.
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
                // Every name in ALL has a case here, so after the filter above, the default branch
                // is not reached.
                switch (field)
                {
                    case Properties.PURCHASE_RECEIPT_NUMBER:
                        result.Add(new NodeProperty("PurchaseReceiptNumber", "Purchase Receipt Number", NodePropertyTypes.String));
                        break;
                    case Properties.PURCHASE_ORDER_NUMBER:
                        result.Add(new NodeProperty("PurchaseOrderNumber", "Purchase Order Number", NodePropertyTypes.String));
                        break;
                    case Properties.PURCHASING_SYSTEM:
                        result.Add(new NodeProperty("PurchasingSystem ", "Purchasing System", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_STATUS:
                        // Receipt status is offered as a Choice and the amount and line count as
                        // Number. Everything else is String, including both dates, which arrive
                        // from the API as text.
                        result.Add(new NodeProperty("ReceiptStatus", "Receipt Status", NodePropertyTypes.Choice));
                        break;
                    case Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT:
                        result.Add(new NodeProperty("TotalReceiptIncludingBaseAmount", "Total Receipt Amount (Including Base Amount)", NodePropertyTypes.Number));
                        break;
                    case Properties.RECEIPT_DATE:
                        result.Add(new NodeProperty("ReceiptDate", "Receipt Date", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_USER_NAME:
                        result.Add(new NodeProperty("ReceiptUserName", "Receipt User Name", NodePropertyTypes.String));
                        break;
                    case Properties.REFERENCE_1:
                        result.Add(new NodeProperty("Reference1", "Reference 1", NodePropertyTypes.String));
                        break;
                    case Properties.REFERENCE_2:
                        result.Add(new NodeProperty("Reference2", "Reference 2", NodePropertyTypes.String));
                        break;
                    case Properties.APPROVAL_DATE:
                        result.Add(new NodeProperty("ApprovalDate", "Approval Date", NodePropertyTypes.String));
                        break;
                    case Properties.APPROVAL_USER_ID:
                        result.Add(new NodeProperty("ApprovalUserId", "Approval User ID", NodePropertyTypes.String));
                        break;
                    case Properties.TOTAL_NUMBER_LINES:
                        result.Add(new NodeProperty("TotalNumberLines", "Total Number Lines", NodePropertyTypes.Number));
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
