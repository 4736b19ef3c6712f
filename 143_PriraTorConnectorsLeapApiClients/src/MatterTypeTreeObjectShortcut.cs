using System.ComponentModel.DataAnnotations;
using System.Runtime;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Jsonref holds JSON as a string, so it needs a second parse to read the id, name and path.
    /// </summary>
    [DataContract]
    public class MatterTypeTreeObjectShortcut {
        /// <summary>
        /// &lt;p&gt;The linked objects id, name, and path as a json object&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The linked objects id, name, and path as a json object&lt;/p&gt;</value>
        [DataMember(Name="jsonref", EmitDefaultValue=false)]
        public string Jsonref { get; set; }
    }
}
