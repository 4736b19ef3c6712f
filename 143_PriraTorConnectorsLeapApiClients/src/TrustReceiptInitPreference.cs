/*
 * Data contract for trust receipt preferences: a trust bank account GUID, an EFT number prefix, a
 * flag for enforcing payment type details and a RapidPay verification status, each omitted when
 * null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptInitPreference
    {
        [DataMember(Name = "TrustBankAccountGUID", EmitDefaultValue = false)]
        public Guid? TrustBankAccountGUID { get; set; }
        
        [DataMember(Name = "EFTNumberPrefix", EmitDefaultValue = false)]
        public string EFTNumberPrefix { get; set; }
        
        /// <summary>
        /// Null is dropped, but an explicit false is still written.
        /// </summary>
        [DataMember(Name = "PayTypeDetailsEnforce", EmitDefaultValue = false)]
        public bool? PayTypeDetailsEnforce { get; set; }
        
        [DataMember(Name = "RapidPayVerificationStatus", EmitDefaultValue = false)]
        public int? RapidPayVerificationStatus { get; set; }
    }
}
