/*
 * Carries a user name and password pair as a data contract, with no logic of its own.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models { 
    /// <summary>
    /// Both members are strings, and a null one is left out of the serialized output.
    /// </summary>
    [DataContract]
    public class InfoTrackCredential {
        /// <summary>
        /// User Name
        /// </summary>
        /// <value>User Name</value>
        [DataMember(Name="UserName", EmitDefaultValue=false)]
        public string UserName { get; set; }
        /// <summary>
        /// Password
        /// </summary>
        /// <value>Password</value>
        [DataMember(Name="Password", EmitDefaultValue=false)]
        public string Password { get; set; }
    }
}
