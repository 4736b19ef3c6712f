using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// InvoiceUpdateInvoice
    /// </summary>
    [DataContract]
    public class OfficeInvoiceUpdateInvoice {
        /// <summary>
        /// Invoice ID
        /// </summary>
        /// <value>Invoice ID</value>
        [DataMember(Name="InvoiceGUID", EmitDefaultValue=false)]
        public Guid? InvoiceGUID { get; set; }

        /// <summary>
        /// Card ID
        /// </summary>
        /// <value>Card ID</value>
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
        /// Transaction date
        /// </summary>
        /// <value>Transaction date</value>
        [DataMember(Name="TransactionDate", EmitDefaultValue=false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Transaction status
        /// </summary>
        /// <value>Transaction status</value>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public int? Status { get; set; }

        /// <summary>
        /// Transaction status (old)
        /// </summary>
        /// <value>Transaction status (old)</value>
        [DataMember(Name="StatusOld", EmitDefaultValue=false)]
        public int? StatusOld { get; set; }

        /// <summary>
        /// Invoice layout
        /// </summary>
        /// <value>Invoice layout</value>
        [DataMember(Name="InvoiceLayoutGUID", EmitDefaultValue=false)]
        public Guid? InvoiceLayoutGUID { get; set; }

        /// <summary>
        /// Transaction deleted
        /// </summary>
        /// <value>Transaction deleted</value>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public int? Deleted { get; set; }

        /// <summary>
        /// Transaction deleted (old)
        /// </summary>
        /// <value>Transaction deleted (old)</value>
        [DataMember(Name="DeletedOld", EmitDefaultValue=false)]
        public int? DeletedOld { get; set; }

        /// <summary>
        /// Transaction number
        /// </summary>
        /// <value>Transaction number</value>
        [DataMember(Name="TransactionNumber", EmitDefaultValue=false)]
        public string TransactionNumber { get; set; }

        /// <summary>
        /// Matter ID
        /// </summary>
        /// <value>Matter ID</value>
        [DataMember(Name="MatterGUID", EmitDefaultValue=false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// Due date
        /// </summary>
        /// <value>Due date</value>
        [DataMember(Name="DateDue", EmitDefaultValue=false)]
        public DateTime? DateDue { get; set; }

        /// <summary>
        /// LegalAid Item identifier (if present)
        /// </summary>
        /// <value>LegalAid Item identifier (if present)</value>
        [DataMember(Name="LABillingJson", EmitDefaultValue=false)]
        public string LABillingJson { get; set; }

        /// <summary>
        /// Semaphore invoice has been locked by
        /// </summary>
        /// <value>Semaphore invoice has been locked by</value>
        [DataMember(Name="InvSemaphoreGUID", EmitDefaultValue=false)]
        public Guid? InvSemaphoreGUID { get; set; }

        /// <summary>
        /// Model to contain invoice settings required to build an invoice for document output.
        /// It contains only the objects which need to be changed by the product.
        /// </summary>
        /// <value>Model to contain invoice settings required to build an invoice for document output.
        /// It contains only the objects which need to be changed by the product.</value>
        [DataMember(Name="InvoiceXMLItems", EmitDefaultValue=false)]
        public InvoiceXMLItems InvoiceXMLItems { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceJsonItems
        /// </summary>
        [DataMember(Name="InvoiceJsonItems", EmitDefaultValue=false)]
        public OfficeInvoiceJSONItems InvoiceJsonItems { get; set; }

        /// <summary>
        /// Timestamp to ensure changes can be tracked
        /// </summary>
        /// <value>Timestamp to ensure changes can be tracked</value>
        [DataMember(Name="RowVers", EmitDefaultValue=false)]
        public long? RowVers { get; set; }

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
        /// Collection of warning acknowledgment indicating acknowledgment of a warning on a matter
        /// </summary>
        /// <value>Collection of warning acknowledgment indicating acknowledgment of a warning on a matter</value>
        [DataMember(Name="WarningAcknowledgments", EmitDefaultValue=false)]
        public List<int?> WarningAcknowledgments { get; set; }

        /// <summary>
        /// External URL
        /// </summary>
        /// <value>External URL</value>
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
