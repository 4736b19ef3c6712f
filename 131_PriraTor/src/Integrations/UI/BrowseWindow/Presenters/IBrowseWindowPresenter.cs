/*
 * Navigation a browse window presenter supports: refresh, go forward and go back.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow.Presenters;

public interface IBrowseWindowPresenter
{
    void NavigateRefresh();
    void NavigateForward();
    void NavigateBack();
}
