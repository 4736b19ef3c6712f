/*
 * Declares the data-contract model for receipt preferences: an office bank account, an enforcement
 * flag and a verification status, each omitted when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficeReceiptPreference
    {
        [DataMember(Name = "OfficeBankAccountGUID", EmitDefaultValue = false)]
        public Guid? OfficeBankAccountGUID { get; set; }

        /// <summary>
        /// A bool?, so false is written and only null is omitted, matching the member of the same
        /// name in OfficePaymentPreference.
        /// </summary>
        [DataMember(Name = "PayTypeDetailsEnforce", EmitDefaultValue = false)]
        public bool? PayTypeDetailsEnforce { get; set; }

        [DataMember(Name = "RapidPayVerificationStatus", EmitDefaultValue = false)]
        public int? RapidPayVerificationStatus { get; set; }
    }
}
