using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Services;

/// <summary>
/// Permission guard for custom actions. It takes the queue and a bulk flag, so the answer may
/// differ per queue and for bulk use.
/// </summary>
public interface ICustomActionPermissionService
{
    /// <summary>
    ///     Verifies that we have permission to record the given action
    /// </summary>
    /// <param name="action">Action performed.</param>
    /// <param name="pageId">'Owning' page of action.</param>
    /// <param name="queueId">Queue that action was performed against.</param>
    /// <param name="isBulkAction">Whether this was a bulk action or not.</param>
    /// <returns>True if we can record. False if not.</returns>
    bool GuardAction(IActionConfiguration action, string pageId, Guid queueId, bool isBulkAction);
}
