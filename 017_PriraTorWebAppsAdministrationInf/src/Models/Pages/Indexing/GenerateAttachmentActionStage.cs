/*
 * Stage settings wrapping one attachment configuration, which stays null until assigned.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing.Attachments;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class GenerateAttachmentActionStage : CustomActionStage
    {
        public CustomActionsAttachmentConfiguration Configuration { get; set; }
    }
}
