/*
 * Supplies a browse window with its title, root and child listings as viewer items, context menus
 * for the view and for an item, and exception logging. It also receives updates on whether back
 * and forward are permitted, with a presenter attached as its parent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow {
	public interface IBrowseWindowBaseMediator
	{
		IBrowseWindowPresenter Parent { get; }

		string  WindowTitle { get; }

		// Set the window mediator's parent
		void AttachParent (IBrowseWindowPresenter parent);

		/// <summary>
		/// new () gives a default CancellationToken, which can never be cancelled.
		/// </summary>
		Task<List<IViewerItem>> GotoRootFolderAsync (string root_folder_id, CancellationToken cancellation_token = new ());

		Task<List<IViewerItem>> GetDataAsync (IViewerItem browse_item, CancellationToken cancellation_token = new ());

		void						LogException (Exception ex);

		List<IViewerContextMenuViewModel> GetViewerContextMenu (IViewerItem browse_item);

		List<IViewerContextMenuViewModel> GetViewerItemContextMenu (IViewerItem browse_item);

		void UpdateBackPermitted (bool permitted);
		void UpdateForwardPermitted (bool permitted);
	}
}
