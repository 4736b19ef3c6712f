/*
 * Bulk actions an admin can apply to processor items; Fail takes the place of the Skip offered for
 * pre-processor items.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;

public enum AdminBulkProcessorAction
{
    Cancel,
    Retry,
    Fail
}
