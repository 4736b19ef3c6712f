/*
 * Lists bulk actions on processor items: cancel or retry, with no skip.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Indexing.Actions
{
    public enum AdminBulkProcessorAction
    {
        Cancel = 0,
        Retry = 1,
    }
}
