/*
 * Save action model with no fields beyond the base action.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class SaveActionModel : ActionModel
    {
    }
}
