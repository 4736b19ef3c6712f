/*
 * Data contract for one entry of TrustLedger.TrustLedgerHistoryList. It holds transaction and
 * entry dates, the account name, the transaction number and description, withdrawal and deposit
 * amounts, a reconciled flag, item and header GUIDs, and type and sequence numbers. Every member
 * is nullable and is omitted from output when null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustLedgerHistory
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }
        
        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }
        
        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }
        
        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }
        
        [DataMember(Name = "TransactionDescription", EmitDefaultValue = false)]
        public string TransactionDescription { get; set; }
        
        /// <summary>
        /// Withdrawal and deposit are separate fields, and nothing here requires an entry to fill
        /// exactly one of them.
        /// </summary>
        [DataMember(Name = "AmountWithdrawal", EmitDefaultValue = false)]
        public double? AmountWithdrawal { get; set; }
        
        [DataMember(Name = "AmountDeposit", EmitDefaultValue = false)]
        public double? AmountDeposit { get; set; }
        
        /// <summary>
        /// A bool here, whereas TrustLedgerMatter.Reconciled is an int, so copying between the two
        /// needs an explicit conversion.
        /// </summary>
        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public bool? Reconciled { get; set; }
        
        [DataMember(Name = "TransactionItemGUID", EmitDefaultValue = false)]
        public Guid? TransactionItemGUID { get; set; }
        
        [DataMember(Name = "TransactionHeaderGUID", EmitDefaultValue = false)]
        public Guid? TransactionHeaderGUID { get; set; }
        
        /// <summary>
        /// Kept as a raw integer; no enum mapping is applied in this class.
        /// </summary>
        [DataMember(Name = "TransactionType", EmitDefaultValue = false)]
        public int? TransactionType { get; set; }
        
        [DataMember(Name = "AbsSeqNum", EmitDefaultValue = false)]
        public int? AbsSeqNum { get; set; }
        
        [DataMember(Name = "SeqNum", EmitDefaultValue = false)]
        public int? SeqNum { get; set; }
    }
}
