// The Authority Altitude API's accounts-payable model of this name (written for the build: not shipped here), as 243's for the Authority API.
using System = global::System;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// A creditor's payment site within a category (written for the build: the generated model was not shipped; its members are those the Authority Altitude connector (202) reads).
    /// </summary>
    public class CreditorCategorySiteData
    {
        /// <summary>
        /// These three integers are nullable and stay null when their members are missing.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("creditorId", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CreditorId { get; set; }

        [global::Newtonsoft.Json.JsonProperty("categoryCode", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? CategoryCode { get; set; }

        [global::Newtonsoft.Json.JsonProperty("siteNumber", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? SiteNumber { get; set; }

        /// <summary>
        /// Like every string here, null when absent and omitted on write when null.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("creditorName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CreditorName { get; set; }

        [global::Newtonsoft.Json.JsonProperty("sitePayeeName", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SitePayeeName { get; set; }

        /// <summary>
        /// Kept as the string the server sends, not converted to a bool, so any value passes
        /// through unchanged.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("activeFlag", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ActiveFlag { get; set; }

        /// <summary>
        /// AbnGstRegistered and AbnNonGstRegistered are separate strings. Each is read on its own,
        /// and neither is checked against the other.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("abnGstRegistered", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AbnGstRegistered { get; set; }

        [global::Newtonsoft.Json.JsonProperty("abnNonGstRegistered", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AbnNonGstRegistered { get; set; }

        /// <summary>
        /// Held as a string, so a value sent as a JSON string keeps its leading zeros.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("bankBsbNumber", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankBsbNumber { get; set; }

        /// <summary>
        /// Also a string, so its digits are never parsed into a number.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("bankAccountNumber", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Only the first postal address line is mapped. Other address members in the JSON are
        /// ignored on read.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty("postalAddressLine1", Required = global::Newtonsoft.Json.Required.Default, NullValueHandling = global::Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PostalAddressLine1 { get; set; }
    }
}
