/*
 * Approve action model that adds nothing to the inherited Id, Name and Disabled.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    internal class ApproveActionModel : ActionModel
    {
    }
}
