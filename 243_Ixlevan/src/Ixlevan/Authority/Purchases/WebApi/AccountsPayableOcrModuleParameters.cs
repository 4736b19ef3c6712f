/*
 * Model for the OCR module parameters. Newtonsoft.Json maps each camelCase JSON name to a
 * property, and an absent or null value leaves the property null.
 */
using System = global::System;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// The accounts-payable OCR module parameters (written for the build: the generated model was not shipped; its members are those the purchases connector (247) reads).
    /// </summary>
    public class AccountsPayableOcrModuleParameters
    {
        /// <summary>
        /// DefaultPostingDate and DisplayBankDetails are kept as raw strings; no date or flag
        /// parsing happens here.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("defaultPostingDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DefaultPostingDate { get; set; }

        [global::Newtonsoft.Json.JsonProperty("displayBankDetails", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DisplayBankDetails { get; set; }

        /// <summary>
        /// The nullable int, double and bool members below let a missing setting stay null instead
        /// of becoming 0 or false.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("heldInvoiceToPostedLinkType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? HeldInvoiceToPostedLinkType { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceAttachmentType", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InvoiceAttachmentType { get; set; }

        /// <summary>
        /// This member is a nullable double.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("lineValueGstOverrideTolerance", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? LineValueGstOverrideTolerance { get; set; }

        /// <summary>
        /// This member is a nullable bool.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("purchasingCategorisationFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PurchasingCategorisationFlag { get; set; }
    }
}
