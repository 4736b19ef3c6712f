/*
 * Shows a browse window driven by a mediator and returns the action outcome and the chosen viewer
 * item as a tuple.
 */
using System;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow {
	public interface IBrowseWindowService {
		(ActionResult result, IViewerItem view_model)	ShowBrowseWindow (IBrowseWindowBaseMediator mediator, string root_folder_id = null, IntPtr? owner_handle = null, IBrowseWindowSettings settings = null);
	}
}
