/*
 * Settings for a custom action stage aimed at a forms page: target page, form id placeholder, form
 * action with its comment, and a metadata-mapping flag.
 */
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class AppFormsActionStage : CustomActionStage
    {
        public PageTarget Page { get; set; }

        public string FormIdPlaceholder { get; set; }

        public string FormAction { get; set; }

        public string FormActionComment { get; set; }

        public bool MapMetadata { get; set; }
    }
}
