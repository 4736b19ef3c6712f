/*
 * Redirect choices after a custom indexing action: the page default, a reload, or back to the
 * queue.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions
{
    public enum IndexingCustomActionRedirect
    {
        PageDefault,
        ReloadPage,
        BackToQueue
    }
}
