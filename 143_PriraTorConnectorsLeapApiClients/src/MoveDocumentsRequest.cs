using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Moves documents between folders. Docs is sent as given, so duplicates and order are kept,
    /// and a null list is omitted.
    /// </summary>
    [DataContract]
    public class MoveDocumentsRequest {
        /// <summary>
        /// Folder Item ID that is to be moved
        /// </summary>
        /// <value>Folder Item ID that is to be moved</value>
        [DataMember(Name="fromFolderId", EmitDefaultValue=false)]
        public string FromFolderId { get; set; }

        /// <summary>
        /// Destination Folder Item ID
        /// </summary>
        /// <value>Destination Folder Item ID</value>
        [DataMember(Name="toFolderId", EmitDefaultValue=false)]
        public string ToFolderId { get; set; }

        /// <summary>
        /// Gets or Sets Docs
        /// </summary>
        [DataMember(Name="docs", EmitDefaultValue=false)]
        public List<string> Docs { get; set; }
    }
}
