/*
 * Carries one matter's financial figures as a flat set of nullable numbers: debtor, unbilled fee
 * and unbilled disbursement amounts split into current, 30, 60 and 90 buckets, billed totals,
 * trust and investment balances, and three integer ageing periods. No member computes anything;
 * every figure is taken as sent. A key missing from the input leaves its property null rather than
 * zero, so null and 0 mean different things to consumers.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class MatterFinancialSummary 
    {
        /// <summary>
        /// With EmitDefaultValue false only null counts as the default of double?, so a value of
        /// 0.0 is still written out, while an unset bucket is dropped from the output entirely.
        /// </summary>
        [DataMember(Name = "DebtorsCurrent", EmitDefaultValue = false)]
        public double? DebtorsCurrent { get; set; }

        [DataMember(Name = "Debtors30", EmitDefaultValue = false)]
        public double? Debtors30 { get; set; }

        [DataMember(Name = "Debtors60", EmitDefaultValue = false)]
        public double? Debtors60 { get; set; }

        [DataMember(Name = "Debtors90", EmitDefaultValue = false)]
        public double? Debtors90 { get; set; }

        [DataMember(Name = "DebtorsCredit", EmitDefaultValue = false)]
        public double? DebtorsCredit { get; set; }

        [DataMember(Name = "UnbilledFeesCurrent", EmitDefaultValue = false)]
        public double? UnbilledFeesCurrent { get; set; }

        [DataMember(Name = "UnbilledFees30", EmitDefaultValue = false)]
        public double? UnbilledFees30 { get; set; }

        [DataMember(Name = "UnbilledFees60", EmitDefaultValue = false)]
        public double? UnbilledFees60 { get; set; }

        [DataMember(Name = "UnbilledFees90", EmitDefaultValue = false)]
        public double? UnbilledFees90 { get; set; }

        [DataMember(Name = "UnbilledDisbCurrent", EmitDefaultValue = false)]
        public double? UnbilledDisbCurrent { get; set; }

        [DataMember(Name = "UnbilledDisb30", EmitDefaultValue = false)]
        public double? UnbilledDisb30 { get; set; }

        [DataMember(Name = "UnbilledDisb60", EmitDefaultValue = false)]
        public double? UnbilledDisb60 { get; set; }

        [DataMember(Name = "UnbilledDisb90", EmitDefaultValue = false)]
        public double? UnbilledDisb90 { get; set; }

        [DataMember(Name = "BilledFees", EmitDefaultValue = false)]
        public double? BilledFees { get; set; }

        [DataMember(Name = "BilledDisb", EmitDefaultValue = false)]
        public double? BilledDisb { get; set; }

        /// <summary>
        /// TrustAvailable and TrustBalance are separate fields, and neither is derived from the
        /// other here.
        /// </summary>
        [DataMember(Name = "TrustAvailable", EmitDefaultValue = false)]
        public double? TrustAvailable { get; set; }

        [DataMember(Name = "TrustBalance", EmitDefaultValue = false)]
        public double? TrustBalance { get; set; }

        [DataMember(Name = "InvestBalance", EmitDefaultValue = false)]
        public double? InvestBalance { get; set; }

        [DataMember(Name = "PTFBalance", EmitDefaultValue = false)]
        public double? PTFBalance { get; set; }

        [DataMember(Name = "TrustRetainerBalance", EmitDefaultValue = false)]
        public double? TrustRetainerBalance { get; set; }

        /// <summary>
        /// The three ageing periods are integers kept apart from the amount buckets; nothing in
        /// this class ties them to the 30, 60 and 90 field names, so read their values from the
        /// payload rather than assuming them.
        /// </summary>
        [DataMember(Name = "AgeingPeriod1", EmitDefaultValue = false)]
        public int? AgeingPeriod1 { get; set; }

        [DataMember(Name = "AgeingPeriod2", EmitDefaultValue = false)]
        public int? AgeingPeriod2 { get; set; }

        [DataMember(Name = "AgeingPeriod3", EmitDefaultValue = false)]
        public int? AgeingPeriod3 { get; set; }
    }
}
