/*
 * Presenter contracts for attaching and detaching a view; the generic variant adds an attach that
 * takes a typed view.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

public interface IPresenterDeprecated<in TView> : IParentPresenter where TView : FrameworkElement
{
    void AttachView(TView view);
}

public interface IParentPresenter
{
    void AttachView(FrameworkElement view);
    void DetachView();
}
