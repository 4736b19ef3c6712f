using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// An anticipated deposit against a matter. ResetAmount is an int flag rather than a bool,
    /// matching the payload. Null fields are omitted when serialising.
    /// </summary>
    [DataContract]
    public class AnticipatedDepositLADSAC
    {

        /// <summary>
        /// Gets or Sets AnticipatedDepositGUID
        /// </summary>
        [DataMember(Name = "AnticipatedDepositGUID", EmitDefaultValue = false)]
        public Guid? AnticipatedDepositGUID { get; set; }

        /// <summary>
        /// Gets or Sets DepositFromAddressee
        /// </summary>
        [DataMember(Name = "DepositFromAddressee", EmitDefaultValue = false)]
        public string DepositFromAddressee { get; set; }

        /// <summary>
        /// Gets or Sets Amount
        /// </summary>
        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        /// <summary>
        /// Gets or Sets Reason
        /// </summary>
        [DataMember(Name = "Reason", EmitDefaultValue = false)]
        public string Reason { get; set; }

        /// <summary>
        /// Gets or Sets MatterGUID
        /// </summary>
        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        /// <summary>
        /// Gets or Sets AccountGUID
        /// </summary>
        [DataMember(Name = "AccountGUID", EmitDefaultValue = false)]
        public Guid? AccountGUID { get; set; }

        /// <summary>
        /// Gets or Sets DebtorGUID
        /// </summary>
        [DataMember(Name = "DebtorGUID", EmitDefaultValue = false)]
        public Guid? DebtorGUID { get; set; }

        /// <summary>
        /// Gets or Sets TransactionDate
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or Sets EntryDate
        /// </summary>
        [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
        public DateTime? EntryDate { get; set; }

        /// <summary>
        /// Gets or Sets TrustReceiptGUID
        /// </summary>
        [DataMember(Name = "TrustReceiptGUID", EmitDefaultValue = false)]
        public Guid? TrustReceiptGUID { get; set; }

        /// <summary>
        /// Gets or Sets ResetAmount
        /// </summary>
        [DataMember(Name = "ResetAmount", EmitDefaultValue = false)]
        public int? ResetAmount { get; set; }

    }
}
