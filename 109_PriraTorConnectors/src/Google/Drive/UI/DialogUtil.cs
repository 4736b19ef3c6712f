using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Google.Drive.UI
{
    /// <summary>
    /// Shows the application's browse window for the connector's actions; called as DialogUtil.ShowBrowseWindow(context, ...)
    /// and as context.ShowBrowseWindow(...).
    /// </summary>
    internal static class DialogUtil
    {
        /// <summary>
        /// Shows the browse window over the mediator, opening at root_folder_id. True when the user confirmed an item
        /// holding a TResult (given in result); false otherwise.
        /// </summary>
        public static bool? ShowBrowseWindow<TMediator, TResult>(this IContext context, TMediator mediator, string root_folder_id,
            IBrowseWindowSettings browse_window_settings, out TResult result)
            where TMediator : IBrowseWindowBaseMediator where TResult : class
        {
            var (action_result, item) = context.GetService<IBrowseWindowService>()
                .ShowBrowseWindow(mediator, root_folder_id, context.OwnerWindowHandle, browse_window_settings);

            result = action_result == ActionResult.Success ? item?.BaseObject as TResult : null;
            return result != null;
        }
    }
}
