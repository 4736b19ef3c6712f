using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Pairs an account with its sequences. Each property is omitted from the JSON when null
    /// because of EmitDefaultValue=false.
    /// </summary>
    [DataContract]
    public class BankAccountLSAFAI2 {
        /// <summary>
        /// Gets or Sets BankAccount
        /// </summary>
        [DataMember(Name="BankAccount", EmitDefaultValue=false)]
        public BankAccountLSAFAI BankAccount { get; set; }

        /// <summary>
        /// Gets or Sets BankAccountSequences
        /// </summary>
        [DataMember(Name="BankAccountSequences", EmitDefaultValue=false)]
        public BankAccountSequencesLSAFAI BankAccountSequences { get; set; }
    }
}
