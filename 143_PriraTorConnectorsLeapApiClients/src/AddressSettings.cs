/*
 * Data contract holding one optional default address string, serialized under the JSON key
 * defaultAddress and left out when null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class AddressSettings
    {

        /// <summary>
        /// Gets or Sets DefaultAddress
        /// </summary>
        [DataMember(Name = "defaultAddress", EmitDefaultValue = false)]
        public string DefaultAddress { get; set; }

    }
}
