using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// InvoiceInit
    /// </summary>
    [DataContract]
    public class OfficeInvoiceInit {
        /// <summary>
        /// Gets or Sets Preferences
        /// </summary>
        [DataMember(Name="Preferences", EmitDefaultValue=false)]
        public Preferences Preferences { get; set; }

        /// <summary>
        /// Last invoice number allocated for credit staff
        /// </summary>
        /// <value>Last invoice number allocated for credit staff</value>
        [DataMember(Name="LastInvoiceNumber", EmitDefaultValue=false)]
        public string LastInvoiceNumber { get; set; }

        /// <summary>
        /// Collection of tax codes used to populate dropdowns.
        /// </summary>
        /// <value>Collection of tax codes used to populate dropdowns.</value>
        [DataMember(Name="TaxCodes", EmitDefaultValue=false)]
        public List<InitialisationTaxCode> TaxCodes { get; set; }

        /// <summary>
        /// Collection of Invoice Layout used to populate dropdowns.
        /// </summary>
        /// <value>Collection of Invoice Layout used to populate dropdowns.</value>
        [DataMember(Name="Layouts", EmitDefaultValue=false)]
        public List<InvoiceLayoutList> Layouts { get; set; }

        /// <summary>
        /// Collection of Office Payment items included on the invoice.
        /// </summary>
        /// <value>Collection of Office Payment items included on the invoice.</value>
        [DataMember(Name="OfficePaymentItems", EmitDefaultValue=false)]
        public List<InitialisationOfficePaymentItem> OfficePaymentItems { get; set; }

        /// <summary>
        /// Collection of Office Disb/Cost Journal items included on the invoice.
        /// </summary>
        /// <value>Collection of Office Disb/Cost Journal items included on the invoice.</value>
        [DataMember(Name="OfficeDisbJournItems", EmitDefaultValue=false)]
        public List<InitialisationOfficeDisbJournItem> OfficeDisbJournItems { get; set; }

        /// <summary>
        /// Collection of anticipated disbursements included on the invoice.
        /// </summary>
        /// <value>Collection of anticipated disbursements included on the invoice.</value>
        [DataMember(Name="AnticipatedDisbursements", EmitDefaultValue=false)]
        public List<InitialisationOfficeAnticipatedDisbursement> AnticipatedDisbursements { get; set; }

        /// <summary>
        /// Collection of Fees Incurred included on the invoice.
        /// </summary>
        /// <value>Collection of Fees Incurred included on the invoice.</value>
        [DataMember(Name="Fees", EmitDefaultValue=false)]
        public List<InitialisationFee> Fees { get; set; }

        /// <summary>
        /// Collection of Cost Recoveries included on the invoice.
        /// </summary>
        /// <value>Collection of Cost Recoveries included on the invoice.</value>
        [DataMember(Name="CostRecoveries", EmitDefaultValue=false)]
        public List<InitialisationCostRecovery> CostRecoveries { get; set; }

        /// <summary>
        /// Count of transactions in Office Module with different &#39;Other Bill Mode&#39;
        /// </summary>
        /// <value>Count of transactions in Office Module with different &#39;Other Bill Mode&#39;</value>
        [DataMember(Name="TransOtherBillModeCount", EmitDefaultValue=false)]
        public int? TransOtherBillModeCount { get; set; }

        /// <summary>
        /// Fixed/Capped policy of the matter.
        /// 0 = Not Fixed &amp; Not Capped
        /// 1 = Fixed
        /// 2 = Capped
        /// </summary>
        /// <value>Fixed/Capped policy of the matter.
        /// 0 = Not Fixed &amp; Not Capped
        /// 1 = Fixed
        /// 2 = Capped</value>
        [DataMember(Name="MatterFixed", EmitDefaultValue=false)]
        public int? MatterFixed { get; set; }

        /// <summary>
        /// Fixed fee/Capped amount of the matter
        /// </summary>
        /// <value>Fixed fee/Capped amount of the matter</value>
        [DataMember(Name="MatterFixedAmount", EmitDefaultValue=false)]
        public double? MatterFixedAmount { get; set; }

        /// <summary>
        /// Trust balance of the matter
        /// </summary>
        /// <value>Trust balance of the matter</value>
        [DataMember(Name="TrustBalAmount", EmitDefaultValue=false)]
        public double? TrustBalAmount { get; set; }

        /// <summary>
        /// Credit balance of the matter
        /// </summary>
        /// <value>Credit balance of the matter</value>
        [DataMember(Name="CreditBalAmount", EmitDefaultValue=false)]
        public double? CreditBalAmount { get; set; }

        /// <summary>
        /// PTF amount of the matter
        /// </summary>
        /// <value>PTF amount of the matter</value>
        [DataMember(Name="PTFAmount", EmitDefaultValue=false)]
        public double? PTFAmount { get; set; }

        /// <summary>
        /// Collection of fees recorded in the Office Module per task codes
        /// </summary>
        /// <value>Collection of fees recorded in the Office Module per task codes</value>
        [DataMember(Name="TaskCodeFees", EmitDefaultValue=false)]
        public List<InitialisationTaskCodeFee> TaskCodeFees { get; set; }

        /// <summary>
        /// Collection of cost recoveries recorded in the Office Module per task codes
        /// </summary>
        /// <value>Collection of cost recoveries recorded in the Office Module per task codes</value>
        [DataMember(Name="TaskCodeCostRecoveries", EmitDefaultValue=false)]
        public List<InitialisationTaskCodeCostRecovery> TaskCodeCostRecoveries { get; set; }

        /// <summary>
        /// Country code to assist in selecting the correct &#39;rapid pay&#39; URL to use.
        /// 1 - Australia
        /// 4 - Israel
        /// 56 - Belgium
        /// 109 - New Zealand
        /// 115 - Brazil
        /// 189 - United States of America
        /// 204 - United Kingdom
        /// 451 - Singapore
        /// 458 - Malaysia
        /// </summary>
        /// <value>Country code to assist in selecting the correct &#39;rapid pay&#39; URL to use.
        /// 1 - Australia
        /// 4 - Israel
        /// 56 - Belgium
        /// 109 - New Zealand
        /// 115 - Brazil
        /// 189 - United States of America
        /// 204 - United Kingdom
        /// 451 - Singapore
        /// 458 - Malaysia</value>
        [DataMember(Name="RapidPayCountryCode", EmitDefaultValue=false)]
        public int? RapidPayCountryCode { get; set; }

        /// <summary>
        /// Used to pass across warning text to display on requested invoice.
        /// </summary>
        /// <value>Used to pass across warning text to display on requested invoice.</value>
        [DataMember(Name="Warning", EmitDefaultValue=false)]
        public string Warning { get; set; }

        /// <summary>
        /// True when firm has rapid pay disabled in firm settings
        /// </summary>
        /// <value>True when firm has rapid pay disabled in firm settings</value>
        [DataMember(Name="IsRapidPayDisabled", EmitDefaultValue=false)]
        public bool? IsRapidPayDisabled { get; set; }

    }
}
