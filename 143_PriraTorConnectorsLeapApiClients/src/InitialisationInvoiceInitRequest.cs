/*
 * Carries the settings for starting an invoice on a matter as a data contract. It holds the matter
 * and semaphore GUIDs, billing stage and mode, inclusion switches and an optional fixed fee. All
 * members are nullable and are omitted when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    [DataContract]
    public class InitialisationInvoiceInitRequest {
        [DataMember(Name="MatterGUID", EmitDefaultValue=false)]
        public Guid? MatterGUID { get; set; }
        [DataMember(Name="InvSemaphoreGUID", EmitDefaultValue=false)]
        public Guid? InvSemaphoreGUID { get; set; }
        [DataMember(Name="LABillingStage", EmitDefaultValue=false)]
        public int? LABillingStage { get; set; }
        [DataMember(Name="MatterBillingMode", EmitDefaultValue=false)]
        public int? MatterBillingMode { get; set; }
        [DataMember(Name="InvLAStrObjBilling", EmitDefaultValue=false)]
        public string InvLAStrObjBilling { get; set; }
        /// <summary>
        /// These two members are int? values rather than bools, and 0 is still sent because only
        /// null counts as default.
        /// </summary>
        [DataMember(Name="InvLAExceptional", EmitDefaultValue=false)]
        public int? InvLAExceptional { get; set; }
        [DataMember(Name="InvLACRMPSFFExceeded", EmitDefaultValue=false)]
        public int? InvLACRMPSFFExceeded { get; set; }
        /// <summary>
        /// The wire key starts with a lowercase "i", unlike the other keys, so it must stay exactly
        /// as written to match.
        /// </summary>
        [DataMember(Name="isDeveloperRequest", EmitDefaultValue=false)]
        public int? IsDeveloperRequest { get; set; }
        /// <summary>
        /// Each Ex switch is a bool?, and false is written while null is left out, so the two
        /// states reach the receiver differently.
        /// </summary>
        [DataMember(Name="ExTimeAndFees", EmitDefaultValue=false)]
        public bool? ExTimeAndFees { get; set; }
        [DataMember(Name="ExCostRecoveries", EmitDefaultValue=false)]
        public bool? ExCostRecoveries { get; set; }
        [DataMember(Name="ExDisbursementJournals", EmitDefaultValue=false)]
        public bool? ExDisbursementJournals { get; set; }
        [DataMember(Name="ExOfficePayments", EmitDefaultValue=false)]
        public bool? ExOfficePayments { get; set; }
        [DataMember(Name="ExAnticipatedPayments", EmitDefaultValue=false)]
        public bool? ExAnticipatedPayments { get; set; }
        [DataMember(Name="BillAtDate", EmitDefaultValue=false)]
        public DateTime? BillAtDate { get; set; }
        /// <summary>
        /// FixedFee and FixedFeeAmount are not linked here, so an amount is sent even when FixedFee
        /// is false or null.
        /// </summary>
        [DataMember(Name="FixedFee", EmitDefaultValue=false)]
        public bool? FixedFee { get; set; }
        [DataMember(Name="FixedFeeAmount", EmitDefaultValue=false)]
        public double? FixedFeeAmount { get; set; }
    }
}
