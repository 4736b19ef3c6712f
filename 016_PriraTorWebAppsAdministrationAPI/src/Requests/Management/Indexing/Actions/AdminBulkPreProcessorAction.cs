/*
 * Bulk actions an admin can apply to pre-processor items: cancel, retry, or skip.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;
public enum AdminBulkPreProcessorAction
{
    Cancel,
    Retry,
    Skip
}
