/*
 * Navigation commands a browse window presenter accepts: refresh, forward and back.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.Presenters;

public interface IBrowseWindowPresenter
{
    void NavigateRefresh ();
    void NavigateForward ();
    void NavigateBack ();
}
