using System.Windows;

namespace PriraTor.UI.Wpf.Framework
{
    /// <summary>
    /// A presenter that hosts a child view as a plain FrameworkElement, without knowing the view's
    /// type.
    /// </summary>
    public interface IParentPresenter
    {
        /// <summary>
        /// Call DetachView before attaching a different view, so that only one view is hosted at a
        /// time.
        /// </summary>
        void AttachView(FrameworkElement view);

        /// <summary>
        /// Releases the hosted view so that it can be attached elsewhere or collected.
        /// </summary>
        void DetachView();
    }

    /// <remarks>This was leaked into <see cref="IPresenter"/> from the /Prism/ solution and now the dependency is still in leaking
    /// compilation issues when trying to compile /PriraTor.Builder.App/ again when attempting to remove the dependency form <see cref="IPresenter"/> as
    /// the abstract base class within these libraries that is in the /PriraTor.UI.Wpf/ solution <see cref="PresenterBase{TView,TDataContext}"/> also
    /// implements <see cref="IPresenter"/>, but has a more generically named method <see cref="IPresenter.AttachView"/>, by also sharing the name
    /// <see cref="AttachView(System.Windows.FrameworkElement)"/> with another interface, I was finding that IIS builds would fall over as it couldn't
    /// tell which interface to associate/use the AttachView method the move to decouple these two is this hack interface (I seem to lean into this lot)
    /// which is not implemented within the new PresenterBase{TView, TDataContext}.</remarks>
    public interface IPresenterDeprecated<TView> : IParentPresenter
        where TView : FrameworkElement
    {
        /// <summary>
        /// This typed overload shares the AttachView name with IParentPresenter.AttachView.
        /// Implementers therefore expose both overloads, and callers holding only a
        /// FrameworkElement reach the base method.
        /// </summary>
        void AttachView(TView view);
    }
}
