/*
 * Offers several top-level roots as viewer items. It does not extend IBrowseWindowBaseMediator, so
 * an implementation must declare both.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow {
	public interface IBrowseWindowMultiRootMediator
	{
		// Returns a list of roots
		Task<List<IViewerItem>> GetRootsAsync (CancellationToken cancellation_token = new ());
	}
}
