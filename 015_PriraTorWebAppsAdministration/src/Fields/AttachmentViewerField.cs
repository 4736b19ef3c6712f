/*
 * Holds settings for a field that shows a session's attachments, with PDF viewer zoom and sidebar
 * options and a banner toggle.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Fields
{
    public class AttachmentViewerField : Field
    {
        public FieldTypes FieldType { get; set; }
        public string SessionId { get; set; }
        public List<SessionAttachment> Attachments { get; set; }
        public string PdfViewerZoom { get; set; }
        public string PdfSidebar { get; set; }
        public bool HideInfoBanner { get; set; }
    }
}
