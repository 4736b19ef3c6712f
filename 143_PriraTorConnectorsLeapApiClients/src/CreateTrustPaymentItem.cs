/*
 * One line of a trust payment, nested in CreateTrustPayment.TrustPaymentItems, naming a matter, a
 * description and an amount. Members are nullable and omitted when null.
 */
using System;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class CreateTrustPaymentItem
    {
        [DataMember(Name = "TrustPaymentItemGUID", EmitDefaultValue = false)]
        public Guid? TrustPaymentItemGUID { get; set; }

        [DataMember(Name = "Description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
        public Guid? MatterGUID { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public long? RowVersion { get; set; }

        /// <summary>
        /// Amount is a double?, so it carries a binary floating-point value; a value of 0 is still
        /// sent, and only null is not.
        /// </summary>
        [DataMember(Name = "Amount", EmitDefaultValue = false)]
        public double? Amount { get; set; }

        [DataMember(Name = "ProtectedTrustFundGUID", EmitDefaultValue = false)]
        public Guid? ProtectedTrustFundGUID { get; set; }

        [DataMember(Name = "PRGUID", EmitDefaultValue = false)]
        public Guid? PRGUID { get; set; }
    }
}
