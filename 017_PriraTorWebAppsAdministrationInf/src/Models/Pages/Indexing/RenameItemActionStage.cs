/*
 * Stage settings holding a single new-name string, null until set.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class RenameItemActionStage : CustomActionStage
    {
        public string NewName { get; set; }

    }
}
