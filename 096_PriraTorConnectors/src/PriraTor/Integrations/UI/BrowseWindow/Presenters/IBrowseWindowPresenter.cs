/*
 * Navigation commands a browse window presenter exposes: refresh, forward, back.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.Presenters;

public interface IBrowseWindowPresenter
{
    void NavigateRefresh();
    void NavigateForward();
    void NavigateBack();
}
