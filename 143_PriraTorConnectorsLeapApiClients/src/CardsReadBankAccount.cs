using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Bank account held on a card. Bsb and AccountNumber are strings, not numbers, so leading
    /// zeros and any separators are kept as sent. Null members are left out of the JSON.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadBankAccount
    { 
        /// <summary>
        /// Gets or Sets Bsb
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="bsb", EmitDefaultValue=false)]
        public string Bsb { get; set; }

        /// <summary>
        /// Gets or Sets AccountName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="accountName", EmitDefaultValue=false)]
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or Sets AccountNumber
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="accountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }
    }
}
