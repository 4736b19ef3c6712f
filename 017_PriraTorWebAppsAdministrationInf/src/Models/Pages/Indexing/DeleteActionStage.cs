/*
 * Adds no settings; only its type and the base fields define it.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class DeleteActionStage : CustomActionStage
    {

    }
}
