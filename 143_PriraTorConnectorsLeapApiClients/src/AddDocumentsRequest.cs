using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Request body for adding documents, identified as strings, to a folder.
    /// </summary>
    [DataContract]
    public class AddDocumentsRequest
    {

        /// <summary>
        /// Gets or Sets FolderId
        /// </summary>
        [DataMember(Name = "folderId", EmitDefaultValue = false)]
        public string FolderId { get; set; }

        /// <summary>
        /// Gets or Sets Docs
        /// </summary>
        [DataMember(Name = "docs", EmitDefaultValue = false)]
        public List<string> Docs { get; set; }

    }
}
