using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Represents bank account metatdata.
    /// </summary>
    [DataContract]
    public class BankAccountJson {
        /// <summary>
        /// The BSB
        /// </summary>
        /// <value>The BSB</value>
        [DataMember(Name="bsb", EmitDefaultValue=false)]
        public string Bsb { get; set; }

        /// <summary>
        /// The name of the account
        /// </summary>
        /// <value>The name of the account</value>
        [DataMember(Name="accountName", EmitDefaultValue=false)]
        public string AccountName { get; set; }

        /// <summary>
        /// The number of the account
        /// </summary>
        /// <value>The number of the account</value>
        [DataMember(Name="accountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }
    }
}
