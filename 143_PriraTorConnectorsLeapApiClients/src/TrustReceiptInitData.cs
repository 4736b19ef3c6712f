/*
 * Groups a matter setting, a preference, a list of bank accounts and a list of payment types into
 * one data contract. A missing section deserializes to null, not to an empty object or list, so
 * callers need null checks before use.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class TrustReceiptInitData
    {
        [DataMember(Name = "MatterSetting", EmitDefaultValue = false)]
        public TrustReceiptInitMatterSetting MatterSetting { get; set; }
        
        [DataMember(Name = "Preference", EmitDefaultValue = false)]
        public TrustReceiptInitPreference Preference { get; set; }
        
        [DataMember(Name = "BankAccounts", EmitDefaultValue = false)]
        public List<TrustReceiptInitBankAccount> BankAccounts { get; set; }
        
        [DataMember(Name = "PaymentTypeList", EmitDefaultValue = false)]
        public List<PaymentType> PaymentTypeList { get; set; }
    }
}
