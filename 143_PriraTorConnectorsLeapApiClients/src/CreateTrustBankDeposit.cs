/*
 * Holds a trust bank deposit request: header fields for the deposit and its bank account, plus a
 * list of CreateTrustreceipt entries serialized nested inside it. Each member is nullable and
 * dropped from the output when null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustBankDeposit
    {
        [DataMember(Name = "TrustBankDepositGuid", EmitDefaultValue = false)]
        public Guid? TrustBankDepositGuid { get; set; }

        [DataMember(Name = "TrustBankAccountGuid", EmitDefaultValue = false)]
        public Guid? TrustBankAccountGuid { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }

        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public int? AutoNumber { get; set; }

        [DataMember(Name = "Memo", EmitDefaultValue = false)]
        public string Memo { get; set; }

        /// <summary>
        /// Reconciled is an int? here rather than a bool, so a value of 0 is still written; only
        /// null is omitted.
        /// </summary>
        [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
        public int? Reconciled { get; set; }

        [DataMember(Name = "TotalAmount", EmitDefaultValue = false)]
        public double? TotalAmount { get; set; }

        [DataMember(Name = "SemaphoreGuid", EmitDefaultValue = false)]
        public Guid? SemaphoreGuid { get; set; }

        [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
        public List<int?> WarningAcknowledgments { get; set; }

        /// <summary>
        /// Each receipt carries its own RowVersion and dates, which are sent apart from the
        /// deposit's own TransactionDate and EntryDate.
        /// </summary>
        [DataMember(Name = "Receipts", EmitDefaultValue = false)]
        public List<CreateTrustreceipt> Receipts { get; set; }
    }
}
