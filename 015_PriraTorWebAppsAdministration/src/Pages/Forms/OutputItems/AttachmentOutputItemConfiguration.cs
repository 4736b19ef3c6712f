/*
 * Configuration for an output item that refers to an attachment by id and name, with a metadata
 * flag.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.OutputItems
{
    public class AttachmentOutputItemConfiguration
    {
        public string AttachmentId { get; set; }
        public string AttachmentName { get; set; }
        public bool AttachmentMetadata { get; set; }
    }
}
