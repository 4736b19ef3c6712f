using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Initial data for an anticipated deposit: the selectable accounts and the rapid-pay switch.
    /// </summary>
    [DataContract]
    public class AnticipatedDepositInitLADSAI
    {

        /// <summary>
        /// Gets or Sets Accounts
        /// </summary>
        [DataMember(Name = "Accounts", EmitDefaultValue = false)]
        public List<AccountsLADSAI> Accounts { get; set; }

        /// <summary>
        /// Gets or Sets IsRapidPayDisabled
        /// </summary>
        [DataMember(Name = "IsRapidPayDisabled", EmitDefaultValue = false)]
        public bool? IsRapidPayDisabled { get; set; }

    }
}
