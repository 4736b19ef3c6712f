/*
 * Bundles what receipt creation starts from: the last transaction number, an
 * OfficeReceiptPreference, a list of OfficeReceiptBankAccount and a list of PaymentType. Each
 * nested contract is serialized through its own members and omitted when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    using System.Collections.Generic;

    [DataContract]
    public class OfficeReceiptCreateInitialisationData
    {
        /// <summary>
        /// An int?, so a value of 0 is still written; only null is left out.
        /// </summary>
        [DataMember(Name = "LastTranNum", EmitDefaultValue = false)]
        public int? LastTranNum { get; set; }

        [DataMember(Name = "Preference", EmitDefaultValue = false)]
        public OfficeReceiptPreference Preference { get; set; }

        [DataMember(Name = "BankAccounts", EmitDefaultValue = false)]
        public List<OfficeReceiptBankAccount> BankAccounts { get; set; }

        [DataMember(Name = "PaymentTypeList", EmitDefaultValue = false)]
        public List<PaymentType> PaymentTypeList { get; set; }
    }
}
