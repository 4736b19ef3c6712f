using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// This response indicates success and includes the signed URL that should be used for uploading the .tactic and .psf3 files that make up the document itself.
    /// </summary>
    [DataContract]
    public class CreateCardDocumentResponse {
        /// <summary>
        /// Target for uploading the .tactic and .psf3 files. It is null when absent, so check
        /// before uploading.
        /// </summary>
        [DataMember(Name="signedUrl", EmitDefaultValue=false)]
        public string SignedUrl { get; set; }
        /// <summary>
        /// The ID of the document that was just created. When uploading the files to the signed URL, the tacticFile and psfFile fields will be expected.
        /// </summary>
        /// <value>The ID of the document that was just created. When uploading the files to the signed URL, the tacticFile and psfFile fields will be expected.</value>
        [DataMember(Name="documentId", EmitDefaultValue=false)]
        public Guid? DocumentId { get; set; }
    }

}
