/*
 * Data contract describing a trust receipt to create. It covers the bank account, entry and
 * transaction dates, transaction numbering, the payer, the payment type, banking, reconciliation
 * and clearance state, and a RapidPay flag. It also holds warning acknowledgments, a list of
 * CreateTrustReceiptItem entries and a nested PaymentTypeDetail. Every member is nullable and
 * marked EmitDefaultValue false, so only the values a caller sets are written out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptCreateTrustReceipt
    {
        [DataMember(Name = "TrustReceiptGUID", EmitDefaultValue = false)]
        public Guid? TrustReceiptGUID { get; set; }
        
        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public Guid? BankAccountGUID { get; set; }
        
        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }
        
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }
        
        /// <summary>
        /// TransactionNumber and TransactionNumberAuto are independent. This class does not check
        /// that a number is given when the auto flag is false or null.
        /// </summary>
        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }
        
        [DataMember(Name = "TransactionNumberAuto", EmitDefaultValue = false)]
        public bool? TransactionNumberAuto { get; set; }
        
        [DataMember(Name = "ReceivedFrom", EmitDefaultValue = false)]
        public string ReceivedFrom { get; set; }
        
        /// <summary>
        /// The payment type can be given by GUID, by name or by numeric id. Nothing here requires
        /// exactly one of them or checks that they agree.
        /// </summary>
        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public Guid? PaymentTypeGUID { get; set; }
        
        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }
        
        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public int? PaymentTypeId { get; set; }
        
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public bool? ReversedOrReversal { get; set; }
        
        [DataMember(Name = "ReceiptedByStaffGUID", EmitDefaultValue = false)]
        public Guid? ReceiptedByStaffGUID { get; set; }
        
        [DataMember(Name = "NeedsBanking", EmitDefaultValue = false)]
        public bool? NeedsBanking { get; set; }
        
        /// <summary>
        /// An int, matching TrustLedgerMatter.Reconciled rather than the bool in
        /// TrustLedgerHistory.
        /// </summary>
        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public int? Reconciled { get; set; }
        
        /// <summary>
        /// ClearedDate is not computed from TransactionDate plus ClearanceDays: a transaction on
        /// the 1st with 3 clearance days gets no cleared date of the 4th unless one is set.
        /// </summary>
        [DataMember(Name = "ClearanceDays", EmitDefaultValue = false)]
        public int? ClearanceDays { get; set; }
        
        [DataMember(Name = "ClearedDate", EmitDefaultValue = false)]
        public DateTime? ClearedDate { get; set; }
        
        [DataMember(Name = "BankDepositGUID", EmitDefaultValue = false)]
        public Guid? BankDepositGUID { get; set; }
        
        [DataMember(Name = "AnticipatedDepositId", EmitDefaultValue = false)]
        public Guid? AnticipatedDepositId { get; set; }
        
        /// <summary>
        /// Typed int?, so a value of 0 is still serialized while null is dropped.
        /// </summary>
        [DataMember(Name = "IsRapidPay", EmitDefaultValue = false)]
        public int? IsRapidPay { get; set; }
        
        [DataMember(Name = "BTISettlementDate", EmitDefaultValue = false)]
        public DateTime? BTISettlementDate { get; set; }
        
        [DataMember(Name = "ExtPayReceiptNo", EmitDefaultValue = false)]
        public string ExtPayReceiptNo { get; set; }
        
        /// <summary>
        /// Only a null list is omitted. An empty list is non-null, so it is written as an empty
        /// array, and the same holds for TrustReceiptItems below.
        /// </summary>
        [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }
        
        [DataMember(Name = "TrustReceiptItems", EmitDefaultValue = false)]
        public List<CreateTrustReceiptItem> TrustReceiptItems { get; set; }
        
        [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
        public PaymentTypeDetail PaymentTypeDetails { get; set; }
    }
}
