using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System;
using System.Net.Http.Headers;
using System.IO;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// InvoiceReverseInvoice
    /// </summary>
    [DataContract]
    public class OfficeInvoiceReverseInvoice {
        /// <summary>
        /// Invoice ID
        /// </summary>
        /// <value>Invoice ID</value>
        [DataMember(Name="InvoiceGUID", EmitDefaultValue=false)]
        public Guid? InvoiceGUID { get; set; }

        /// <summary>
        /// Anchor invoice ID
        /// </summary>
        /// <value>Anchor invoice ID</value>
        [DataMember(Name="ReversedInvoiceGUID", EmitDefaultValue=false)]
        public Guid? ReversedInvoiceGUID { get; set; }

        /// <summary>
        /// Invoice number
        /// </summary>
        /// <value>Invoice number</value>
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// Auto number
        /// </summary>
        /// <value>Auto number</value>
        [DataMember(Name="AutoNumber", EmitDefaultValue=false)]
        public int? AutoNumber { get; set; }

        /// <summary>
        /// Transaction date
        /// </summary>
        /// <value>Transaction date</value>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Inclusive tax flag
        /// </summary>
        /// <value>Inclusive tax flag</value>
        [DataMember(Name="IncTax", EmitDefaultValue=false)]
        public int? IncTax { get; set; }

        /// <summary>
        /// File number
        /// </summary>
        /// <value>File number</value>
        [DataMember(Name="FileNumber", EmitDefaultValue=false)]
        public string FileNumber { get; set; }

        /// <summary>
        /// Matter ID
        /// </summary>
        /// <value>Matter ID</value>
        [DataMember(Name="MatterGUID", EmitDefaultValue=false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// Deleted flag
        /// </summary>
        /// <value>Deleted flag</value>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public int? Deleted { get; set; }

        /// <summary>
        /// Reversed or reversal flag
        /// </summary>
        /// <value>Reversed or reversal flag</value>
        [DataMember(Name="ReversedOrReversal", EmitDefaultValue=false)]
        public int? ReversedOrReversal { get; set; }

        /// <summary>
        /// Invoice status
        /// </summary>
        /// <value>Invoice status</value>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public int? Status { get; set; }

        /// <summary>
        /// Debtor card ID
        /// </summary>
        /// <value>Debtor card ID</value>
        [DataMember(Name="DebtorCardGUID", EmitDefaultValue=false)]
        public Guid? DebtorCardGUID { get; set; }

        /// <summary>
        /// Bill to addressee
        /// </summary>
        /// <value>Bill to addressee</value>
        [DataMember(Name="BillToAddressee", EmitDefaultValue=false)]
        public string BillToAddressee { get; set; }

        /// <summary>
        /// Memo
        /// </summary>
        /// <value>Memo</value>
        [DataMember(Name="Memo", EmitDefaultValue=false)]
        public string Memo { get; set; }

        /// <summary>
        /// Row versioning
        /// </summary>
        /// <value>Row versioning</value>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }

        /// <summary>
        /// Invoice layout
        /// </summary>
        /// <value>Invoice layout</value>
        [DataMember(Name="InvoiceLayoutGUID", EmitDefaultValue=false)]
        public Guid? InvoiceLayoutGUID { get; set; }

        /// <summary>
        /// Invoice status (old)
        /// </summary>
        /// <value>Invoice status (old)</value>
        [DataMember(Name="StatusOld", EmitDefaultValue=false)]
        public int? StatusOld { get; set; }

        /// <summary>
        /// Invoice deleted (old)
        /// </summary>
        /// <value>Invoice deleted (old)</value>
        [DataMember(Name="DeletedOld", EmitDefaultValue=false)]
        public int? DeletedOld { get; set; }

        /// <summary>
        /// Fixed fee invoice
        /// </summary>
        /// <value>Fixed fee invoice</value>
        [DataMember(Name="FixedFee", EmitDefaultValue=false)]
        public int? FixedFee { get; set; }

        /// <summary>
        /// Fixed fee flat amount
        /// </summary>
        /// <value>Fixed fee flat amount</value>
        [DataMember(Name="FixedFeeAmount", EmitDefaultValue=false)]
        public double? FixedFeeAmount { get; set; }

        /// <summary>
        /// Batch number given for MDIS claims
        /// </summary>
        /// <value>Batch number given for MDIS claims</value>
        [DataMember(Name="BatchNo", EmitDefaultValue=false)]
        public string BatchNo { get; set; }

        /// <summary>
        /// Invoice due date
        /// </summary>
        /// <value>Invoice due date</value>
        [DataMember(Name="DateDue", EmitDefaultValue=false)]
        public DateTime? DateDue { get; set; }

        /// <summary>
        /// The invoice this invoice is directly descended from (used for WIP invoicing).
        /// </summary>
        /// <value>The invoice this invoice is directly descended from (used for WIP invoicing).</value>
        [DataMember(Name="ParentInvGUID", EmitDefaultValue=false)]
        public Guid? ParentInvGUID { get; set; }

        /// <summary>
        /// LegalAid Item identifier
        /// </summary>
        /// <value>LegalAid Item identifier</value>
        [DataMember(Name="LABillingJson", EmitDefaultValue=false)]
        public string LABillingJson { get; set; }

        /// <summary>
        /// LA billing stage identifier
        /// </summary>
        /// <value>LA billing stage identifier</value>
        [DataMember(Name="LABillingStage", EmitDefaultValue=false)]
        public int? LABillingStage { get; set; }

        /// <summary>
        /// Matter billing mode identifier
        /// </summary>
        /// <value>Matter billing mode identifier</value>
        [DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
        public int? MatterBillingMode { get; set; }

        /// <summary>
        /// LA flag indicating that this invoice is a CRM exception
        /// </summary>
        /// <value>LA flag indicating that this invoice is a CRM exception</value>
        [DataMember(Name="LAExceptional", EmitDefaultValue=false)]
        public int? LAExceptional { get; set; }

        /// <summary>
        /// LA flag indicating that this invoice has attempted to recover more than the CRMPSFF cap
        /// </summary>
        /// <value>LA flag indicating that this invoice has attempted to recover more than the CRMPSFF cap</value>
        [DataMember(Name="LACRMPSFFExceeded", EmitDefaultValue=false)]
        public int? LACRMPSFFExceeded {
            // LACRMPSFFExceeded is the one member in this class whose accessors are split across
            // lines, but it behaves like every other auto-property here. As an int? with
            // EmitDefaultValue=false it is left out of the payload while null, so an unset flag
            // and a flag never sent look the same to the receiver. Like the other int? flags in
            // this class (Deleted, ReversedOrReversal, FixedFee, LAExceptional), it is an integer
            // rather than a bool, so any value other than null goes on the wire as a number. A
            // zero is still written, because with a nullable type only null counts as the default.
            // Code that reads this flag should therefore treat null and 0 as separate cases and
            // not assume the server fills one in for the other. The paired Status/StatusOld and
            // Deleted/DeletedOld members follow the same rule, so a request can carry a new value
            // without the old one, or the old one without the new, and each is omitted only while
            // it stays null. RowVers is a long? and is omitted when null on the same terms.
            get; set;
        }

        /// <summary>
        /// Semaphore invoice has been locked by, what that semaphore is locking, and when the semaphore was locked.
        /// </summary>
        /// <value>Semaphore invoice has been locked by, what that semaphore is locking, and when the semaphore was locked.</value>
        [DataMember(Name="InvSemaphoreGUID", EmitDefaultValue=false)]
        public Guid? InvSemaphoreGUID { get; set; }

        /// <summary>
        /// Model to contain invoice settings required to build an invoice for document output
        /// </summary>
        /// <value>Model to contain invoice settings required to build an invoice for document output</value>
        [DataMember(Name="InvoiceXMLItems", EmitDefaultValue=false)]
        public InvoiceXMLItems InvoiceXMLItems { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceJsonItems
        /// </summary>
        [DataMember(Name="InvoiceJsonItems", EmitDefaultValue=false)]
        public OfficeInvoiceJSONItems InvoiceJsonItems { get; set; }

        /// <summary>
        /// Collection of OfficePaymentItems included in this invoice
        /// </summary>
        /// <value>Collection of OfficePaymentItems included in this invoice</value>
        [DataMember(Name="OfficePaymentItems", EmitDefaultValue=false)]
        public List<OfficePaymentItem> OfficePaymentItems { get; set; }

        /// <summary>
        /// Collection of OfficeDisbJournItems included in this invoice
        /// </summary>
        /// <value>Collection of OfficeDisbJournItems included in this invoice</value>
        [DataMember(Name="OfficeDisbJournItems", EmitDefaultValue=false)]
        public List<OfficeDisbJournItem> OfficeDisbJournItems { get; set; }

        /// <summary>
        /// Collection of anticipated disbursements included in this invoice
        /// </summary>
        /// <value>Collection of anticipated disbursements included in this invoice</value>
        [DataMember(Name="AnticipatedDisbursements", EmitDefaultValue=false)]
        public List<AnticipatedDisbursement> AnticipatedDisbursements { get; set; }

        /// <summary>
        /// Collection of fees included in this invoice
        /// </summary>
        /// <value>Collection of fees included in this invoice</value>
        [DataMember(Name="Fees", EmitDefaultValue=false)]
        public List<Fee> Fees { get; set; }

        /// <summary>
        /// Collection of cost recoveries included in this invoice
        /// </summary>
        /// <value>Collection of cost recoveries included in this invoice</value>
        [DataMember(Name="CostRecoveries", EmitDefaultValue=false)]
        public List<CostRecovery> CostRecoveries { get; set; }

        /// <summary>
        /// Collection of warning acknowledgments for this invoice
        /// </summary>
        /// <value>Collection of warning acknowledgments for this invoice</value>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public List<int?> WarningAcknowledgments { get; set; }

        /// <summary>
        /// External url
        /// </summary>
        /// <value>External url</value>
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// External JSON
        /// </summary>
        /// <value>External JSON</value>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }

        /// <summary>
        /// the ID for the function group from which the time for this invoice is to be gathered.
        /// </summary>
        /// <value>the ID for the function group from which the time for this invoice is to be gathered.</value>
        [DataMember(Name="FunctionGroupId", EmitDefaultValue=false)]
        public Guid? FunctionGroupId { get; set; }

    }
}
