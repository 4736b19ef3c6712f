/*
 * Pairs a BankAccountLSAFAR with its BankAccountLSAFAR sequence counters in one JSON object, and
 * omits either key when it is null.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BankAccountLSAFAR2 
    {
        [DataMember(Name="BankAccount", EmitDefaultValue=false)]
        public BankAccountLSAFAR BankAccount { get; set; }

        [DataMember(Name="BankAccountSequences", EmitDefaultValue=false)]
        public BankAccountSequencesLSAFAR BankAccountSequences { get; set; }
    }
}
