/*
 * Frontend step for choosing attachments, tagged "attachment-selection" in JSON, adding only the
 * SelectAllDefault flag to the shared Id and Heading.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    public class AttachmentSelectionFrontEndModel : ItemActionFrontendModel
    {
        public bool SelectAllDefault { get; set; }
    }
}
