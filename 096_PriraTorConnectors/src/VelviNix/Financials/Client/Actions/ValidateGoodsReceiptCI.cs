/*
 * Lets a validation step search goods receipts through the CI search call of the financials
 * client. AddSettingsDefinitions registers five text settings. GetSearchParamsFromSettings reads
 * them back by the same constant keys into a GoodsReceiptCISearchOptions. ExecuteSearchAsync maps
 * those options to a search object and hands it to the client with the page size. The keys must
 * match between the first two methods, which is why both use the shared constants.
 */
using System.Threading;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class ValidateGoodsReceiptCI : IValidateHandler<Common.GoodsReceiptCISearchOptions, IGoodsReceiptDetailsCI>
    {
        /// <summary>
        /// Each key names a setting twice, once when it is registered and once when its value is
        /// read, so changing a string here changes both sides together.
        /// </summary>
        private const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        private const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        private const string LOCATION_CODE = "LocationCode";
        private const string TOTAL_RECEIPT_AMOUNT = "TotalReceiptAmount";
        private const string BACK_ORDER_NUMBER = "BackOrderNumber";
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            // The suffix uses the shorter overload, without the validation and default arguments
            // that the four filter settings pass.
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX, "API Endpoint Suffix", "Customise the suffix to be used to query Goods Receipts Ci API endpoint, or leave blank to use the default");
            setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER, "Purchase Order Number",
                "The purchase order number to search for.", ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(LOCATION_CODE, "Purchase Order Location Code",
                "The purchase order location code to search for.", ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(TOTAL_RECEIPT_AMOUNT, "Total Receipt Amount",
                "The purchase order total receipt amount to search for.", ConnectorTextBoxValidations.None, "");
            setting_definitions.AddTextSetting(BACK_ORDER_NUMBER, "Back Order Number",
                "The purchase order back order number to search for", ConnectorTextBoxValidations.None, "");
        }
        public Common.GoodsReceiptCISearchOptions GetSearchParamsFromSettings(IContext context, ISettings validation_settings)
        {
            return new Common.GoodsReceiptCISearchOptions
            {
                ApiEndpointSuffix = validation_settings[API_ENDPOINT_SUFFIX].Value,
                PurchaseOrderNumber = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_NUMBER].Value),
                LocationCode = context.ReplacePlaceholders(validation_settings[LOCATION_CODE].Value),
                TotalReceiptAmount = context.ReplacePlaceholders(validation_settings[TOTAL_RECEIPT_AMOUNT].Value),
                BackOrderNumber = context.ReplacePlaceholders(validation_settings[BACK_ORDER_NUMBER].Value)
            };
        }
        public IApiCollection<IGoodsReceiptDetailsCI> ExecuteSearchAsync(IContext context, IFinancialsClient client, Common.GoodsReceiptCISearchOptions search_params, int page_size)
        {
            context.Logger.LogInformation("Searching goods receipts list");
            var goods_receipt_search = new Common.GoodsReceiptCISearchMapper().Map(search_params);
            var request_options = new RequestOptions(page_size);
            // A null or empty suffix leaves RequestOptions on its default suffix, so a blank
            // setting keeps the default, while a value such as "v2" replaces it.
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                request_options.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }
            // The client's collection is returned unawaited, and CancellationToken.None means this
            // search cannot be cancelled from here.
            return client.SearchGoodsReceiptListCIAsync(goods_receipt_search, request_options, CancellationToken.None);
        }
    }
}
