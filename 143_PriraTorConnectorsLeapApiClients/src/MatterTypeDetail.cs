using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Matter type summary. Its JSON keys are PascalCase ("MatterTypeId", "State"), unlike the
    /// camelCase write models. Because DataMember names are matched exactly, changing their case
    /// would stop these values being read.
    /// </summary>
    [DataContract]
    public class MatterTypeDetail {
        /// <summary>
        /// &lt;p&gt;The matter type identifier.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type identifier.&lt;/p&gt;</value>
        [DataMember(Name="MatterTypeId", EmitDefaultValue=false)]
        public string MatterTypeId { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter type name.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type name.&lt;/p&gt;</value>
        [DataMember(Name="MatterTypeName", EmitDefaultValue=false)]
        public string MatterTypeName { get; set; }

        /// <summary>
        /// &lt;p&gt;Returns the &#x60;Mandatory&#x60; or &#x60;Print&#x60; profile for the main file.&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;Returns the &#x60;Mandatory&#x60; or &#x60;Print&#x60; profile for the main file.&lt;/p&gt;</value>
        [DataMember(Name="State", EmitDefaultValue=false)]
        public string State { get; set; }
    }
}
