/*
 * Runs a browse dialog. It builds the window's view model, creates child presenters that share one
 * PresenterEvents bus, turns bus events into calls on a mediator, and publishes the results back
 * on the bus. The mediator object is checked against three interfaces: the base one is required,
 * and the search and multi-root ones add the search bar and mode selector presenters. Async
 * mediator calls go through RunAsyncOperation, which records the running task and its cancellation
 * source in two fields. Data, search and scope requests first cancel and await that tracked
 * operation before starting their own.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
	internal class BrowseWindowPresenter : Presenter, IBrowseWindowPresenter
	{
		private readonly ILogger _logger;
		/// <summary>
		/// These hold the operation started by RunAsyncOperation while it runs;
		/// CancelAndWaitForCurrentTaskToComplete reads them to stop it.
		/// </summary>
		private CancellationTokenSource _currentCts;
		private Task _currentTask;

		/// <summary>
		/// Set by Ok and cleared by Cancel, so after the dialog closes it holds the confirmed item
		/// or null.
		/// </summary>
		public IViewerItem SelectedItem { get; set; }

		public IBrowseWindowBaseMediator BaseMediator { get; }
		public IBrowseWindowSearchMediator SearchMediator { get; }
		public IBrowseWindowMultiRootMediator MultiRootMediator { get; }

		public BrowseWindowViewModel VM { get; }

		public NavigationBarPresenter NavigationBarPresenter { get; }
		public SearchBarPresenter SearchBarPresenter { get; }
		public ModeSelectorPresenter ModeSelectorPresenter { get; }
		public ViewerPresenter ViewerPresenter { get; }

		public BrowseWindowPresenter(ILogger logger, Dispatcher dispatcher)
			: base(new PresenterEvents(dispatcher))
		{
			_logger = logger;
		}

		/// <summary>
		/// Core setup: view model commands, child presenters and bus subscriptions. It attaches no
		/// view, so View stays null until the Window overload calls AttachView.
		/// </summary>
		public BrowseWindowPresenter(ILogger logger, object mediator, Dispatcher dispatcher, IBrowseWindowSettings settings = null) :
			this(logger, dispatcher)
		{
			VM = new BrowseWindowViewModel
			{
				BackCommand = new DelegateCommand(NavigateBack),
				ForwardCommand = new DelegateCommand(NavigateForward),
				RefreshCommand = new DelegateCommand(NavigateRefresh),
				CancelCommand = new DelegateCommand(WindowCancel)
			};

			NavigationBarPresenter = new NavigationBarPresenter(PresenterEvents);
			if (settings != null)
			{
				NavigationBarPresenter.VM.CurrentDisplayOption = settings.DisplayType;
				NavigationBarPresenter.VM.CurrentSortOption = settings.SortType;
			}

			ViewerPresenter = new ViewerPresenter(PresenterEvents);

			// A null mediator, or one without the base interface, makes this constructor throw
			// ArgumentNullException.
			if (mediator is IBrowseWindowBaseMediator bm)
			{
				BaseMediator = bm;	// always required
				VM.WindowTitle = BaseMediator.WindowTitle;
				// Every catch block in this class publishes UnhandledException, so all caught
				// failures reach the mediator's LogException.
				PresenterEvents.UnhandledException.Subscribe(BaseMediator.LogException);
				PresenterEvents.BreadCrumbsBackPermitted.Subscribe(BaseMediator.UpdateBackPermitted);
				PresenterEvents.BreadCrumbsForwardPermitted.Subscribe(BaseMediator.UpdateForwardPermitted);
			}
			else
				throw new ArgumentNullException(nameof(mediator));

			// The search bar presenter and its subscriptions exist only when the mediator also
			// implements the search interface; otherwise SearchBarPresenter and SearchMediator
			// stay null.
			if (mediator is IBrowseWindowSearchMediator sm)
			{
				SearchMediator = sm;
				SearchBarPresenter = new SearchBarPresenter(PresenterEvents);
				PresenterEvents.WindowSearchRequest.Subscribe(Search);
				PresenterEvents.SearchBarAddContext.Subscribe(GetSearchScope);
				PresenterEvents.SearchBarOverwriteContexts.Subscribe(GetSearchScope);
			}

			if (mediator is IBrowseWindowMultiRootMediator mrm)
			{
				MultiRootMediator = mrm;
				ModeSelectorPresenter = new ModeSelectorPresenter(PresenterEvents);
			}

			PresenterEvents.WindowDataRequest.Subscribe(GetData);
			PresenterEvents.WindowOk.Subscribe(Ok);
			PresenterEvents.WindowCancel.Subscribe(Cancel);
			PresenterEvents.WindowSetBusy.Subscribe(SetBusyHandler);
			PresenterEvents.WindowSetNormal.Subscribe(SetNormalHandler);

			PresenterEvents.ViewerContextMenuRequest.Subscribe(GetViewerContextMenu);
			PresenterEvents.ViewerItemContextMenuRequest.Subscribe(GetViewerItemContextMenu);
		}

		/// <summary>
		/// Attaching the view makes this presenter the window's DataContext before the mediator
		/// gets its parent reference.
		/// </summary>
		public BrowseWindowPresenter(
			ILogger logger, 
			Window parent,
			object mediator,
			IBrowseWindowSettings settings = null)
			: this(logger, mediator, parent.Dispatcher, settings)
		{
			AttachView(parent);
			BaseMediator.AttachParent(this);
		}

		public BrowseWindowPresenter(
			ILogger logger,
			Window parent, 
			object mediator, 
			string root_folder_id = null,
			IBrowseWindowSettings settings = null)
			: this(logger, parent, mediator, settings)
		{
			// Queued at ApplicationIdle priority, so loading starts only after the constructor
			// chain returns and the dispatcher has no higher-priority work pending.
			parent.Dispatcher.InvokeAsync(() => LoadInitialDataAsync(root_folder_id), DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Creates its own BrowseWindow as the view.
		/// </summary>
		public BrowseWindowPresenter(
			ILogger logger,
			IBrowseWindowBaseMediator mediator,
			string root_folder_id = null,
			IBrowseWindowSettings settings = null)
			: this(logger, new BrowseWindow(), mediator, root_folder_id, settings)
		{
		}

		public async Task LoadInitialDataAsync(string root_folder_id = null)
		{
			// Busy is cleared in the finally block, so an exception from the steps below cannot
			// leave the window stuck busy.
			PresenterEvents.WindowSetBusy.PublishAsync(null);
			try
			{
				// Publishing the current options first lets the navigation bar mark the matching
				// entries Active, and gives the viewer its sort and display before any items
				// arrive.
				PresenterEvents.ViewerSort.PublishAsync(NavigationBarPresenter.VM.CurrentSortOption);
				PresenterEvents.ViewerDisplay.PublishAsync(NavigationBarPresenter.VM.CurrentDisplayOption);
				// Roots are loaded only for multi-root mediators, the only case where
				// ModeSelectorPresenter exists.
				if (MultiRootMediator is not null) await GetRootsAsync();
				await GotoRootFolder(root_folder_id);
			}
			finally
			{
				PresenterEvents.WindowSetNormal.PublishAsync(null);
			}
		}

		public async Task GetRootsAsync()
		{
			try
			{
				var items = await RunAsyncOperation(token => MultiRootMediator.GetRootsAsync(token));
				ModeSelectorPresenter.BuildModesFromRootItems(items);	// initialises the top panel of the browse window with the roots.
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public async Task GotoRootFolder(string root_folder_id = null)
		{
			try
			{
				// An empty id becomes null, so the mediator gets a single value meaning "no root
				// given".
				if (string.IsNullOrEmpty(root_folder_id))
					root_folder_id = null;
				var items = await RunAsyncOperation(token => BaseMediator.GotoRootFolderAsync(root_folder_id, token));
				// ModeSelectorPresenter handles this event by taking the first item as its browse
				// mode without publishing ModeChanged.
				PresenterEvents.ViewerNavigateDeep.PublishAsync(items);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public async Task GetData(IViewerItem item)
		{
			try
			{
				PresenterEvents.WindowSetBusy.PublishAsync(null);
				// Cancels any tracked operation and waits for it to end, so the old request's
				// results cannot arrive after this one starts.
				await CancelAndWaitForCurrentTaskToComplete();

				var items = await RunAsyncOperation(token => BaseMediator.GetDataAsync(item, token));
				PresenterEvents.WindowDataResponse.PublishAsync(items);

				PresenterEvents.WindowSetNormal.PublishAsync(null);
			}
			catch (AggregateException aex)
			{
				// Flatten unwraps nested aggregates, and InnerException then reports the first
				// inner exception.
				PresenterEvents.UnhandledException.PublishAsync(aex.Flatten().InnerException);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public async Task Search(IViewerItem item)
		{
			try
			{
				PresenterEvents.WindowSetBusy.PublishAsync(null);
				await CancelAndWaitForCurrentTaskToComplete();

				var items = await RunAsyncOperation(token => SearchMediator.SearchAsync(item, token));
				PresenterEvents.WindowDataResponse.PublishAsync(items);

				PresenterEvents.WindowSetNormal.PublishAsync(null);
			}
			catch (AggregateException aex)
			{
				PresenterEvents.UnhandledException.PublishAsync(aex.Flatten().InnerException);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public async Task GetSearchScope(ISearchContext context)
		{
			try
			{
				PresenterEvents.WindowSetBusy.PublishAsync(null);
				await CancelAndWaitForCurrentTaskToComplete();

				var definitions = await RunAsyncOperation(token => SearchMediator.GetSearchScopeAsync(context, token));
				PresenterEvents.SearchBarSetScope.PublishAsync(definitions);

				PresenterEvents.WindowSetNormal.PublishAsync(null);
			}
			catch (AggregateException aex)
			{
				PresenterEvents.UnhandledException.PublishAsync(aex.Flatten().InnerException);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public void GetViewerContextMenu(IViewerItem item)
		{
			try
			{
				// A synchronous call with no cancellation; it never touches the tracked task
				// fields.
				var items = BaseMediator.GetViewerContextMenu(item);
				PresenterEvents.ViewerContextMenuResponse.PublishAsync(items);
			}
			catch (AggregateException aex)
			{
				PresenterEvents.UnhandledException.PublishAsync(aex.Flatten().InnerException);
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public void GetViewerItemContextMenu(IViewerItem item)
		{
			try
			{
				var items = BaseMediator.GetViewerItemContextMenu(item);
				PresenterEvents.ViewerItemContextMenuResponse.PublishAsync(items);
			}
			catch (AggregateException aex)
			{
				PresenterEvents.UnhandledException.PublishAsync(aex.Flatten().InnerException);
			}
			catch (Exception ex)
			{
				PresenterEvents.UnhandledException.PublishAsync(ex);
			}
		}

		public async Task Ok(IViewerItem item)
		{
			SelectedItem = item;
			// Setting DialogResult on a window shown with ShowDialog closes it. Pending work is
			// cancelled afterwards.
			View.DialogResult = true;
			await CancelAndWaitForCurrentTaskToComplete();
		}

		public async Task Cancel(object args)
		{
			SelectedItem = null;
			View.DialogResult = false;
			await CancelAndWaitForCurrentTaskToComplete();
		}

		public void SetBusyHandler(object args) => VM.IsBusy = true;
		public void SetNormalHandler(object args) => VM.IsBusy = false;

		public void WindowCancel()
		{
			PresenterEvents.WindowCancel.PublishAsync(null);
		}

		public void NavigateRefresh()
		{
			PresenterEvents.NavigateRefresh.PublishAsync(null);
		}

		public void NavigateForward()
		{
			PresenterEvents.NavigateForward.PublishAsync(null);
		}

		public void NavigateBack()
		{
			PresenterEvents.NavigateBack.PublishAsync(null);
		}

		/// <summary>
		/// Each call gets its own CancellationTokenSource. It is stored in _currentCts before the
		/// task is created, so a cancel request can reach the task from its first await.
		/// </summary>
		private async Task<T> RunAsyncOperation<T>(Func<CancellationToken, Task<T>> create_task)
		{
			var cts = new CancellationTokenSource();
			try
			{
				// The using blocks dispose the source and the task once the awaited task ends,
				// whether it returns, faults or is cancelled.
				using (_currentCts = cts)
				using (Task<T> task = create_task(cts.Token))
				{
					_currentTask = task;

					// The field is cleared only if it still points at this call's task, so
					// finishing operation A cannot wipe out a newer operation B that was recorded
					// meanwhile.
					try { return await task; }
					finally { if (_currentTask == task) _currentTask = null; }
				}
			}
			finally { if (_currentCts == cts) _currentCts = null; }
		}

		/// <summary>
		/// Works from local copies of the two fields. It cancels only a source that has not already
		/// been cancelled, then awaits the task. The empty catch swallows the cancellation or fault
		/// of the old operation, whose own caller handles that.
		/// </summary>
		private async Task CancelAndWaitForCurrentTaskToComplete()
		{
			try
			{
				var cts = _currentCts;
				var task = _currentTask;
	
				// The property pattern also fails on null, so nothing is done when no operation is
				// tracked or it has already finished.
				if (task is { IsCompleted: false })
				{
					if (cts is { IsCancellationRequested: false })
					{
						_logger.LogDebug("Browse window task {TaskId} is not finished, requesting cancellation", task.Id);
						cts.Cancel();
					}

					// The caller continues on its own context, so the tracked fields are only
					// touched from the UI thread.
					await task;
				}
			}
			catch
			{
			}
		}
	}
}
