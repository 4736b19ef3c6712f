/*
 * Data contract carrying a single optional DefaultTrustAccountGUID, omitted from output when null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptInitMatterSetting
    {
        [DataMember(Name = "DefaultTrustAccountGUID", EmitDefaultValue = false)]
        public Guid? DefaultTrustAccountGUID { get; set; }
    }
}
