/*
 * Navigation actions of a browse window presenter: refresh, forward and back.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.Presenters;

public interface IBrowseWindowPresenter
{
    void NavigateRefresh();
    void NavigateForward();
    void NavigateBack();
}
