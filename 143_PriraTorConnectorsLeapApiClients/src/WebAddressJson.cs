using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Contact web address in camelCase JSON.
    /// </summary>
    [DataContract]
    public class WebAddressJson
    {
        /// <summary>
        /// System field containing the assembly.class name.
        /// </summary>
        [DataMember(Name = "__className", EmitDefaultValue = false)]
        public string ClassName { get; set; }
        
        /// <summary>
        /// The type of address (work, home, other...)
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type { get; set; }
        
        /// <summary>
        /// The web address for the contact.
        /// </summary>
        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }
    }
}
