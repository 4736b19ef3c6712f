/*
 * Lets a browse window mediator supply several root items at once, asynchronously and cancellable
 * by token.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowMultiRootMediator
    {
        Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default);
    }
}
