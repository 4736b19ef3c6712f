/*
 * Presenters attach to and detach from a WPF view. The deprecated generic form adds a typed
 * AttachView overload constrained to FrameworkElement.
 */
using System.Windows;

namespace PriraTor.UI.Wpf.Framework {
	public interface IParentPresenter {
		void					AttachView (FrameworkElement view);

		void					DetachView();
	}

	public interface IPresenterDeprecated<TView> : IParentPresenter where TView : FrameworkElement {
		void					AttachView (TView view);
	}
}
