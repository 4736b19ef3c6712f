/*
 * Adds a typed AttachView overload for one specific FrameworkElement view type.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

public interface IPresenterDeprecated<TView> : IParentPresenter where TView : FrameworkElement
{
    void AttachView(TView view);
}
