/*
 * Data contract for a trust ledger. It holds lists of matter and history entries, a nested
 * TrustLedgerBalance, deposit and withdrawal totals, and a few ledger settings. Every member is
 * nullable and marked EmitDefaultValue false, so serializers honouring these attributes leave out
 * members that are null. A key missing from the input reads back as null. DataMember Name sets the
 * wire key, so renaming a property leaves the key unchanged, while editing Name changes it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustLedger
    {
        [DataMember(Name = "TrustLedgerMatterList", EmitDefaultValue = false)]
        public List<TrustLedgerMatter> TrustLedgerMatterList { get; set; }
        
        [DataMember(Name = "TrustLedgerHistoryList", EmitDefaultValue = false)]
        public List<TrustLedgerHistory> TrustLedgerHistoryList { get; set; }
        
        [DataMember(Name = "TrustLedgerBalance", EmitDefaultValue = false)]
        public TrustLedgerBalance TrustLedgerBalance { get; set; }
        
        [DataMember(Name = "TotalDeposits", EmitDefaultValue = false)]
        public double? TotalDeposits { get; set; }
        
        [DataMember(Name = "TotalWithdrawals", EmitDefaultValue = false)]
        public double? TotalWithdrawals { get; set; }
        
        [DataMember(Name = "TrustAntDepositAmountMatter", EmitDefaultValue = false)]
        public double? TrustAntDepositAmountMatter { get; set; }
        
        [DataMember(Name = "TrustReason", EmitDefaultValue = false)]
        public string TrustReason { get; set; }
        
        /// <summary>
        /// Only null is dropped, because null is the default of Guid?; Guid.Empty is non-null and
        /// is still written.
        /// </summary>
        [DataMember(Name = "TrustDefaultAccount", EmitDefaultValue = false)]
        public Guid? TrustDefaultAccount { get; set; }
        
        [DataMember(Name = "RapidPayCountryCode", EmitDefaultValue = false)]
        public int? RapidPayCountryCode { get; set; }
        
        /// <summary>
        /// Likewise an explicit false is serialized, and only null is omitted.
        /// </summary>
        [DataMember(Name = "IsLedgerShared", EmitDefaultValue = false)]
        public bool? IsLedgerShared { get; set; }
    }
}
