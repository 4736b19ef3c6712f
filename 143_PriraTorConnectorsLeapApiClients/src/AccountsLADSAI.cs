using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Account entry for a deposit. The default flags are integers on the wire, not booleans, so
    /// keep them as int? to match the payload.
    /// </summary>
    [DataContract]
    public class AccountsLADSAI
    {

        /// <summary>
        /// Gets or Sets AccountGUID
        /// </summary>
        [DataMember(Name = "AccountGUID", EmitDefaultValue = false)]
        public Guid? AccountGUID { get; set; }

        /// <summary>
        /// Gets or Sets AccountName
        /// </summary>
        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or Sets IsDefaultTrust
        /// </summary>
        [DataMember(Name = "IsDefaultTrust", EmitDefaultValue = false)]
        public int? IsDefaultTrust { get; set; }

        /// <summary>
        /// Gets or Sets IsDefaultOffice
        /// </summary>
        [DataMember(Name = "IsDefaultOffice", EmitDefaultValue = false)]
        public int? IsDefaultOffice { get; set; }

    }
}
