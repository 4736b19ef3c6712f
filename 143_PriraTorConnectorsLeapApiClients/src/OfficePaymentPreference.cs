/*
 * Declares the data-contract model for office payment preferences: a bank account, a number
 * prefix, a tax code and an enforcement flag, each omitted from output when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System;

    [DataContract]
    public class OfficePaymentPreference
    {
        [DataMember(Name = "OfficeBankAccountGUID", EmitDefaultValue = false)]
        public Guid? OfficeBankAccountGUID { get; set; }

        [DataMember(Name = "EFTNumberPrefix", EmitDefaultValue = false)]
        public string EFTNumberPrefix { get; set; }

        [DataMember(Name = "GSTTaxCodeGUID", EmitDefaultValue = false)]
        public Guid? GSTTaxCodeGUID { get; set; }

        /// <summary>
        /// Nullable, so there are three states: null is omitted, while both true and false are
        /// written, since false is not the default of bool?.
        /// </summary>
        [DataMember(Name = "PayTypeDetailsEnforce", EmitDefaultValue = false)]
        public bool? PayTypeDetailsEnforce { get; set; }
    }
}
