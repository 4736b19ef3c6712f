/*
 * Pairs a tax code identifier with a tax amount as the element of OfficePaymentItemTaxSplits
 * lists; a null member is left out when serialized.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficePaymentItemTaxSplitLADSO
    {
        [DataMember(Name = "TaxCodeId", EmitDefaultValue = false)]
        public Guid? TaxCodeId { get; set; }

        [DataMember(Name = "TaxAmount", EmitDefaultValue = false)]
        public double? TaxAmount { get; set; }
    }
}
