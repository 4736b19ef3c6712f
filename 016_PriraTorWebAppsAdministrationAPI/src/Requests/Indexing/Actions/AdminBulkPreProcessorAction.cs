/*
 * Lists bulk actions on pre-processor items: cancel, retry or skip.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Indexing.Actions
{
    public enum AdminBulkPreProcessorAction
    {
        Cancel = 0,
        Retry = 1,
        Skip = 2,
    }
}
