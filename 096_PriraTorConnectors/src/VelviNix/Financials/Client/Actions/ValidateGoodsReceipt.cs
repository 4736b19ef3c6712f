/*
 * Supplies the goods receipt specifics for the generic validation: it defines the search settings,
 * turns their values into GoodsReceiptSearchOptions, and starts a goods receipt list search on a
 * financials client. The generic validator calls the settings method when it defines settings,
 * then calls the option builder and the search, in that order. The amount setting is the only one
 * parsed; the others pass through as text.
 */
using System;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Client;
using PriraTor.Connectors.VelviNix.Financials.Common;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions
{
    internal class ValidateGoodsReceipt : IValidateHandler<GoodsReceiptSearchOptions, IGoodsReceiptDetails>
    {
        public void AddSettingsDefinitions(ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(API_ENDPOINT_SUFFIX,
                "API Endpoint Suffix",
                "Customise the suffix to be used to query Goods Receipts API endpoint, or leave blank to use the default");

            setting_definitions.AddTextSetting(PURCHASE_ORDER_NUMBER,
                "Purchase Order Number",
                "The purchase order number to search for.",
                defaultValue: "");
            setting_definitions.AddTextSetting(PURCHASING_SYSTEM,
                "Purchasing System",
                "The purchasing system to search for.",
                defaultValue: "");
            setting_definitions.AddTextSetting(TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT,
                "Total Receipt Amount (Including Base Amount)",
                "The purchase order total receipt amount to search for.",
                defaultValue: "");
            setting_definitions.AddTextSetting(REFERENCE1,
                "Reference 1",
                "Filter purchase orders on the Reference1 field.",
                defaultValue: "");
            setting_definitions.AddTextSetting(REFERENCE2,
                "Reference 2",
                "Filter purchase orders on the Reference2 field.",
                defaultValue: "");
        }

        /// <summary>
        /// Setting keys shared by AddSettingsDefinitions and GetSearchParamsFromSettings; changing
        /// one changes which stored setting is read.
        /// </summary>
        const string API_ENDPOINT_SUFFIX = "ApiEndpointSuffix";
        const string PURCHASE_ORDER_NUMBER = "PurchaseOrderNumber";
        const string PURCHASING_SYSTEM = "PurchasingSystem";
        const string TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT = "TotalReceiptIncludingBaseAmount";
        const string REFERENCE1 = "Reference1";
        const string REFERENCE2 = "Reference2";


        public GoodsReceiptSearchOptions GetSearchParamsFromSettings(IContext context, ISettings validation_settings)
        {
            // Placeholders are replaced before parsing, so the amount can come from a runtime
            // value.
            var decimalString = context.ReplacePlaceholders(validation_settings[TOTAL_RECEIPT_INCLUDING_BASE_AMOUNT].Value);
            decimal? totalReceiptAmount = null;
            // Only null or empty counts as absent and leaves the amount null; any other text,
            // including spaces alone, must parse. decimal.TryParse uses the current culture, so
            // with a culture that uses a period as the decimal separator, "125.50" becomes
            // 125.50m.
            if (!string.IsNullOrEmpty(decimalString))
            {
                if (decimal.TryParse(decimalString, out var d))
                {
                    totalReceiptAmount = d;
                }
                else
                {
                    // Thrown instead of ignoring the bad value; when called from the generic
                    // validator, this surfaces as a Failure result, not as an invalid value.
                    throw new FormatException($"The value, '{decimalString}', for the Total Receipt Amount setting is not a valid decimal format");
                }
            }

            // The endpoint suffix is taken as stored, without placeholder replacement, unlike the
            // text filters.
            return new GoodsReceiptSearchOptions
            {
                ApiEndpointSuffix = validation_settings[API_ENDPOINT_SUFFIX].Value,
                PurchaseOrderNumber = context.ReplacePlaceholders(validation_settings[PURCHASE_ORDER_NUMBER].Value),
                PurchasingSystem = context.ReplacePlaceholders(validation_settings[PURCHASING_SYSTEM].Value),
                TotalReceiptIncludingBaseAmount = totalReceiptAmount,
                Reference1 = context.ReplacePlaceholders(validation_settings[REFERENCE1].Value),
                Reference2 = context.ReplacePlaceholders(validation_settings[REFERENCE2].Value),
            };
        }


        public IApiCollection<IGoodsReceiptDetails> ExecuteSearchAsync(
            IContext context,
            IFinancialsClient client,
            GoodsReceiptSearchOptions search_params,
            int page_size)
        {
            context.Logger.LogInformation("Searching goods receipts list");

            // The filter options are mapped into the search element the client expects.
            var searchElement = new GoodsReceiptSearchMapper().Map(search_params);


            // The page size comes from the caller; the generic validator passes 1.
            var requestOptions = new RequestOptions(page_size);
            // The suffix is only set when non-empty, so a blank setting keeps the RequestOptions
            // default.
            if (!string.IsNullOrEmpty(search_params.ApiEndpointSuffix))
            {
                requestOptions.ApiEndpointSuffix = search_params.ApiEndpointSuffix;
            }
            // Returns the collection without awaiting; the caller fetches the first page and
            // disposes the collection if it is async-disposable.
            return client.SearchGoodsReceiptListAsync(searchElement, requestOptions);
            
        }
    }
}
