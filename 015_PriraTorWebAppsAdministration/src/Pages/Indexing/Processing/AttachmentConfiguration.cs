/*
 * Attachment output flags: by default only Original is on and Preview is off.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class AttachmentConfiguration
    {
        public bool Original { get; set; } = true;

        public bool Preview { get; set; } = false;
    }
}
