/*
 * Nine independent boolean flags for editing operations, all false by default. Nothing here keeps
 * them exclusive, so any combination, including none, can be stored.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    public class CustomActionHooks
    {
        public bool IsPostMergeHook { get; set; }

        public bool IsPreMergeHook { get; set; }

        public bool IsMovePageHook { get; set; }

        public bool IsRotateHook { get; set; }

        public bool IsDeleteHook { get; set; }

        public bool IsPrimarySplitHook { get; set; }

        public bool IsSecondarySplitHook { get; set; }

        public bool IsEditPdfHook { get; set; }

        public bool IsEditPdfSplitHook { get; set; }
    }
}
