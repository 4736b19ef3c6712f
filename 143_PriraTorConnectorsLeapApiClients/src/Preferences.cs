using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Firm billing and tax preferences. Every member is nullable, so a key missing from the
    /// payload stays null rather than turning into zero or false. With EmitDefaultValue false, null
    /// members are left out when written.
    /// </summary>
    [DataContract]
    public class Preferences
    {
        /// <summary>
        /// The wire keys in this class are PascalCase, unlike the camelCase keys on the PublicDocs
        /// and RecurringMatter shapes. Each Name must match the service's spelling exactly.
        /// </summary>
        [DataMember(Name = "InvoiceLayoutGUID", EmitDefaultValue = false)]
        public Guid? InvoiceLayoutGUID { get; set; }

        /// <summary>
        /// Null and Guid.Empty are different values here. Only null is omitted on write, because
        /// the default of Guid? is null.
        /// </summary>
        [DataMember(Name = "GSTTaxCodeGUID", EmitDefaultValue = false)]
        public Guid? GSTTaxCodeGUID { get; set; }

        /// <summary>
        /// Carried as a raw integer. The meaning of each value is not defined in this code.
        /// </summary>
        [DataMember(Name = "GSTAccountingBasis", EmitDefaultValue = false)]
        public int? GSTAccountingBasis { get; set; }

        /// <summary>
        /// Applies GST on invoice advances received
        /// </summary>
        [DataMember(Name = "InvoiceApplyGstAd", EmitDefaultValue = false)]
        public bool? InvoiceApplyGstAd { get; set; }

        /// <summary>
        /// Applies GST on invoice codings received
        /// </summary>
        [DataMember(Name = "InvoiceApplyGstCodeRec", EmitDefaultValue = false)]
        public bool? InvoiceApplyGstCodeRec { get; set; }

        /// <summary>
        /// Applies GST on invoice disbursement journal writes
        /// </summary>
        [DataMember(Name = "InvoiceApplyGstDisbJournal", EmitDefaultValue = false)]
        public bool? InvoiceApplyGstDisbJournal { get; set; }

        /// <summary>
        /// Applies GST on invoice receipts allocated
        /// </summary>
        [DataMember(Name = "InvoiceApplyGstPay", EmitDefaultValue = false)]
        public bool? InvoiceApplyGstPay { get; set; }

        /// <summary>
        /// GST expense tax code used by Xero integration
        /// </summary>
        [DataMember(Name = "GstXeroTaxCodeExpenseGUID", EmitDefaultValue = false)]
        public Guid? GstXeroTaxCodeExpenseGUID { get; set; }

        /// <summary>
        /// Interest Rate % for late fees
        /// </summary>
        [DataMember(Name = "LateFeesInterestRatePercent", EmitDefaultValue = false)]
        public double? LateFeesInterestRatePercent { get; set; }

        /// <summary>
        /// The number of days between the Invoice Date and the Due Date
        /// </summary>
        [DataMember(Name = "InvoiceTerm", EmitDefaultValue = false)]
        public int? InvoiceTerm { get; set; }

        /// <summary>
        /// External Accounting Platform where the integration has been setup
        /// </summary>
        [DataMember(Name = "ExternalAccountingPlatform", EmitDefaultValue = false)]
        public int? ExternalAccountingPlatform { get; set; }

        /// <summary>
        /// A numeric code as sent by the service, not a text country code.
        /// </summary>
        [DataMember(Name = "CountryCode", EmitDefaultValue = false)]
        public int? CountryCode { get; set; }

        /// <summary>
        /// If set to 1, indicates RapidPay has been Activate
        /// </summary>
        [DataMember(Name = "RapidPayTurnedOn", EmitDefaultValue = false)]
        public int? RapidPayTurnedOn { get; set; }

        /// <summary>
        /// If set to 1 footers will be applied from the office location they are made in
        /// </summary>
        [DataMember(Name = "RapidPayUseOfficeFooters", EmitDefaultValue = false)]
        public int? RapidPayUseOfficeFooters { get; set; }

        /// <summary>
        /// A string even though the other ledger references in this class are GUIDs.
        /// </summary>
        [DataMember(Name = "GLAccountCodeLNTXero", EmitDefaultValue = false)]
        public string GLAccountCodeLNTXero { get; set; }

        /// <summary>
        /// The URL for invoices to make a payment via rapidpay
        /// </summary>
        [DataMember(Name = "RapidPayURL", EmitDefaultValue = false)]
        public string RapidPayURL { get; set; }

        /// <summary>
        /// The biller code to be applied on invoices
        /// </summary>
        [DataMember(Name = "RapidPayBillerCode", EmitDefaultValue = false)]
        public string RapidPayBillerCode { get; set; }

        /// <summary>
        /// The default chargeable seconds per units.
        /// </summary>
        [DataMember(Name = "SecondsPerUnit", EmitDefaultValue = false)]
        public int? SecondsPerUnit { get; set; }

        /// <summary>
        /// Apply compounding late fees charge?
        /// </summary>
        [DataMember(Name = "LateFeesCompoundInterest", EmitDefaultValue = false)]
        public bool? LateFeesCompoundInterest { get; set; }

        /// <summary>
        /// Enable deducted non-billable when generating invoice by default?
        /// </summary>
        [DataMember(Name = "InvoicesIncludeNotBillable", EmitDefaultValue = false)]
        public bool? InvoicesIncludeNotBillable { get; set; }

    }
}
