/*
 * Returns the top-level items for a browse window that has several roots, cancellable through the
 * token.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowMultiRootMediator
{
    Task<List<IViewerItem>> GetRootsAsync (CancellationToken cancellation_token = default (CancellationToken));
}
