/*
 * Exposes a purchase order search to the connector SDK. It registers one text setting and
 * publishes a single search type built from `_searchFieldDefinitions`. It converts incoming
 * queries through SearchQueryConverter using that same list, runs them through the client with an
 * optional endpoint suffix, and turns the returned orders into nodes. The nested Properties class
 * holds the keys shared by MakeSearchNodeProperties, which decides which columns exist, and
 * MakeNodePropertyValue, which reads each column from an order. Both switches and the ALL set
 * therefore have to list the same names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions
{
    internal class SearchPurchaseOrdersCI : ISearchHandler<PurchaseOrderCISearchFields, IPurchaseOrderDetailsCI>
    {
		/// <summary>
		/// Serves both GetSearchTypesAsync, which advertises these fields, and LoadSearchParams,
		/// which looks them up by Id when converting filters. The Ids are matched
		/// case-insensitively against incoming filter FieldIds, and a filter naming an Id missing
		/// from this list makes the conversion throw. Only the purchase order number allows a
		/// contains match; every other field is equals-only.
		/// </summary>
		private readonly IReadOnlyList<SearchFieldDefinition<PurchaseOrderCISearchFields>> _searchFieldDefinitions = new List<SearchFieldDefinition<PurchaseOrderCISearchFields>>()
		{
            new SearchFieldDefinition<PurchaseOrderCISearchFields>("SupplierAccountNumber", "Supplier Account Number", SearchFieldOperators.EqualsOnly, PurchaseOrderCISearchFields.SupplierAccountNumber),
			new SearchFieldDefinition<PurchaseOrderCISearchFields>("PurchaseOrderNumber", "Purchase Order Number", SearchFieldOperators.ContainsOnly, PurchaseOrderCISearchFields.PurchaseOrderNumber),
			new SearchFieldDefinition<PurchaseOrderCISearchFields>("PurchaseOrderStatus", "Purchase Order Status", SearchFieldOperators.EqualsOnly, PurchaseOrderCISearchFields.PurchaseOrderStatus),
			new SearchFieldDefinition<PurchaseOrderCISearchFields>("Reference1", "Reference 1", SearchFieldOperators.EqualsOnly, PurchaseOrderCISearchFields.Reference1),
			new SearchFieldDefinition<PurchaseOrderCISearchFields>("LocationCode", "Location Code", SearchFieldOperators.EqualsOnly, PurchaseOrderCISearchFields.LocationCode),
        };

		// Setting ID's
		private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";

        /// <summary>
        /// The setting's default is an empty string, and LoadRequestOptions reads it back under the
        /// same `API_ENDPOINT_SUFFIX` key.
        /// </summary>
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Purchase Orders Ci API endpoint, or leave blank to use the default", TextBoxValidations.None, string.Empty);
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token)
        {
            // Only one search type is ever returned, and its fields are added in the order of
            // `_searchFieldDefinitions`.
            var search_type = new SearchType("PurchaseOrders", "Purchase Orders"); 

			foreach (var field in _searchFieldDefinitions)
			{
				search_type.Fields.Add(new SearchField(field.Id, field.DisplayName, field.Operators, field.DefaultValue));
			}
           
            // The result is built synchronously and wrapped in an already-completed task; the
            // status is always Success.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, new SearchType[]
            {
                search_type
            }));
        }

        public ISearchElement<PurchaseOrderCISearchFields> LoadSearchParams(ISettings settings, LocalisationHelper localisation, SearchQuery search_query)
        {
			// Empty filters are dropped and an unknown field Id throws, as handled inside
			// SearchQueryConverter.
			return SearchQueryConverter.ToSearchExpression(search_query, _searchFieldDefinitions);
        }

        public RequestOptions LoadRequestOptions(ISettings settings)
        {
			string? endpoint_suffix = null;
			// A null or blank setting leaves the suffix as null, so the client never receives an
			// empty string as the suffix.
			if (!string.IsNullOrEmpty(settings[API_ENDPOINT_SUFFIX].Value))
			{
				endpoint_suffix = settings[API_ENDPOINT_SUFFIX].Value;
			}

			var options = new RequestOptions
			{
				ApiEndpointSuffix = endpoint_suffix
			};
			return options;
        }

		public IApiCollection<IPurchaseOrderDetailsCI> ExecuteSearchAsync(IContext context, IFinancialsClient client, ISearchElement<PurchaseOrderCISearchFields> search_expression, RequestOptions request_options)
        {
			context.Logger.LogInformation("Searching purchase orders list");
			// The collection from the client is handed straight back; nothing is awaited or
			// enumerated here.
			var result = client.SearchPurchaseOrderListCIAsync(search_expression, request_options);
			return result;
        }

        public IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<IPurchaseOrderDetailsCI> selected_items, IEnumerable<NodeProperty>? properties)
        {
			var results = new SearchNodeList();
			foreach(var item in selected_items) 
            {
                // A null OrderNumber gives an empty Id and a name ending in "Purchase Order " with
                // nothing after it. When properties is null the node's Properties is null too.
                // Each property Id becomes a dictionary key, so duplicate Ids would make
                // ToDictionary throw, and unrecognised Ids map to null.
                results.Add(new SearchNode
                {
                    Id = item.OrderNumber ?? "",
                    Name = $"Purchase Order {item.OrderNumber}",
                    Properties = properties?.ToDictionary(x => x.Id, x => MakeNodePropertyValue(item, x.Id))
                });
            }
            return results;
        }

		public IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string>? display_fields, LocalisationHelper localisation)
		{
			List<NodeProperty> properties = [];

			List<string> fields_to_check = [];
			// A null or empty selection yields every known property. Otherwise names not in ALL
			// are dropped, while the caller's order and any repeated names are kept.
			if (display_fields == null || !display_fields.Any()) // If there are no selected fields to view, output all fields
			{
				fields_to_check.AddRange(Properties.ALL);
			}
			else
			{
				fields_to_check.AddRange(display_fields.Where(x => Properties.ALL.Contains(x)));
			}

			
			foreach (var field in fields_to_check)
			{
				// Each NodeProperty Id equals the case constant's value, so MakeNodePropertyValue
				// can later resolve it. Line count, the two amounts and the back order number are
				// typed Number, while the due date is typed String.
				switch (field)
				{
					case Properties.AMENDMENT_STATUS:
						properties.Add(new NodeProperty("AmendmentStatus", "Amendment Status", NodePropertyTypes.String));
						break;

					case Properties.DEFAULT_DUE_DATE:
						properties.Add(new NodeProperty("DefaultDueDate", "Default Due Date", NodePropertyTypes.String));
						break;

					case Properties.ORDER_COMMENT:
						properties.Add(new NodeProperty("OrderComment", "Order Comment", NodePropertyTypes.String));
						break;

					case Properties.ORDER_NUMBER:
						properties.Add(new NodeProperty("OrderNumber", "Order Number", NodePropertyTypes.String));
						break;

					case Properties.ORDER_STATUS:
						properties.Add(new NodeProperty("OrderStatus", "Order Status", NodePropertyTypes.String));
						break;

					case Properties.ORDER_TYPE:
						properties.Add(new NodeProperty("OrderType", "Order Type", NodePropertyTypes.String));
						break;

					case Properties.REQUISITION_USER_NAME:
						properties.Add(new NodeProperty("RequisitionUserName", "Requisition User Name", NodePropertyTypes.String));
						break;

					case Properties.REFERENCE_1:
						properties.Add(new NodeProperty("Reference1", "Reference 1", NodePropertyTypes.String));
						break;

					case Properties.SUPPLIER_ACCOUNT_NUMBER_INTERNAL:
						properties.Add(new NodeProperty("SupplierAccountNumberInternal", "Supplier Account Number Internal", NodePropertyTypes.String));
						break;

					case Properties.SUPPLIER_NAME:
						properties.Add(new NodeProperty("SupplierName", "Supplier Name", NodePropertyTypes.String));
						break;

					case Properties.TOTAL_NUMBER_LINES:
						properties.Add(new NodeProperty("TotalNumberLines", "Total Number Lines", NodePropertyTypes.Number));
						break;

					case Properties.TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE:
						properties.Add(new NodeProperty("TotalOrderAmountCurrencyInclusive", "Total Order Amount Currency Inclusive", NodePropertyTypes.Number));
						break;

					case Properties.TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE:
						properties.Add(new NodeProperty("TotalReceiptAmountCurrencyInclusive", "Total Receipt Amount Currency Inclusive", NodePropertyTypes.Number));
						break;

					case Properties.LOCATION_CODE:
						properties.Add(new NodeProperty("LocationCode", "Location Code", NodePropertyTypes.String));
						break;

					case Properties.BACK_ORDER_NUMBER:
						properties.Add(new NodeProperty("BackOrderNumber", "Back Order Number", NodePropertyTypes.Number));
						break;

					// Reached only if ALL gains a name that has no case here, because
					// fields_to_check is already filtered against ALL.
					default:
						break;
				}
			}
        
			return properties;
        }

		/// <summary>
		/// Maps a property key to its value as a string, matching the Ids produced by
		/// MakeSearchNodeProperties. Numeric members are rendered through string interpolation,
		/// which uses the current culture's formatting for formattable values.
		/// </summary>
		static string? MakeNodePropertyValue(IPurchaseOrderDetailsCI chart_item, string property_name)
        {
            switch (property_name)
            {
                case Properties.AMENDMENT_STATUS:
                    return chart_item.AmendmentStatus;

                case Properties.DEFAULT_DUE_DATE:
                    return chart_item.DefaultDueDate;

                case Properties.ORDER_COMMENT:
                    return chart_item.OrderComment;

                case Properties.ORDER_NUMBER:
                    return chart_item.OrderNumber;

                case Properties.ORDER_STATUS:
                    return chart_item.OrderStatus;

                case Properties.ORDER_TYPE:
                    return chart_item.OrderType;

                case Properties.REQUISITION_USER_NAME:
                    return chart_item.RequisitionUserName;

                case Properties.REFERENCE_1:
                    return chart_item.Reference1;

                case Properties.SUPPLIER_ACCOUNT_NUMBER_INTERNAL:
                    return chart_item.SupplierAccountNumberInternal;

                case Properties.SUPPLIER_NAME:
                    return chart_item.SupplierName;

                case Properties.TOTAL_NUMBER_LINES:
                    return $"{chart_item.TotalNumberLines}";

                case Properties.TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE:
                    return $"{chart_item.TotalOrderAmountCurrencyInclusive}";

                case Properties.TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE:
                    return $"{chart_item.TotalReceiptAmountCurrencyInclusive}";

                case Properties.LOCATION_CODE:
                    return chart_item.LocationCode;

                case Properties.BACK_ORDER_NUMBER:
                    return $"{chart_item.BackOrderNumber}";

                // Unknown keys give null, which ends up as that key's value in the node's property
                // dictionary.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The constants have to be compile-time constants to serve as case labels. ALL repeats the
        /// same strings as literals, so adding a property means updating the constants, ALL and
        /// both switches together.
        /// </summary>
        private class Properties
        {
            public const string AMENDMENT_STATUS = "AmendmentStatus";
            public const string DEFAULT_DUE_DATE = "DefaultDueDate";
            public const string ORDER_COMMENT = "OrderComment";
            public const string ORDER_NUMBER = "OrderNumber";
            public const string ORDER_STATUS = "OrderStatus";
            public const string ORDER_TYPE = "OrderType";
            public const string REQUISITION_USER_NAME = "RequisitionUserName";
            public const string REFERENCE_1 = "Reference1";
            public const string SUPPLIER_ACCOUNT_NUMBER_INTERNAL = "SupplierAccountNumberInternal";
            public const string SUPPLIER_NAME = "SupplierName";
            public const string TOTAL_NUMBER_LINES = "TotalNumberLines";
            public const string TOTAL_ORDER_AMOUNT_CURRENCY_INCLUSIVE = "TotalOrderAmountCurrencyInclusive";
            public const string TOTAL_RECEIPT_AMOUNT_CURRENCY_INCLUSIVE = "TotalReceiptAmountCurrencyInclusive";
            public const string LOCATION_CODE = "LocationCode";
            public const string BACK_ORDER_NUMBER = "BackOrderNumber";

            public static readonly HashSet<string> ALL = new HashSet<string>()
            {
		        "AmendmentStatus",
		        "DefaultDueDate",
		        "OrderComment",
		        "OrderNumber",
		        "OrderStatus",
		        "OrderType",
		        "RequisitionUserName",
		        "Reference1",
		        "SupplierAccountNumberInternal",
		        "SupplierName",
		        "TotalNumberLines",
		        "TotalOrderAmountCurrencyInclusive",
		        "TotalReceiptAmountCurrencyInclusive",
		        "LocationCode",
		        "BackOrderNumber"
            };
        }
    }
}
