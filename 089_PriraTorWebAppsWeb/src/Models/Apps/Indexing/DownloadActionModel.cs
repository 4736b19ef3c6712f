/*
 * Download action model with no fields beyond those of the base action.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class DownloadActionModel : ActionModel
    {
    }
}
