/*
 * Lets a source with several roots list its top-level items asynchronously and cancellably.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowMultiRootMediator
{
    Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default);
}
