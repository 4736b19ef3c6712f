using System.ComponentModel.DataAnnotations;
using System.Runtime;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A state of a matter type. Here DeleteCode is a bool, unlike the int and decimal codes on the
    /// other matter type models. Alias is typed as object, so it keeps whatever JSON shape arrives.
    /// </summary>
    [DataContract]
    public class MatterTypeStatesList {
        /// <summary>
        /// &lt;p&gt;The matter type id&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type id&lt;/p&gt;</value>
        [DataMember(Name="matterTypeId", EmitDefaultValue=false)]
        public string MatterTypeId { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter type state name&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type state name&lt;/p&gt;</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// &lt;p&gt;The matter type state alias&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;The matter type state alias&lt;/p&gt;</value>
        [DataMember(Name="alias", EmitDefaultValue=false)]
        public object Alias { get; set; }

        /// <summary>
        /// &lt;p&gt;false not deleted; true deleted&lt;/p&gt;
        /// </summary>
        /// <value>&lt;p&gt;false not deleted; true deleted&lt;/p&gt;</value>
        [DataMember(Name="deleteCode", EmitDefaultValue=false)]
        public bool? DeleteCode { get; set; }
    }
}
