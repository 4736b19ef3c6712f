/*
 * Data contract of accounting preferences: a statutory deposit matter GUID, a series of ledger
 * account settings held as strings, an accounting basis and a tax account code. Every member is
 * nullable and omitted when null, so a payload built from this class carries only the fields that
 * were set.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class UpdatePreferenceModel
    {
        /// <summary>
        /// Typed Guid?, so the incoming value must be a GUID string or null; any other text fails
        /// deserialization.
        /// </summary>
        [DataMember(Name = "StatutoryDepositMatterFileNumber", EmitDefaultValue = false)]
        public Guid? StatutoryDepositMatterFileNumber { get; set; }
        
        /// <summary>
        /// This and the following account settings are plain strings with no format checked here.
        /// An empty string is non-null, so it is still sent.
        /// </summary>
        [DataMember(Name = "UndepositedFunds", EmitDefaultValue = false)]
        public string UndepositedFunds { get; set; }
        
        [DataMember(Name = "DebtorsAdjustment", EmitDefaultValue = false)]
        public string DebtorsAdjustment { get; set; }
        
        [DataMember(Name = "Debtors", EmitDefaultValue = false)]
        public string Debtors { get; set; }
        
        [DataMember(Name = "ClientFees", EmitDefaultValue = false)]
        public string ClientFees { get; set; }
        
        [DataMember(Name = "CostRecoveries", EmitDefaultValue = false)]
        public string CostRecoveries { get; set; }
        
        [DataMember(Name = "PaymentsReceived", EmitDefaultValue = false)]
        public string PaymentsReceived { get; set; }
        
        [DataMember(Name = "ClientCredits", EmitDefaultValue = false)]
        public string ClientCredits { get; set; }
        
        [DataMember(Name = "OfficePayment", EmitDefaultValue = false)]
        public string OfficePayment { get; set; }
        
        [DataMember(Name = "DiscountsGiven", EmitDefaultValue = false)]
        public string DiscountsGiven { get; set; }
        
        [DataMember(Name = "DebtorWriteOffs", EmitDefaultValue = false)]
        public string DebtorWriteOffs { get; set; }
        
        [DataMember(Name = "PaymentWriteOffs", EmitDefaultValue = false)]
        public string PaymentWriteOffs { get; set; }
        
        /// <summary>
        /// Free text rather than an enum, so this class places no limit on its values.
        /// </summary>
        [DataMember(Name = "AccountingBasis", EmitDefaultValue = false)]
        public string AccountingBasis { get; set; }
        
        [DataMember(Name = "XeroTaxAccountCode", EmitDefaultValue = false)]
        public string XeroTaxAccountCode { get; set; }
    }
}
