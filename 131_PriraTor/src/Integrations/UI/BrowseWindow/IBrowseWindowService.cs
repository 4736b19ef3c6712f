/*
 * Shows a browse window whose data comes from the given mediator. It returns an action result
 * paired with the selected viewer item, and the owner handle and window settings are optional.
 */
using System;
using System.Windows;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.Views;
using PriraTor.UI.Wpf;


namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowService
    {
        /// <param name="root_folder_id">leave null to force selection of a root folder instead</param>
        (ActionResult, IViewerItem) ShowBrowseWindow(IBrowseWindowBaseMediator mediator, string root_folder_id = null, IntPtr? owner_handle = null, IBrowseWindowSettings settings = null);
    }
}
