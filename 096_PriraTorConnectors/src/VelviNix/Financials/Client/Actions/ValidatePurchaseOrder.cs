/*
 * Lets a validation step search purchase orders through the financials client's standard purchase
 * order list call. AddSettingsDefinitions registers ten text settings, and
 * GetSearchParamsFromSettings reads them back through the same constant keys into a
 * PurchaseOrderSearchOptions. ExecuteSearchAsync maps those options to a search object and sends
 * it with the page size. An optional endpoint suffix setting can replace the request's default
 * suffix, and every other setting is a search filter whose text is resolved with
 * ReplacePlaceholders.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class ValidatePurchaseOrder : IValidateHandler<Common.PurchaseOrderSearchOptions, IPurchaseOrderDetails>
    {
        /// <summary>
        /// Each key is used twice, once to register the setting and once to read it, so changing a
        /// string here keeps both in step.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        private const string PURCHASING_SYSTEM = "PurchasingSystem";
        private const string SUPPLIER_ACCOUNT_NUMBER = "SupplierAccountNumber";
        private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        private const string PURCHASE_ORDER_STATUS = "PurchaseOrderStatus";
        private const string REFERENCE1 = "Reference1";
        private const string REFERENCE2 = "Reference2";
        private const string USER_FIELD1 = "UserField1";
        private const string USER_FIELD2 = "UserField2";
        private const string USER_FIELD3 = "UserField3";
        public void AddSettingsDefinitions(PriraTor.Connectors.Sdk.Client.ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Purchase Orders Ci API endpoint, or leave blank to use the default");
            // Purchasing system starts with a non-empty default, so the search is narrowed by it
            // unless a user clears the setting.
            setting_definitions.AddTextSetting(PURCHASING_SYSTEM, "Purchasing System", "The document register to search.", Sdk.Client.ConnectorTextBoxValidations.None, "CAUP");
            setting_definitions.AddTextSetting(SUPPLIER_ACCOUNT_NUMBER, "Supplier Account Number",
                "The supplier account number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER, "Purchase Order Number",
                "The purchase order number to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(PURCHASE_ORDER_STATUS, "Purchase Order Status",
                "The purchase order status to search for.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(REFERENCE1, "Reference 1",
                "Filter purchase orders on the Reference1 field.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(REFERENCE2, "Reference 2",
                "Filter purchase orders on the Reference2 field.", Sdk.Client.ConnectorTextBoxValidations.None, "");
            // The three user fields use the shorter overload, without the validation and default
            // arguments the other filters pass.
            setting_definitions.AddTextSetting(USER_FIELD1, "User Field 1",
                "Filter purchase orders on the UserField1 field.");
            setting_definitions.AddTextSetting(USER_FIELD2, "User Field 2",
                "Filter purchase orders on the UserField2 field.");
            setting_definitions.AddTextSetting(USER_FIELD3, "User Field 3",
                "Filter purchase orders on the UserField3 field.");
        }
        /// <summary>
        /// The suffix is copied as typed, while each filter value passes through
        /// ReplacePlaceholders; the purchase order number and status settings are stored in
        /// PONumber and POStatus.
        /// </summary>
        public Common.PurchaseOrderSearchOptions GetSearchParamsFromSettings(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.Connectors.Sdk.Client.ISettings validation_settings)
        {
            return new Common.PurchaseOrderSearchOptions
            {
                ApiEndpointSuffix = validation_settings[API_ENDPOINT_SUFFIX].Value,
                PurchasingSystem = context.ReplacePlaceholders(validation_settings[PURCHASING_SYSTEM].Value),
                SupplierAccountNumber = context.ReplacePlaceholders(validation_settings[SUPPLIER_ACCOUNT_NUMBER].Value),
                PONumber = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_NUMBER].Value),
                POStatus = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_STATUS].Value),
                Reference1 = context.ReplacePlaceholders(validation_settings[REFERENCE1].Value),
                Reference2 = context.ReplacePlaceholders(validation_settings[REFERENCE2].Value),
                UserField1 = context.ReplacePlaceholders(validation_settings[USER_FIELD1].Value),
                UserField2 = context.ReplacePlaceholders(validation_settings[USER_FIELD2].Value),
                UserField3 = context.ReplacePlaceholders(validation_settings[USER_FIELD3].Value)
            };
        }
        public IApiCollection<IPurchaseOrderDetails> ExecuteSearchAsync(PriraTor.Connectors.Sdk.Client.IContext context, IFinancialsClient client, Common.PurchaseOrderSearchOptions search_params, int page_size)
        {
            context.Logger.LogInformation("Searching purchase orders list");
            var po_search = new Common.PurchaseOrderSearchMapper().Map(search_params);
            // RequestOptions starts from the page size alone, and the suffix below is applied only
            // when one is configured.
            var request_options = new RequestOptions(page_size);
            // A null or empty suffix keeps the default, matching the setting's "leave blank"
            // description, while any other text, such as "v2", replaces it.
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                request_options.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }
            // The client's collection is returned unawaited, and CancellationToken.None leaves no
            // way to cancel the search from this handler.
            return client.SearchPurchaseOrderListAsync(po_search, request_options, CancellationToken.None);
        }
    }
}
