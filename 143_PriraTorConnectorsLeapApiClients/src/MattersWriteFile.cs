using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Matter file details. Each member is optional. A null member is left out of the JSON so the
    /// service default stays. An empty string, by contrast, is still sent.
    /// </summary>
    [DataContract]
    public class MattersWriteFile {
        /// <summary>
        /// If specified, the provided value will be used to represent the &#39;Matter No&#39; for the Matter.
        /// </summary>
        /// <value>If specified, the provided value will be used to represent the &#39;Matter No&#39; for the Matter.</value>
        [DataMember(Name="number", EmitDefaultValue=false)]
        public string Number { get; set; }

        /// <summary>
        /// If specified, the provided value will override the default &#39;Other Reference&#39; value for the Matter.
        /// </summary>
        /// <value>If specified, the provided value will override the default &#39;Other Reference&#39; value for the Matter.</value>
        [DataMember(Name="otherRefs", EmitDefaultValue=false)]
        public string OtherRefs { get; set; }

        /// <summary>
        /// If specified, the provided value will be used to represent the location of the physical matter file.
        /// </summary>
        /// <value>If specified, the provided value will be used to represent the location of the physical matter file.</value>
        [DataMember(Name="location", EmitDefaultValue=false)]
        public string Location { get; set; }
    }
}
