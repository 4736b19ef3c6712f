/*
 * Exposes purchase orders from the financials API as one search type for the connector SDK.
 * AddSettingsDefinitions registers an endpoint-suffix setting, and LoadRequestOptions later reads
 * it back into the RequestOptions sent with each query. GetSearchTypesAsync publishes the nine
 * equality-only fields from _searchFieldDefinitions, and LoadSearchParams turns a user query into
 * a search expression using that same list, so the offered ids and the convertible ids stay in
 * step. ExecuteSearchAsync hands the expression and options to the client.
 * MakeSearchNodeProperties picks display columns from the ids in Properties, and MakeSearchNodes
 * fills those columns for each returned order through GetPropertyValue.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using PriraTor.Connectors.Sdk.Service;
    using PriraTor.Connectors.Sdk.Service.Actions;
    using PriraTor.Connectors.Sdk.Service.Actions.Search;
    using PriraTor.Connectors.VelviNix.Financials.Localisation;
    using global::VelviNix.FinancialsApis;
    using global::VelviNix.FinancialsApis.Search.SearchFields;
    using Microsoft.Extensions.Logging;

    using SearchExpression = global::VelviNix.FinancialsApis.Search.ISearchElement<global::VelviNix.FinancialsApis.Search.SearchFields.PurchaseOrderSearchFields>;

    /// <summary>
    /// Holds no mutable state; the only instance data is the read-only field definition list, so
    /// one instance can serve repeated calls.
    /// </summary>
    internal class SearchPurchaseOrders : ISearchHandler<PurchaseOrderSearchFields, IPurchaseOrderDetails>
    {
        /// <summary>
        /// Column ids shown on result nodes. The same strings are matched by the switch in
        /// MakeSearchNodeProperties and by GetPropertyValue, so adding a column means adding a
        /// constant here, an entry in ALL, a case in each of those two methods, and nothing else.
        /// </summary>
        private class Properties
        {
            /// <summary>
            /// The amendment status.
            /// </summary>
            public const string AMENDMENT_STATUS = "AmendmentStatus";

            /// <summary>
            /// The default due date.
            /// </summary>
            public const string DEFAULT_DUE_DATE = "DefaultDueDate";

            /// <summary>
            /// Is being amended.
            /// </summary>
            public const string IS_BEING_AMENDED = "IsBeingAmended";

            /// <summary>
            /// The order comments.
            /// </summary>
            public const string ORDER_COMMENT = "OrderComment";

            /// <summary>
            /// The order number.
            /// </summary>
            public const string ORDER_NUMBER = "OrderNumber";

            /// <summary>
            /// The order status.
            /// </summary>
            public const string ORDER_STATUS = "OrderStatus";

            /// <summary>
            /// The order type.
            /// </summary>
            public const string ORDER_TYPE = "OrderType";

            /// <summary>
            /// The requisition user name.
            /// </summary>
            public const string REQUISITION_USER_NAME = "RequisitionUserName";

            /// <summary>
            /// The reference 1.
            /// </summary>
            public const string REFERENCE_1 = "Reference1";

            /// <summary>
            /// The reference 2.
            /// </summary>
            public const string REFERENCE_2 = "Reference2";

            /// <summary>
            /// The supplier account number internal.
            /// </summary>
            public const string SUPPLIER_ACCOUNT_NUMBER_INTERNAL = "SupplierAccountNumberInternal";

            /// <summary>
            /// The supplier name.
            /// </summary>
            public const string SUPPLIER_NAME = "SupplierName";

            /// <summary>
            /// The total invoice amount currency incl.
            /// </summary>
            public const string TOTAL_INVOICE_AMOUNT_CURRENCY_INCLUSIVE = "TotalInvoiceAmountCurrencyInclusive";

            /// <summary>
            /// The total number lines.
            /// </summary>
            public const string TOTAL_NUMBER_LINES = "TotalNumberLines";

            /// <summary>
            /// The total order amount currency incl.
            /// </summary>
            public const string TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE = "TotalOrderAmountCurrencyInclusive";

            /// <summary>
            /// The total receipt amount currency incl.
            /// </summary>
            public const string TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE = "TotalReceiptAmountCurrencyInclusive";

            /// <summary>
            /// The user fields 1.
            /// </summary>
            public const string USER_FIELD1 = "UserField1";

            /// <summary>
            /// The user fields 2.
            /// </summary>
            public const string USER_FIELD2 = "UserField2";

            /// <summary>
            /// The user fields 3.
            /// </summary>
            public const string USER_FIELD3 = "UserField3";

            /// <summary>
            /// The 19 known column ids. MakeSearchNodeProperties uses this set both as the default
            /// column list when the caller names none and as the filter that drops caller-supplied
            /// ids it does not know.
            /// </summary>
            public static readonly HashSet<string> ALL = [
                AMENDMENT_STATUS,
                DEFAULT_DUE_DATE,
                IS_BEING_AMENDED,
                ORDER_COMMENT,
                ORDER_NUMBER,
                ORDER_STATUS,
                ORDER_TYPE,
                REQUISITION_USER_NAME,
                REFERENCE_1,
                REFERENCE_2,
                SUPPLIER_ACCOUNT_NUMBER_INTERNAL,
                SUPPLIER_NAME,
                TOTAL_INVOICE_AMOUNT_CURRENCY_INCLUSIVE,
                TOTAL_NUMBER_LINES,
                TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE,
                TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE,
                USER_FIELD1,
                USER_FIELD2,
                USER_FIELD3
            ];
        }

        /// <summary>
        /// Settings key shared by AddSettingsDefinitions, which registers it, and
        /// LoadRequestOptions, which reads it; both must use this one constant.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

        /// <summary>
        /// Search fields offered to users. Id is what the query carries, internalName is the API
        /// field it maps to, and every field allows only equality. Only PurchasingSystem supplies a
        /// default value; the other eight start empty.
        /// </summary>
        private readonly IReadOnlyList<SearchFieldDefinition<PurchaseOrderSearchFields>> _searchFieldDefinitions =
        [
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "PurchasingSystem",
                displayName: "Purchasing System",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.PurchasingSystemName,
                defaultValue: "CAUP"),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "SupplierAccountNumber",
                displayName: "Supplier Account Number",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.SupplierAccountNumberName),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "PurchaseOrderNumber",
                displayName: "Purchase Order Number",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.PurchaseOrderNumberName),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "PurchaseOrderStatus",
                displayName: "Purchase Order Status",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.PurchaseOrderStatusName),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "Reference1",
                displayName: "Reference 1",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.Reference1Name),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "Reference2",
                displayName: "Reference 2",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.Reference2Name),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "UserField1",
                displayName: "User Field 1",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.UserField1Name),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "UserField2",
                displayName: "User Field 2",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.UserField2Name),
            new SearchFieldDefinition<PurchaseOrderSearchFields>(
                id: "UserField3",
                displayName: "User Field 3",
                operators: SearchFieldOperators.EqualsOnly,
                internalName: PurchaseOrderSearchFields.UserField3Name)
        ];

        /// <summary>
        /// Registers the free-text setting that LoadRequestOptions reads back under the same key.
        /// </summary>
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                API_ENDPOINT_SUFFIX,
                "API Endpoint Suffix",
                "Customise the suffix to be used to query Purchase Orders API endpoint, or leave blank to use the default"
            );
        }

        /// <summary>
        /// Builds the single "PurchaseOrders" search type in memory and returns an already
        /// completed task, so no API call happens here.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
        {
            var searchType = new SearchType(
                id: "PurchaseOrders",
                display_name: "Purchase Orders",
                fields: null);

            // Adds one SearchField per definition, in list order, so the user sees the fields in
            // the order declared above, with PurchasingSystem first.
            foreach (var field_def in _searchFieldDefinitions)
            {
                searchType.Fields.Add(new SearchField(
                    id: field_def.Id,
                    display_name: field_def.DisplayName,
                    default_value: field_def.DefaultValue,
                    operators: field_def.Operators));
            }

            // Always reports success with a one-element list; there is no failure path in this
            // method.
            return Task.FromResult(new GetSearchTypesResult(
                StatusCodes.Success,
                [searchType]));
        }

        /// <summary>
        /// Converts the user's query into the API search expression, resolving field ids against
        /// the same definition list that GetSearchTypesAsync published.
        /// </summary>
        public SearchExpression LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
        {
            return SearchQueryConverter.ToSearchExpression(
                searchQuery: search_query,
                fieldDefinitions: _searchFieldDefinitions);
        }

        /// <summary>
        /// Turns the endpoint-suffix setting into request options for ExecuteSearchAsync.
        /// </summary>
        public RequestOptions LoadRequestOptions(ISettings settings)
        {
            // Starts as null so that an unset or blank setting leaves ApiEndpointSuffix null.
            string? api_endpoint_suffix = null;
            // string.IsNullOrEmpty treats both a missing value and "" as blank, so either one
            // keeps the suffix null. A value made only of spaces is not blank here and is passed
            // on unchanged.
            if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
            {
                api_endpoint_suffix = settings[API_ENDPOINT_SUFFIX].Value;
            }

            return new RequestOptions
            {
                ApiEndpointSuffix = api_endpoint_suffix
            };
        }

        /// <summary>
        /// Despite its name, this method is not async: it logs, then returns the client's
        /// collection as is, and all request work is left to that collection and its caller.
        /// </summary>
        public IApiCollection<IPurchaseOrderDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, SearchExpression search_expression, RequestOptions request_options)
        {
            context.Logger.LogInformation("Searching purchase orders list");
            // Both the expression from LoadSearchParams and the options from LoadRequestOptions go
            // to the client in a single call.
            return client.SearchPurchaseOrderListAsync(search_expression, request_options);
        }

        /// <summary>
        /// Builds one node per selected order, in the order given. The property ids become
        /// dictionary keys, so they must be unique because ToDictionary throws on a repeated key.
        /// Each value comes from GetPropertyValue, so an id it does not know maps to null.
        /// </summary>
        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IPurchaseOrderDetails> selected_items, IEnumerable<NodeProperty> properties)
        {
            var nodes = new SearchNodeList();

            foreach (var item in selected_items)
            {
                // Id falls back to "" when OrderNumber is null. Name interpolates the raw value,
                // so order "1234" gives Id "1234" and Name "Purchase Order 1234", while a null
                // number gives Id "" and Name "Purchase Order " with a trailing space.
                var node = new SearchNode
                {
                    Id = item.OrderNumber ?? "",
                    Name = $"Purchase Order {item.OrderNumber}",
                    Properties = properties?.ToDictionary(
                        keySelector: x => x.Id,
                        elementSelector: x => GetPropertyValue(item, x.Id)
                    )
                };

                nodes.Add(node);
            }

            return nodes;
        }

        /// <summary>
        /// Chooses the display columns and their types. Every id that reaches the loop comes from
        /// Properties.ALL, and the switch has a case for each of the 19, so each chosen id yields
        /// exactly one NodeProperty.
        /// </summary>
        public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields, LocalisationHelper localisation)
        {
            var properties = new List<NodeProperty>();

            var fields = new List<string>();
            // Null and empty are treated alike: with no display fields requested, every known
            // column is shown, in the enumeration order of the ALL set.
            if (display_fields == null || !display_fields.Any())
            {
                fields.AddRange(Properties.ALL);
            }
            else
            {
                // Unknown ids are dropped silently and the caller's order is kept. For example,
                // ["SupplierName", "Foo", "OrderNumber"] gives the two columns SupplierName, then
                // OrderNumber.
                fields.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
            }

            foreach (var id in fields)
            {
                // Display names and types are fixed here. IsBeingAmended is Boolean, the three
                // totals and TotalNumberLines are Decimal, and the rest are Text, even though
                // GetPropertyValue returns all values as strings.
                switch (id)
                {
                    case Properties.AMENDMENT_STATUS:
                        properties.Add(new NodeProperty(
                            id: Properties.AMENDMENT_STATUS,
                            display_name: "Amendment Status",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.DEFAULT_DUE_DATE:
                        properties.Add(new NodeProperty(
                            id: Properties.DEFAULT_DUE_DATE,
                            display_name: "Default Due Date",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.IS_BEING_AMENDED:
                        properties.Add(new NodeProperty(
                            id: Properties.IS_BEING_AMENDED,
                            display_name: "Is Being Amended",
                            type: NodePropertyTypes.Boolean));
                        break;
                    case Properties.ORDER_COMMENT:
                        properties.Add(new NodeProperty(
                            id: Properties.ORDER_COMMENT,
                            display_name: "Order Comment",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.ORDER_NUMBER:
                        properties.Add(new NodeProperty(
                            id: Properties.ORDER_NUMBER,
                            display_name: "Order Number",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.ORDER_STATUS:
                        properties.Add(new NodeProperty(
                            id: Properties.ORDER_STATUS,
                            display_name: "Order Status",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.ORDER_TYPE:
                        properties.Add(new NodeProperty(
                            id: Properties.ORDER_TYPE,
                            display_name: "Order Type",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.REQUISITION_USER_NAME:
                        properties.Add(new NodeProperty(
                            id: Properties.REQUISITION_USER_NAME,
                            display_name: "Requisition User Name",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.REFERENCE_1:
                        properties.Add(new NodeProperty(
                            id: Properties.REFERENCE_1,
                            display_name: "Reference 1",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.REFERENCE_2:
                        properties.Add(new NodeProperty(
                            id: Properties.REFERENCE_2,
                            display_name: "Reference 2",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.SUPPLIER_ACCOUNT_NUMBER_INTERNAL:
                        properties.Add(new NodeProperty(
                            id: Properties.SUPPLIER_ACCOUNT_NUMBER_INTERNAL,
                            display_name: "Supplier Account Number Internal",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.SUPPLIER_NAME:
                        properties.Add(new NodeProperty(
                            id: Properties.SUPPLIER_NAME,
                            display_name: "Supplier Name",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.TOTAL_INVOICE_AMOUNT_CURRENCY_INCLUSIVE:
                        properties.Add(new NodeProperty(
                            id: Properties.TOTAL_INVOICE_AMOUNT_CURRENCY_INCLUSIVE,
                            display_name: "Total Invoice Amount Currency Inclusive",
                            type: NodePropertyTypes.Decimal));
                        break;
                    case Properties.TOTAL_NUMBER_LINES:
                        properties.Add(new NodeProperty(
                            id: Properties.TOTAL_NUMBER_LINES,
                            display_name: "Total Number Lines",
                            type: NodePropertyTypes.Decimal));
                        break;
                    case Properties.TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE:
                        properties.Add(new NodeProperty(
                            id: Properties.TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE,
                            display_name: "Total Order Amount Currency Inclusive",
                            type: NodePropertyTypes.Decimal));
                        break;
                    case Properties.TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE:
                        properties.Add(new NodeProperty(
                            id: Properties.TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE,
                            display_name: "Total Receipt Amount Currency Inclusive",
                            type: NodePropertyTypes.Decimal));
                        break;
                    case Properties.USER_FIELD1:
                        properties.Add(new NodeProperty(
                            id: Properties.USER_FIELD1,
                            display_name: "User Field 1",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.USER_FIELD2:
                        properties.Add(new NodeProperty(
                            id: Properties.USER_FIELD2,
                            display_name: "User Field 2",
                            type: NodePropertyTypes.Text));
                        break;
                    case Properties.USER_FIELD3:
                        properties.Add(new NodeProperty(
                            id: Properties.USER_FIELD3,
                            display_name: "User Field 3",
                            type: NodePropertyTypes.Text));
                        break;
                }
            }

            // The result lists columns in the order of the filtered field list, and this is the
            // order MakeSearchNodes uses when building its dictionaries.
            return properties;
        }

        /// <summary>
        /// Maps a column id to the order's value as a string, or to null for an id not in
        /// Properties. It is internal and static, so it can be called without an instance.
        /// </summary>
        internal static string? GetPropertyValue(IPurchaseOrderDetails chart_item, string property_name)
        {
            // Text fields are passed through as they are, so they may be null. Non-text fields go
            // through string interpolation, which formats with the current culture and turns a
            // null value into "" rather than null; for example, a total of 1234.5 may come out as
            // "1234,5" under a culture that uses a decimal comma.
            return property_name switch
            {
                Properties.AMENDMENT_STATUS => chart_item.AmendmentStatus,
                Properties.DEFAULT_DUE_DATE => chart_item.DefaultDueDate,
                Properties.IS_BEING_AMENDED => $"{chart_item.IsBeingAmended}",
                Properties.ORDER_COMMENT => chart_item.OrderComment,
                Properties.ORDER_NUMBER => chart_item.OrderNumber,
                Properties.ORDER_STATUS => chart_item.OrderStatus,
                Properties.ORDER_TYPE => chart_item.OrderType,
                Properties.REQUISITION_USER_NAME => chart_item.RequisitionUserName,
                Properties.REFERENCE_1 => chart_item.Reference1,
                Properties.REFERENCE_2 => chart_item.Reference2,
                Properties.SUPPLIER_ACCOUNT_NUMBER_INTERNAL => chart_item.SupplierAccountNumberInternal,
                Properties.SUPPLIER_NAME => chart_item.SupplierName,
                Properties.TOTAL_INVOICE_AMOUNT_CURRENCY_INCLUSIVE => $"{chart_item.TotalInvoiceAmountCurrencyInclusive}",
                Properties.TOTAL_NUMBER_LINES => $"{chart_item.TotalNumberLines}",
                Properties.TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE => $"{chart_item.TotalOrderAmountCurrencyInclusive}",
                Properties.TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE => $"{chart_item.TotalReceiptAmountCurrencyInclusive}",
                Properties.USER_FIELD1 => chart_item.UserField1,
                Properties.USER_FIELD2 => chart_item.UserField2,
                Properties.USER_FIELD3 => chart_item.UserField3,
                _ => null,
            };
        }
    }
}
