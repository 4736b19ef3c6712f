/*
 * Lets the user pick a Leap matter document folder in the shared browse window and turns that
 * choice into a display value and an optional hidden value. ShowWindow opens the window through a
 * mediator set to folder browsing, starting at the configured root folder. On Ok, the two
 * configured format strings are filled from the chosen folder's properties by placeholder
 * replacement. The Default members offer a starting format for each value and the type whose
 * properties those placeholders refer to.
 */
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Leap.Client.Actions;

internal class BrowseFolders : IFilesystemHandler
{
    public Type DefaultDisplayFormatType => typeof(PriraTor.Connectors.Leap.ApiClients.Models.MatterDocFoldersJson);

    public string DefaultDisplayFormat => "{FolderName}";

    public Type DefaultHiddenFormatType => typeof(PriraTor.Connectors.Leap.ApiClients.Models.MatterDocFoldersJson);

    public string DefaultHiddenFormat => "{FolderId}";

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
                new LeapBrowseWindowMediator(context.Logger, client, BrowseTypes.FOLDER),
                settings.RootFolder,
                context.OwnerWindowHandle,
                settings.BrowseWindowSettings
            );

        if (result == ActionResult.Ok)
        {
            // Stays null when the selected item is not a folder item, and that null is what the
            // replacer then receives.
            PriraTor.Connectors.Leap.ApiClients.Models.MatterDocFoldersJson folder = null;

            if (item is LeapViewerItemFolder vif)
            {
                folder = vif.BaseObject as PriraTor.Connectors.Leap.ApiClients.Models.MatterDocFoldersJson;
            }

            var disp = ObjectPlaceholderReplacer.Replace(context.Logger, settings.DisplayValueFormat, folder);
            var hidden = ObjectPlaceholderReplacer.Replace(context.Logger, settings.HiddenValueFormat, folder);

            // The display list is replaced, so it holds exactly one value after a successful pick.
            display_values.Clear();
            display_values.Add(disp);

            // With no hidden format configured, the hidden list is left as it was and the computed
            // hidden value is discarded.
            if (!string.IsNullOrEmpty(settings.HiddenValueFormat))
            {
                hidden_values.Clear();
                hidden_values.Add(hidden);
            }

            return ActionResult.Ok;
        }

        // Every result other than Ok is reported as Cancel.
        return ActionResult.Cancel;
    }
}
