/*
 * Pairs a BankAccountLSAFAU with its BankAccountLSAFAU sequence counters in one JSON object, and
 * omits either key when it is null.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    [DataContract]
    public class BankAccountLSAFAU2 
    {
        [DataMember(Name="BankAccount", EmitDefaultValue=false)]
        public BankAccountLSAFAU BankAccount { get; set; }

        [DataMember(Name="BankAccountSequences", EmitDefaultValue=false)]
        public BankAccountSequencesLSAFAU BankAccountSequences { get; set; }
    }
}
