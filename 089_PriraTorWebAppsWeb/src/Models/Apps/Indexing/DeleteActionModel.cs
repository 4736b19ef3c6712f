/*
 * Delete action model that carries only the inherited Id, Name and Disabled.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class DeleteActionModel : ActionModel
    {
    }
}
