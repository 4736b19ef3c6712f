using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Norvetra.UI;

internal static class DialogUtil
{
    /// <summary>
    /// Shows the application's browse window over the mediator, opened at root_folder_id with the window's size/position options, and gives the chosen
    /// item's object, or null when the window was not confirmed or the item holds another kind of object.
    /// </summary>
    public static TReturnType? ShowBrowseWindow<TReturnType>(this IContext context, IBrowseWindowBaseMediator mediator,
        string? root_folder_id = null, IBrowseWindowSettings? options = null) where TReturnType : class
    {
        var (result, item) = context.GetService<IBrowseWindowService>()
            .ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, options);

        return result == ActionResult.Success ? item?.BaseObject as TReturnType : null;
    }
}
