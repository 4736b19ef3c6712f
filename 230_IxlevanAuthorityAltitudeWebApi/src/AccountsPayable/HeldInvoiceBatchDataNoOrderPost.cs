// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A held invoice batch posted without a purchase order. Fields marked Required.Always must be
    /// present when serializing, or Newtonsoft throws.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.16.0.0 (NJsonSchema v10.7.1.0 (Newtonsoft.Json v12.0.0.0))")]
    public class HeldInvoiceBatchDataNoOrderPost 
    {
        /// <summary>
        /// Non-nullable ints are always written, so an unset id goes out as 0 rather than being
        /// omitted.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("creditorId", Required = global::Newtonsoft.Json.Required.Always)]
        public int CreditorId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Always)]
        public int CategoryCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("paymentSite", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PaymentSite { get; set; }

        /// <summary>
        /// Required.Always also rejects null, so InvoiceReference and InvoiceDescription must be
        /// set to a string before posting.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceReference", Required = global::Newtonsoft.Json.Required.Always)]
        public string InvoiceReference { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? InvoiceDate { get; set; }

        [global::Newtonsoft.Json.JsonProperty("paymentDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? PaymentDate { get; set; }

        /// <summary>
        /// Needed here because no order is given; the order-based posts leave out the
        /// requisitioner.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("requisitionerId", Required = global::Newtonsoft.Json.Required.Always)]
        public int RequisitionerId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("requisitionerPosition", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string RequisitionerPosition { get; set; }

        /// <summary>
        /// Always written; an unset value goes out as 0.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("invoiceValue", Required = global::Newtonsoft.Json.Required.Always)]
        public double InvoiceValue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("gstValue", Required = global::Newtonsoft.Json.Required.Always)]
        public double GstValue { get; set; }

        [global::Newtonsoft.Json.JsonProperty("invoiceDescription", Required = global::Newtonsoft.Json.Required.Always)]
        public string InvoiceDescription { get; set; }

        /// <summary>
        /// Optional; when null it is left out of the request.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("heldStatusCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? HeldStatusCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("postedDate", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public global::System.DateTime? PostedDate { get; set; }
    }
}
