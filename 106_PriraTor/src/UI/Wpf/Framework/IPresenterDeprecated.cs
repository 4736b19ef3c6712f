/*
 * Adds a typed AttachView overload restricted to FrameworkElement views.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework
{
    public interface IPresenterDeprecated<TView> : IParentPresenter where TView : FrameworkElement
    {
        void AttachView(TView view);
    }
}
