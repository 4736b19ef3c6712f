/*
 * One item of a trust receipt, naming a matter, an amount and a reason, serialized as a data
 * contract whose null members are left out.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustReceiptItem
    {
        [DataMember(Name = "TrustReceiptItemGUID", EmitDefaultValue = false)]
        public Guid? TrustReceiptItemGUID { get; set; }

        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "Reason", EmitDefaultValue = false)]
        public string Reason { get; set; }

        /// <summary>
        /// InterestCalculation and InterestCalculationDate are separate members; the class does not
        /// tie one to the other, so either can be sent alone.
        /// </summary>
        [DataMember(Name = "InterestCalculation", EmitDefaultValue = false)]
        public bool? InterestCalculation { get; set; }

        [DataMember(Name = "InterestCalculationDate", EmitDefaultValue = false)]
        public DateTime? InterestCalculationDate { get; set; }
    }
}
