using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Services;

/// <summary>
/// The form of the custom action guard that single-item requests call: an action on one item is no bulk action.
/// </summary>
public static class CustomActionPermissionServiceExtensions
{
    public static bool GuardAction(this ICustomActionPermissionService service, IActionConfiguration action, string pageId, Guid queueId)
        => service.GuardAction(action, pageId, queueId, false);
}
