/*
 * Data contract holding a trust ledger's balance figures as nullable doubles: balance, uncleared,
 * available, an absolute available value, three PTF amounts and an anticipated deposit amount. A
 * null figure is left out when serialized, while zero is still written because zero is not the
 * default of double?.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustLedgerBalance
    {
        [DataMember(Name = "Balance", EmitDefaultValue = false)]
        public double? Balance { get; set; }
        
        [DataMember(Name = "Uncleared", EmitDefaultValue = false)]
        public double? Uncleared { get; set; }
        
        [DataMember(Name = "Available", EmitDefaultValue = false)]
        public double? Available { get; set; }
        
        /// <summary>
        /// Holds the value as received; nothing in this class derives it from Available.
        /// </summary>
        [DataMember(Name = "AvailableAbsolute", EmitDefaultValue = false)]
        public double? AvailableAbsolute { get; set; }
        
        [DataMember(Name = "PTFAmount", EmitDefaultValue = false)]
        public double? PTFAmount { get; set; }
        
        [DataMember(Name = "PTFAmountInv", EmitDefaultValue = false)]
        public double? PTFAmountInv { get; set; }
        
        [DataMember(Name = "PTFAmountPay", EmitDefaultValue = false)]
        public double? PTFAmountPay { get; set; }
        
        [DataMember(Name = "AnticipatedDepositAmount", EmitDefaultValue = false)]
        public double? AnticipatedDepositAmount { get; set; }
    }
}
