/*
 * Holds one attachment's file name and URL, read from the keys file_name and file_url; both stay
 * null when absent.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models
{
    [DataContract]
    internal sealed class AttachmentDto
    {
        [DataMember(Name = "file_name", EmitDefaultValue = false)]
        public string? FileName { get; set; }

        [DataMember(Name = "file_url", EmitDefaultValue = false)]
        public string? FileUrl { get; set; }
    }
}
