using System.Text.Json.Serialization;
using AlraVia.ContentServer.Rest.Api.Models.Base;

namespace AlraVia.ContentServer.Rest.Api.Models.Upload
{
    // The node-creation and version requests (v2/nodes, v2/nodes/{id}/versions), written from the connector's (241's) use.

    /// <summary>A node to create (a folder, compound document or document: Type) or a version to add, with its category roles.</summary>
    public class UploadRequest
    {
        public string? Name { get; set; }

        public string? Description { get; set; }

        public long? ParentId { get; set; }

        public int? Type { get; set; }

        public NodeV2Roles? Roles { get; set; }
    }
}

namespace AlraVia.ContentServer.Rest.Api.Models.Base
{
    /// <summary>The file part of a multipart upload.</summary>
    public class UploadFile
    {
        public string FileName { get; set; } = string.Empty;

        public string? MimeType { get; set; }

        public Stream FileStream { get; set; } = Stream.Null;
    }
}
