using System.Collections.Generic;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// Represents a bundle of information that is uploaded to sharepoint
    /// along with a document.
    /// 
    public record UploadDocumentOptions
    { 
		/// <summary>
		/// Every option may be null.
		/// </summary>
		public string? Comments { get; set; }
        public string? ContentType { get; set; }
        public IReadOnlyList<MetadataField>? Fields { get; set; }
        public IReadOnlyList<DocumentPermission>? Permissions { get; set; }
	}
}
