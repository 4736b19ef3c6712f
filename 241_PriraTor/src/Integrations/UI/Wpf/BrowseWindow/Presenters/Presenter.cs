using System;
using System.Windows;
using System.Windows.Interop;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
	/// <summary>
	/// Base class for presenters. All presenters in one window share a single PresenterEvents so
	/// their messages reach each other.
	/// </summary>
	internal class Presenter
	{
		/// <summary>
		/// Messaging/event management - shared across all wpf presenters, should be created
		/// by the highest ranking presenter.
		/// </summary>
		public PresenterEvents PresenterEvents { get; private set; }

		/// <summary>
		/// used by chid presenters so that they also have a shared event stream with their parents.
		/// </summary>
		public Presenter(PresenterEvents event_manager)
		{
			PresenterEvents = event_manager;
		}

		/// <summary>
		/// Main constructor. Should effectively only ever be called with a non-null parent,
		/// otherwise how on earth does stuff get onto the screen? The parent just provide the shared
		/// dispatcher instance to the PresenterEvents.
		/// </summary>
		public Presenter(Window parent)
		{
			// Throws if parent is null, because the dispatcher is read from it.
			PresenterEvents = new PresenterEvents(parent.Dispatcher);
		}

		#region view attachment

		public Window View { get; private set; }

		public void AttachView(Window view)
		{
			View = view ?? throw new ArgumentNullException(nameof(view));
			// The presenter itself becomes the DataContext, so bindings reach its VM and child
			// presenter properties.
			View.DataContext = this;
		}

		public void DetachView()
		{
			if (View != null)
			{
				View.DataContext = null;
				View = null;
			}
		}

		protected IntPtr GetViewHandle()
		{
			if (View == null)
			{
				throw new InvalidOperationException("No view attached.");
			}

			// EnsureHandle creates the native window handle if the window has not been shown yet.
			return new WindowInteropHelper(View).EnsureHandle();
		}

		#endregion
	}
}
