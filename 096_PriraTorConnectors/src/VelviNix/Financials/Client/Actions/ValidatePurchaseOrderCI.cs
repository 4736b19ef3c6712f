/*
 * Lets a validation step search purchase orders through the CI variant of the client's purchase
 * order list call. It filters on supplier account, order number, status and location code, a
 * smaller set than the standard purchase order handler. AddSettingsDefinitions registers the
 * settings, and GetSearchParamsFromSettings reads them back by the same constant keys into a
 * PurchaseOrderCISearchOptions. ExecuteSearchAsync maps them and calls the client with the page
 * size and any configured endpoint suffix.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class ValidatePurchaseOrderCI : IValidateHandler<Common.PurchaseOrderCISearchOptions, IPurchaseOrderDetailsCI>
    {
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
        private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        private const string PURCHASE_ORDER_STATUS = "PurchaseOrderStatus";
        private const string LOCATION_CODE = "LocationCode";
        public void AddSettingsDefinitions(PriraTor.Connectors.Sdk.Client.ISettings setting_definitions)
        {
            // The suffix setting uses the shorter overload, while the filter settings below pass
            // no validation and an empty default.
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Purchase Orders Ci API endpoint, or leave blank to use the default");
            setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number", "The supplier account number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER, "Purchase Order Number", "The purchase order number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(PURCHASE_ORDER_STATUS, "Purchase Order Status", "The purchase order status to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(LOCATION_CODE, "Purchase Order Location Code", "The purchase order location code to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
        }
        /// <summary>
        /// The suffix is read as typed, and the four filter values go through ReplacePlaceholders,
        /// with the order number and status stored in PONumber and POStatus.
        /// </summary>
        public Common.PurchaseOrderCISearchOptions GetSearchParamsFromSettings(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.Connectors.Sdk.Client.ISettings validation_settings)
        {
            return new Common.PurchaseOrderCISearchOptions
            {
                ApiEndpointSuffix = validation_settings[API_ENDPOINT_SUFFIX].Value,
                SupplierAccountNumber = context.ReplacePlaceholders(validation_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
                PONumber = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_NUMBER].Value),
                POStatus = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_STATUS].Value),
                LocationCode = context.ReplacePlaceholders(validation_settings[LOCATION_CODE].Value)
            };
        }
        public IApiCollection<IPurchaseOrderDetailsCI> ExecuteSearchAsync(PriraTor.Connectors.Sdk.Client.IContext context, IFinancialsClient client, Common.PurchaseOrderCISearchOptions search_params, int page_size)
        {
            context.Logger.LogInformation("Searching purchase orders list");
            var po_search = new Common.PurchaseOrderCISearchMapper().Map(search_params);
            var request_options = new RequestOptions(page_size);
            // A null or empty suffix leaves RequestOptions on its default, and only configured
            // text overrides it.
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                request_options.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }
            // Uses the CI list call rather than SearchPurchaseOrderListAsync and passes
            // CancellationToken.None, so the search cannot be cancelled from here.
            return client.SearchPurchaseOrderListCIAsync(po_search, request_options, CancellationToken.None);
        }
    }
}
