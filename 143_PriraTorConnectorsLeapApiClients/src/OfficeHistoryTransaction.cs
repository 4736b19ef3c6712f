using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// History Transaction
    /// </summary>
    [DataContract]
    public class OfficeHistoryTransaction {
        /// <summary>
        /// ID identifying the audit log entry
        /// </summary>
        /// <value>ID identifying the audit log entry</value>
        [DataMember(Name="HistoryId", EmitDefaultValue=false)]
        public Guid? HistoryId { get; set; }

        /// <summary>
        /// Matter ID the statchange relates to
        /// </summary>
        /// <value>Matter ID the statchange relates to</value>
        [DataMember(Name="MatterId", EmitDefaultValue=false)]
        public Guid? MatterId { get; set; }

        /// <summary>
        /// Where the transaction originated from
        /// </summary>
        /// <value>Where the transaction originated from</value>
        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }

        /// <summary>
        /// ID provided from where the transaction originated, will normally this will be in the form of a foreign key
        /// </summary>
        /// <value>ID provided from where the transaction originated, will normally this will be in the form of a foreign key</value>
        [DataMember(Name="ImportedId", EmitDefaultValue=false)]
        public string ImportedId { get; set; }

        /// <summary>
        /// A three letter code representing the activity of the transaction.
        /// LCP	Cost Payment
        /// LCR	Cost Recovery
        /// LDA	Disbursement Adjustment
        /// LDC	Disbursement Adjusted
        /// LDJ	Disbursement Journal
        /// LDM	Disbursement Master
        /// LDN	Disbursement Non Trust
        /// LDR	Disbursement Receipt
        /// LDT	Disbursement Trust
        /// LFA	Fee Adjustment
        /// LFC	Fee Adjusted
        /// LFE	Fee
        /// LFM	Fee Master
        /// LIN	Unbilled Invoice
        /// LIS	Invoice
        /// LIX	Invoice Reversal
        /// LNP	Payment Cash (non Trust)
        /// LPA	Payment Adjustment
        /// LPC	Payment Adjusted
        /// LPS	Payment Trust
        /// LPU	Uncancelled Payment
        /// LPX	Payment Cancellation  (cancelling a payment)
        /// LPY	Payment (Trust)
        /// LPZ	Payoff Trust
        /// LRP	Unallocated Receipt (non Trust)
        /// LRS	Unallocated Receipt (Trust)
        /// LSC	Status Change
        /// </summary>
        /// <value>A three letter code representing the activity of the transaction.
        /// LCP	Cost Payment
        /// LCR	Cost Recovery
        /// LDA	Disbursement Adjustment
        /// LDC	Disbursement Adjusted
        /// LDJ	Disbursement Journal
        /// LDM	Disbursement Master
        /// LDN	Disbursement Non Trust
        /// LDR	Disbursement Receipt
        /// LDT	Disbursement Trust
        /// LFA	Fee Adjustment
        /// LFC	Fee Adjusted
        /// LFE	Fee
        /// LFM	Fee Master
        /// LIN	Unbilled Invoice
        /// LIS	Invoice
        /// LIX	Invoice Reversal
        /// LNP	Payment Cash (non Trust)
        /// LPA	Payment Adjustment
        /// LPC	Payment Adjusted
        /// LPS	Payment Trust
        /// LPU	Uncancelled Payment
        /// LPX	Payment Cancellation  (cancelling a payment)
        /// LPY	Payment (Trust)
        /// LPZ	Payoff Trust
        /// LRP	Unallocated Receipt (non Trust)
        /// LRS	Unallocated Receipt (Trust)
        /// LSC	Status Change</value>
        [DataMember(Name="ItemType", EmitDefaultValue=false)]
        public string ItemType { get; set; }

        /// <summary>
        /// Refence relating to the transaction to what it refers to
        /// </summary>
        /// <value>Refence relating to the transaction to what it refers to</value>
        [DataMember(Name="ItemRefNum", EmitDefaultValue=false)]
        public string ItemRefNum { get; set; }

        /// <summary>
        /// example of description: payment received/invoice ready
        /// </summary>
        /// <value>example of description: payment received/invoice ready</value>
        [DataMember(Name="ItemDescription", EmitDefaultValue=false)]
        public string ItemDescription { get; set; }

        /// <summary>
        /// Debit amounts of the transaction
        /// </summary>
        /// <value>Debit amounts of the transaction</value>
        [DataMember(Name="AmountDisbDr", EmitDefaultValue=false)]
        public double? AmountDisbDr { get; set; }

        /// <summary>
        /// Credit amounts of the transaction
        /// </summary>
        /// <value>Credit amounts of the transaction</value>
        [DataMember(Name="AmountDisbCr", EmitDefaultValue=false)]
        public double? AmountDisbCr { get; set; }

        /// <summary>
        /// Debit amounts of the transaction
        /// </summary>
        /// <value>Debit amounts of the transaction</value>
        [DataMember(Name="AmountDebtorsDr", EmitDefaultValue=false)]
        public double? AmountDebtorsDr { get; set; }

        /// <summary>
        /// Credit amounts of the transaction
        /// </summary>
        /// <value>Credit amounts of the transaction</value>
        [DataMember(Name="AmountDebtorsCr", EmitDefaultValue=false)]
        public double? AmountDebtorsCr { get; set; }

        /// <summary>
        /// Amount of the transaction
        /// </summary>
        /// <value>Amount of the transaction</value>
        [DataMember(Name="AmountDebtorsTotal", EmitDefaultValue=false)]
        public double? AmountDebtorsTotal { get; set; }

        /// <summary>
        /// Payor / Payee name
        /// </summary>
        /// <value>Payor / Payee name</value>
        [DataMember(Name="PayeePayor", EmitDefaultValue=false)]
        public string PayeePayor { get; set; }

        /// <summary>
        /// Unbilled flag
        /// </summary>
        /// <value>Unbilled flag</value>
        [DataMember(Name="Unbilled", EmitDefaultValue=false)]
        public bool? Unbilled { get; set; }

        /// <summary>
        /// Transaction date
        /// </summary>
        /// <value>Transaction date</value>
        [DataMember(Name="TransDate", EmitDefaultValue=false)]
        public DateTime? TransDate { get; set; }

    }
}
