using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// Represents an attachment.
    /// </summary>
    [DataContract]
    public class AttachmentJson {
        /// <summary>
        /// The name of this attachment
        /// </summary>
        /// <value>The name of this attachment</value>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// The file id this attachment, to pair with Category
        /// </summary>
        /// <value>The file id this attachment, to pair with Category</value>
        [DataMember(Name="fileId", EmitDefaultValue=false)]
        public string FileId { get; set; }

        /// <summary>
        /// The file extension used for this attachment
        /// </summary>
        /// <value>The file extension used for this attachment</value>
        [DataMember(Name="ext", EmitDefaultValue=false)]
        public string Ext { get; set; }

    }
}
