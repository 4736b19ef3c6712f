/*
 * Adds searching. Results for a viewer item come back as viewer items, and the scope for a search
 * context comes back as IBrowseObjectDefinitions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow {
	public interface IBrowseWindowSearchMediator {
		Task<List<IViewerItem>>	SearchAsync (IViewerItem browse_item, CancellationToken cancellation_token = new ());

		Task<IBrowseObjectDefinitions>	GetSearchScopeAsync (ISearchContext browse_item, CancellationToken cancellation_token = new ());
	}
}
