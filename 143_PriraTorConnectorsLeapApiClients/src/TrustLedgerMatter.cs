/*
 * Data contract for one entry of TrustLedger.TrustLedgerMatterList. It carries the same
 * transaction fields as TrustLedgerHistory plus TransactionNumberNoPrefix, PaymentTypeID and a
 * single Amount. It stores Reconciled as an int rather than a bool. Null members are omitted on
 * serialization, and a key missing from the input reads back as null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustLedgerMatter
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }
        
        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }
        
        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }
        
        /// <summary>
        /// Stored independently of TransactionNumber; nothing here derives either one from the
        /// other.
        /// </summary>
        [DataMember(Name = "TransactionNumberNoPrefix", EmitDefaultValue = false)]
        public string TransactionNumberNoPrefix { get; set; }
        
        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }
        
        [DataMember(Name = "TransactionDescription", EmitDefaultValue = false)]
        public string TransactionDescription { get; set; }
        
        [DataMember(Name = "AmountWithdrawal", EmitDefaultValue = false)]
        public double? AmountWithdrawal { get; set; }
        
        [DataMember(Name = "AmountDeposit", EmitDefaultValue = false)]
        public double? AmountDeposit { get; set; }
        
        /// <summary>
        /// An int, not a bool as in TrustLedgerHistory, so mapping between them needs an explicit
        /// conversion. A value of 0 is still serialized, since only null is dropped.
        /// </summary>
        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public int? Reconciled { get; set; }
        
        [DataMember(Name = "TransactionItemGUID", EmitDefaultValue = false)]
        public Guid? TransactionItemGUID { get; set; }
        
        [DataMember(Name = "TransactionHeaderGUID", EmitDefaultValue = false)]
        public Guid? TransactionHeaderGUID { get; set; }
        
        /// <summary>
        /// Spelled with a capital ID, while TrustReceiptCreateTrustReceipt uses PaymentTypeId, and
        /// the wire keys differ in case in the same way.
        /// </summary>
        [DataMember(Name = "PaymentTypeID", EmitDefaultValue = false)]
        public int? PaymentTypeID { get; set; }
        
        [DataMember(Name = "TransactionType", EmitDefaultValue = false)]
        public int? TransactionType { get; set; }
        
        [DataMember(Name = "AbsSeqNum", EmitDefaultValue = false)]
        public int? AbsSeqNum { get; set; }
        
        [DataMember(Name = "SeqNum", EmitDefaultValue = false)]
        public int? SeqNum { get; set; }
        
        /// <summary>
        /// A separate field from AmountWithdrawal and AmountDeposit; no code here computes any of
        /// them from the others.
        /// </summary>
        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }
    }
}
