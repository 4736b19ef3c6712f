/*
 * Implements the goods receipt search. GetSearchTypesAsync publishes a "GoodsReceipts" search type
 * built from four equality-only field definitions. LoadSearchParams turns an incoming query into a
 * search expression over those same definitions, and ExecuteSearchAsync hands that expression to
 * the financials client along with request options. The only setting is an optional endpoint
 * suffix: AddSettingsDefinitions registers it and LoadRequestOptions reads it back under the same
 * key. Each returned receipt becomes a node keyed by purchase order number with seven fixed
 * properties, and MakeSearchNodeProperties describes which of those are displayed and with what
 * type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Core;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using FilterOperators = PriraTor.Connectors.Sdk.Service.Actions.Search.FilterOperators;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    /// <summary>
    /// Holds no mutable state: besides the constant key there is only the readonly list of field
    /// definitions, fixed when an instance is created.
    /// </summary>
    internal class SearchGoodsReceiptsCI : ISearchHandler<GoodsReceiptCISearchFields, IGoodsReceiptDetailsCI>
    {
        /// <summary>
        /// Key shared by the setting registration and the lookup in LoadRequestOptions; changing it
        /// on only one side makes LoadRequestOptions read a different key than the one users fill
        /// in.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            // Registered as free text, so a blank value is allowed; LoadRequestOptions turns blank
            // into a null suffix.
            setting_definitions.AddTextSetting(
                API_ENDPOINT_SUFFIX,
                "API Endpoint Suffix",
                "Customise the suffix to be used to query Goods Receipts Ci API endpoint, or leave blank to use the default"
            );
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(
            IContext context,
            LocalisationHelper localisation,
            CancellationToken cancellation_token)
        {
            // Create the search type
            var search_field = new SearchType("GoodsReceipts", "Goods Receipts");

                // Add search fields
                foreach (var field_definition in _searchFieldDefinitions)
                {
                    // Form fields follow the order of _searchFieldDefinitions, and the same list
                    // goes to SearchQueryConverter in LoadSearchParams, so the published fields
                    // and the fields used for conversion stay in step.
                    search_field.Fields.Add(new SearchField(field_definition.Id, field_definition.DisplayName,
                        field_definition.Operators, field_definition.DefaultValue));
                }

                // Returns an already completed task holding one search type with a Success status;
                // nothing is awaited.
                return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success,
                    new[] { search_field }));
            
        }

        /// <summary>
        /// Conversion is delegated to SearchQueryConverter with the same four definitions used to
        /// build the search type.
        /// </summary>
        public ISearchElement<GoodsReceiptCISearchFields> LoadSearchParams(
            ISettings settings,
            LocalisationHelper localisation,
            SearchQuery search_query
        ) => SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);

        public RequestOptions LoadRequestOptions(ISettings settings)
        {
            // Stays null unless the setting holds a non-empty string, so an unset value and an
            // empty string both give a RequestOptions with no suffix.
            string api_endpoint_suffix = null;


            if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
            {
                api_endpoint_suffix = settings[API_ENDPOINT_SUFFIX].Value;
            }

            var request_options = new RequestOptions
            {
                ApiEndpointSuffix = api_endpoint_suffix
            };

            return request_options;
        }

        public IApiCollection<IGoodsReceiptDetailsCI> ExecuteSearchAsync(
            IContext context,
            IFinancialsClient client,
            ISearchElement<GoodsReceiptCISearchFields> search_expression,
            RequestOptions request_options
        )
        {
            context.Logger.LogInformation("Searching goods receipts list");
            // The client's collection is returned as is, without being awaited or enumerated here.
            return client.SearchGoodsReceiptListCIAsync(search_expression, request_options);
        }

        public IEnumerable<ISearchNode> MakeSearchNodes(
            IEnumerable<IGoodsReceiptDetailsCI> selected_items,
            IEnumerable<NodeProperty> properties
        )
        {
            // One node per item, in the order the items arrive.
            var search_node_list = new SearchNodeList();

            foreach (var chart_item in selected_items)
            {
                // Id and Name are both the purchase order number, so two receipts for the same
                // order give nodes with equal Ids. The dictionary always holds the same seven
                // keys. The amount is formatted with the invariant culture, so 1234.5 becomes
                // "1234.5" under any server culture. The back order number goes through
                // interpolation, which yields an empty string if it is null.
                var search_node = new SearchNode()
                {
                    Id = chart_item.PurchaseOrderNumber,
                    Name = chart_item.PurchaseOrderNumber,
                    Properties = new Dictionary<string, string>
                    {
                        { Properties.PURCHASE_ORDER_NUMBER, chart_item.PurchaseOrderNumber },
                        { Properties.RECEIPT_STATUS, chart_item.ReceiptStatus },
                        { Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT, chart_item.TotalReceiptIncludingBaseAmount.ToString(CultureInfo.InvariantCulture) },
                        { Properties.RECEIPT_DATE, chart_item.ReceiptDate },
                        { Properties.RECEIPT_USER_NAME, chart_item.ReceiptUserName },
                        { Properties.LOCATION_CODE, chart_item.LocationCode },
                        { Properties.BACK_ORDER_NUMBER, $"{chart_item.BackOrderNumber}" }
                    },
                };

                search_node_list.Add(search_node);
            }

            return search_node_list;
        }

        public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields,
            LocalisationHelper localisation)
        {
            var node_properties = new List<NodeProperty>();
            var display_properties_list = new List<string>();

            // A null or empty list means show every property. Otherwise requested names keep the
            // caller's order, names not in Properties.ALL are dropped, and matching is
            // case-sensitive because ALL uses the default string comparer. A repeated name
            // survives twice, e.g. two "LocationCode" entries give two Location Code properties.
            if (display_fields == null || !display_fields.Any())
            {
                display_properties_list.AddRange(Properties.ALL);
            }
            else
            {
                display_properties_list.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
            }

            foreach (var chart_item in display_properties_list)
            {
                // Every name in ALL has a case here, so each surviving name yields exactly one
                // NodeProperty; a new property must be added both to ALL and to this switch before
                // it can appear.
                switch (chart_item)
                {
                    case Properties.PURCHASE_ORDER_NUMBER:
                        node_properties.Add(new NodeProperty(Properties.PURCHASE_ORDER_NUMBER, "Purchase Order Number", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_STATUS:
                        node_properties.Add(new NodeProperty(Properties.RECEIPT_STATUS, "Receipt Status", NodePropertyTypes.Integer));
                        break;
                    case Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT:
                        node_properties.Add(new NodeProperty(Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT, "Total Receipt Including Base Amount", NodePropertyTypes.Decimal));
                        break;
                    case Properties.RECEIPT_DATE:
                        node_properties.Add(new NodeProperty(Properties.RECEIPT_DATE, "Receipt Date", NodePropertyTypes.String));
                        break;
                    case Properties.RECEIPT_USER_NAME:
                        node_properties.Add(new NodeProperty(Properties.RECEIPT_USER_NAME, "Receipt User Name", NodePropertyTypes.String));
                        break;
                    case Properties.LOCATION_CODE:
                        node_properties.Add(new NodeProperty(Properties.LOCATION_CODE, "Location Code", NodePropertyTypes.String));
                        break;
                    case Properties.BACK_ORDER_NUMBER:
                        node_properties.Add(new NodeProperty(Properties.BACK_ORDER_NUMBER, "Back Order Number", NodePropertyTypes.Decimal));
                        break;
                }
            }

            return node_properties;
        }

        /// <summary>
        /// As an instance field initialiser it runs at construction, so its place after the methods
        /// does not matter. Only four of the seven node properties can be searched on, each
        /// equality-only with an empty default; the amount field additionally passes
        /// SearchValueFormatters.Currency.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<GoodsReceiptCISearchFields>> _searchFieldDefinitions = new SearchFieldDefinition<GoodsReceiptCISearchFields>[]
        {
            new(nameof(GoodsReceiptCISearchFields.PurchaseOrderNumber), "Purchase Order Number", SearchFieldOperators.EqualsOnly, GoodsReceiptCISearchFields.PurchaseOrderNumber, string.Empty),
            new(nameof(GoodsReceiptCISearchFields.LocationCode), "Location Code", SearchFieldOperators.EqualsOnly, GoodsReceiptCISearchFields.LocationCode, string.Empty),
            new(nameof(GoodsReceiptCISearchFields.TotalReceiptIncludingBaseAmount), "Total Receipt Amount", SearchFieldOperators.EqualsOnly, GoodsReceiptCISearchFields.TotalReceiptIncludingBaseAmount, string.Empty, SearchValueFormatters.Currency),
            new(nameof(GoodsReceiptCISearchFields.BackOrderNumber), "Back Order Number", SearchFieldOperators.EqualsOnly, GoodsReceiptCISearchFields.BackOrderNumber, string.Empty)
        };

        /// <summary>
        /// Keys used both in the node dictionary and as NodeProperty ids. Four are taken with
        /// nameof from the search field enum, so those keys equal the matching search field Ids,
        /// e.g. "LocationCode".
        /// </summary>
        static class Properties
        {
            public const string PURCHASE_ORDER_NUMBER = nameof(GoodsReceiptCISearchFields.PurchaseOrderNumber);
            public const string RECEIPT_DATE = "ReceiptDate";
            public const string RECEIPT_STATUS = "ReceiptStatus";
            public const string RECEIPT_USER_NAME = "ReceiptUserName";
            public const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = nameof(GoodsReceiptCISearchFields.TotalReceiptIncludingBaseAmount);
            public const string LOCATION_CODE = nameof(GoodsReceiptCISearchFields.LocationCode);
            public const string BACK_ORDER_NUMBER = nameof(GoodsReceiptCISearchFields.BackOrderNumber);

            /// <summary>
            /// Whitelist that MakeSearchNodeProperties uses to filter requested display fields.
            /// </summary>
            public static readonly HashSet<string> ALL = new HashSet<string>
            {
                PURCHASE_ORDER_NUMBER,
                RECEIPT_STATUS,
                TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                RECEIPT_DATE,
                RECEIPT_USER_NAME,
                LOCATION_CODE,
                BACK_ORDER_NUMBER,
            };
        }
    }
}
