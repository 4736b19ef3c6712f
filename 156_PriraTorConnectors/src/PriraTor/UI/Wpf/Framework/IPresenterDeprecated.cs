using System.Windows;
using System.Windows.Controls;

namespace PriraTor.UI.Wpf.Framework;

/// <summary>
/// Represents a base type for presenters.
/// </summary>
/// <remarks>
/// Whenever a view is added to a WPF app, it is added via a ContentControl.
/// </remarks>
public interface IPresenterDeprecated<TView> : IParentPresenter where TView : FrameworkElement
{
    /// <summary>
    /// An overload of AttachView typed to the presenter's own view type.
    /// </summary>
    void AttachView (TView view);
}
