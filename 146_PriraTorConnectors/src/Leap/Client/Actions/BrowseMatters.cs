/*
 * Lets the user pick a Leap matter in the shared browse window. The window starts at the
 * configured root folder and uses a mediator set to matter browsing. On Ok, the display format and
 * the hidden format are filled from the chosen matter's properties. The Default members suggest
 * the description as the visible text and the matter ID as the hidden value.
 */
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Leap.Client.Actions;

internal class BrowseMatters : IFilesystemHandler
{
    public Type DefaultDisplayFormatType => typeof(IMatter);

    public string DefaultDisplayFormat => "{FirstDescription}";

    public Type DefaultHiddenFormatType => typeof(IMatter);

    public string DefaultHiddenFormat => "{MatterId}";

    public ActionResult ShowWindow(
        IContext context,
        BrowseFilesystemSettings settings,
        PriraTor.Connectors.Leap.ApiClients.LeapClient client,
        List<string> display_values,
        List<string> hidden_values)
    {
        (ActionResult result, IViewerItem item) = context
            .GetService<IBrowseWindowService>()
            .ShowBrowseWindow(
                new LeapBrowseWindowMediator(context.Logger, client, BrowseTypes.MATTER),
                settings.RootFolder,
                context.OwnerWindowHandle,
                settings.BrowseWindowSettings
            );

        if (result == ActionResult.Ok)
        {
            // Remains null if the returned item is not a matter item, for example when the window
            // hands back some other kind of item.
            IMatter matter = null;

            if (item is LeapViewerItemMatter vif)
            {
                matter = vif.BaseObject as IMatter;
            }

            var disp = ObjectPlaceholderReplacer.Replace(context.Logger, settings.DisplayValueFormat, matter);
            var hidden = ObjectPlaceholderReplacer.Replace(context.Logger, settings.HiddenValueFormat, matter);

            // Existing display values are discarded, leaving the single formatted matter text.
            display_values.Clear();
            display_values.Add(disp);

            // An empty hidden format keeps any earlier hidden values instead of overwriting them.
            if (!string.IsNullOrEmpty(settings.HiddenValueFormat))
            {
                hidden_values.Clear();
                hidden_values.Add(hidden);
            }

            return ActionResult.Ok;
        }

        // Any non-Ok outcome of the window collapses to Cancel.
        return ActionResult.Cancel;
    }
}
