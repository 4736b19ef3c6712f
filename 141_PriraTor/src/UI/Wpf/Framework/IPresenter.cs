using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

/// <summary>
///     Defines the components of a parent presenter
///     (presenters which manage one or more e.g. container/sub-views)
/// </summary>
public interface IParentPresenter
{
    /// <summary>
    ///     Attaches the provided view and view model as the target view and view model for this presenter
    /// </summary>
    /// <param name="view">The view to link to this <see cref="IParentPresenter" /></param>
    void AttachView(FrameworkElement view);

    /// <summary>
    ///     Detaches the currently attached view and view model from the presenter
    /// </summary>
    void DetachView();
}

/// <summary>
///     Defines the components of a deprecated (pre MVP refactor) presenter
/// </summary>
public interface IPresenterDeprecated<in TView>
    : IParentPresenter
    where TView : FrameworkElement
{
    /// <summary>
    /// Attaches the provided view and view model as the target view and view model for this presenter
    /// </summary>
    /// <param name="view">The view to link to this <see cref="IParentPresenter" /></param>
    void AttachView(TView view);
}
