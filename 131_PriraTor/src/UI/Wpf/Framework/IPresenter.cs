using System.Windows;

namespace PriraTor.UI.Wpf.Framework
{
    public interface IParentPresenter
    {
        void AttachView(FrameworkElement view);
        void DetachView();
    }

    // Obsolete because presenters should not be confined to only working with a single backing view element at a time
    public interface IPresenterDeprecated<TView> : IParentPresenter where TView : FrameworkElement
    {
        /// <summary>
        /// Typed overload of AttachView that restricts the presenter to one view type.
        /// </summary>
        void AttachView(TView view);
    }
}
