/*
 * Exposes goods-receipt search to the connector SDK. It registers an optional endpoint-suffix
 * setting, advertises one search type whose fields come from the definition list, and converts an
 * incoming query into a search expression over those fields. That expression is forwarded to the
 * financials client together with request options. Returned receipts become search nodes keyed by
 * the Properties constants, and MakeSearchNodeProperties describes those same keys for display.
 * The definition list is the single source for both the advertised fields and query conversion,
 * and Properties.ALL must stay in step with the switch cases for a property to be described.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;
using FinancialSearchField = VelviNix.FinancialsApis.Search.SearchFields.GoodsReceiptSearchFields;
using FinancialItem = VelviNix.FinancialsApis.IGoodsReceiptDetails;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

internal class SearchGoodsReceipts : ISearchHandler<FinancialSearchField, FinancialItem>
{
    /// <summary>
    /// Key shared by AddSettingsDefinitions and LoadRequestOptions; both must use this same string,
    /// or the read looks up a different setting from the one registered.
    /// </summary>
    private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

    /// <summary>
    /// Each entry links the Id a query uses to the client's search field. All three accept only
    /// equality. The amount entry adds a currency formatter, while the others keep an empty default
    /// value and no formatter.
    /// </summary>
    private readonly IReadOnlyList<SearchFieldDefinition<FinancialSearchField>> _searchFieldDefinitions = [
        new SearchFieldDefinition<FinancialSearchField>(
                Id: "PurchaseOrderNumber",
                DisplayName: "Purchase Order Number",
                Operators: SearchFieldOperators.EqualsOnly,
                Field: FinancialSearchField.PurchaseOrderNumber),

        new SearchFieldDefinition<FinancialSearchField>(
                Id: "PurchasingSystem",
                DisplayName: "Purchasing System",
                Operators: SearchFieldOperators.EqualsOnly,
                Field: FinancialSearchField.PurchasingSystems),

        new SearchFieldDefinition<FinancialSearchField>(
                Id: "TotalReceiptIncludingBaseAmount",
                DisplayName: "Total Receipt Amount (Including Base Amount)",
                Operators: SearchFieldOperators.EqualsOnly,
                Field: FinancialSearchField.ReceiptTotalIncludingBaseAmount,
                Formatter: SearchValueFormatters.Currency)
    ];

    /// <summary>
    /// Registers the free-text setting that LoadRequestOptions later reads back under the same key.
    /// </summary>
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(
            API_ENDPOINT_SUFFIX,
            "API Endpoint Suffix",
            "Customise the suffix to be used to query Goods Receipts API endpoint, or leave blank to use the default");
    }

    /// <summary>
    /// Builds the single search type synchronously and wraps it in a completed task. Fields appear
    /// in definition-list order, and Formatter is not copied into SearchField.
    /// </summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(
        IContext context,
        LocalisationHelper localisation,
        CancellationToken cancellation_token)
    {
        var search_type = new SearchType(
            Id: "GoodsReceipts",
            DisplayName: "Goods Receipts");

        foreach (var definition in _searchFieldDefinitions)
        {
            search_type.Fields.Add(
                new SearchField(
                    definition.Id,
                    definition.DisplayName,
                    definition.Operators,
                    definition.DefaultValue));
        }

        return Task.FromResult(new GetSearchTypesResult(
            StatusCodes.Success,
            [search_type]));
    }

    /// <summary>
    /// Hands conversion to SearchQueryConverter with the same definition list that
    /// GetSearchTypesAsync published, so the field ids offered and the ids accepted here come from
    /// one source.
    /// </summary>
    public ISearchElement<FinancialSearchField> LoadSearchParams(
        ISettings settings,
        LocalisationHelper localisation,
        SearchQuery search_query)
    {
        return SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);
    }

    public RequestOptions LoadRequestOptions(ISettings settings)
    {
        var apiEndpointSuffix = default(string?);
        // A null or empty value leaves the suffix null rather than an empty string, so a setting
        // cleared to "" behaves the same as one never set.
        if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
        {
            apiEndpointSuffix = settings[API_ENDPOINT_SUFFIX].Value;
        }

        return new RequestOptions {
            ApiEndpointSuffix = apiEndpointSuffix,
        };
    }

    /// <summary>
    /// Logs, then returns the client's collection unchanged, passing the expression and options
    /// straight through.
    /// </summary>
    public IApiCollection<FinancialItem> ExecuteSearchAsync(
        IContext context,
        IFinancialsClient client,
        ISearchElement<FinancialSearchField> search_expression,
        RequestOptions request_options)
    {
        context.Logger.LogInformation("Searching goods receipts list");

        return client.SearchGoodsReceiptListAsync(
            search_expression,
            request_options
        );
    }

    public IEnumerable<ISearchNode> MakeSearchNodes(
        IEnumerable<FinancialItem> selected_items,
        IEnumerable<NodeProperty> properties)
    {
        var nodes = new SearchNodeList();

        foreach (var item in selected_items)
        {
            // A null receipt number gives an empty Id and the name "Goods Receipt " with nothing
            // after it, since interpolation renders null as empty. Both numeric values are
            // formatted with the invariant culture, so their text does not depend on the server's
            // locale.
            var node = new SearchNode
            {
                Id = item.PurchaseReceiptNumber ?? "",
                Name = $"Goods Receipt {item.PurchaseReceiptNumber}",
                Properties = new Dictionary<string, string> {
                    [Properties.PURCHASE_RECEIPT_NUMBER] = item.PurchaseReceiptNumber,
                    [Properties.PURCHASE_ORDER_NUMBER] = item.PurchaseOrderNumber,
                    [Properties.PURCHASING_SYSTEM] = item.PurchasingSystem,
                    [Properties.RECEIPT_STATUS] = item.ReceiptStatus,
                    [Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT] = item.TotalReceiptIncludingBaseAmount.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    [Properties.RECEIPT_DATE] = item.ReceiptDate,
                    [Properties.RECEIPT_USER_NAME] = item.ReceiptUserName,
                    [Properties.REFERENCE_1] = item.Reference1,
                    [Properties.REFERENCE_2] = item.Reference2,
                    [Properties.APPROVAL_DATE] = item.ApprovalDate,
                    [Properties.APPROVAL_USER_ID] = item.ApprovalUserId,
                    [Properties.TOTAL_NUMBER_LINES] = item.TotalNumberLines.ToString(System.Globalization.CultureInfo.InvariantCulture),
                },
            };

            nodes.Add(node);
        }

        // Holds one node per selected item, in input order; an empty selection yields an empty
        // list.
        return nodes;
    }

    /// <summary>
    /// With no requested fields, every property in Properties.ALL is described. Otherwise the
    /// requested names are kept in the caller's order, after dropping any name not in ALL under
    /// HashSet's default case-sensitive comparison.
    /// </summary>
    public IEnumerable<NodeProperty> MakeSearchNodeProperties(
        IEnumerable<string>? display_fields,
        LocalisationHelper localisation)
    {
        var properties_list = new List<NodeProperty>();

        var display_fields_set = new List<string>();

        // An empty sequence is treated like null, so an empty selection shows all properties
        // rather than none.
        if (display_fields is null || !display_fields.Any())
        {
            display_fields_set.AddRange(Properties.ALL);
        }
        else
        {
            // Duplicates are kept. For ["ReceiptDate", "Foo", "ReceiptDate"] the result has two
            // ReceiptDate entries and Foo is dropped. "receiptdate" would also be dropped, because
            // the match is case-sensitive.
            display_fields_set.AddRange(
                display_fields.Where(x => Properties.ALL.Contains(x))
            );
        }

        foreach (var field in display_fields_set)
        {
            // Every name in ALL has a case here. A constant added to ALL without a matching case
            // passes the filter but adds no property.
            switch (field)
            {
                case Properties.PURCHASE_RECEIPT_NUMBER:
                    properties_list.Add(new NodeProperty(
                        Properties.PURCHASE_RECEIPT_NUMBER,
                        "Purchase Receipt Number",
                        NodePropertyTypes.Text
                    ));
                    break;
                
                case Properties.PURCHASE_ORDER_NUMBER:
                    properties_list.Add(new NodeProperty(
                        Properties.PURCHASE_ORDER_NUMBER,
                        "Purchase Order Number",
                        NodePropertyTypes.Text
                    ));
                    break;
                
                case Properties.PURCHASING_SYSTEM:
                    properties_list.Add(new NodeProperty(
                        Properties.PURCHASING_SYSTEM,
                        "Purchasing System",
                        NodePropertyTypes.Text
                    ));
                    break;
                
                case Properties.RECEIPT_STATUS:
                    properties_list.Add(new NodeProperty(
                        Properties.RECEIPT_STATUS,
                        "Receipt Status"
                    ));
                    break;
                
                // Typed Number, matching the invariant-culture ToString used for this amount in
                // MakeSearchNodes.
                case Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT:
                    properties_list.Add(new NodeProperty(
                        Properties.TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                        "Total Receipt Amount (Including Base Amount)",
                        NodePropertyTypes.Number
                    ));
                    break;

                case Properties.RECEIPT_DATE:
                    properties_list.Add(new NodeProperty(
                        Properties.RECEIPT_DATE,
                        "Receipt Date",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.RECEIPT_USER_NAME:
                    properties_list.Add(new NodeProperty(
                        Properties.RECEIPT_USER_NAME,
                        "Receipt User Name",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.REFERENCE_1:
                    properties_list.Add(new NodeProperty(
                        Properties.REFERENCE_1,
                        "Reference 1",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.REFERENCE_2:
                    properties_list.Add(new NodeProperty(
                        Properties.REFERENCE_2,
                        "Reference 2",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.APPROVAL_DATE:
                    properties_list.Add(new NodeProperty(
                        Properties.APPROVAL_DATE,
                        "Approval Date",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.APPROVAL_USER_ID:
                    properties_list.Add(new NodeProperty(
                        Properties.APPROVAL_USER_ID,
                        "Approval User ID",
                        NodePropertyTypes.Text
                    ));
                    break;

                case Properties.TOTAL_NUMBER_LINES:
                    properties_list.Add(new NodeProperty(
                        Properties.TOTAL_NUMBER_LINES,
                        "Total Number Lines",
                        NodePropertyTypes.Number
                    ));
                    break;
            }
        }
        
        // The list is empty only when every requested name was filtered out.
        return properties_list;
    }

    /// <summary>
    /// Property keys shared by MakeSearchNodes and MakeSearchNodeProperties. Node dictionary keys
    /// and described property keys line up only because both use these constants.
    /// </summary>
    private class Properties
    {
        public const string APPROVAL_DATE = "ApprovalDate";
        public const string APPROVAL_USER_ID = "ApprovalUserId";
        public const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        public const string PURCHASE_RECEIPT_NUMBER = "PurchaseReceiptNumber";
        public const string PURCHASING_SYSTEM = "PurchasingSystem ";
        public const string RECEIPT_DATE = "ReceiptDate";
        public const string RECEIPT_STATUS = "ReceiptStatus";
        public const string RECEIPT_USER_NAME = "ReceiptUserName";
        public const string REFERENCE_1 = "Reference1";
        public const string REFERENCE_2 = "Reference2";
        public const string TOTAL_NUMBER_LINES = "TotalNumberLines";
        public const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = "TotalReceiptIncludingBaseAmount";

        /// <summary>
        /// Filters requested display fields and, when none are requested, supplies the full set to
        /// describe, in this set's enumeration order.
        /// </summary>
        public static readonly HashSet<string> ALL = [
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
        ];
    }
}
