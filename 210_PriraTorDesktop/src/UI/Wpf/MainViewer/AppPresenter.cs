/*
 * Hosts the application's main window and swaps either the main view or the job buttons view into
 * its content area, each created lazily and driven by its own presenter. Once content is first
 * rendered, a fixed startup sequence runs: initialisation, window sizing, login, recovery of an
 * unfinished batch, choice of the initial view, and then the configured auto-start action or
 * startup hints. Closing goes through `CloseReason`, which `Close` sets before the window closes
 * and which the closing handler reads to decide whether to allow, refuse or check access for the
 * close. An inactivity watcher, started after login, logs the user out and asks for login again.
 */
using CloseReason = PriraTor.Desktop.Jobs.ViewManagers.CloseReason;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Core.Common.Notifications;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Windows.Wpf;
using PriraTor.UI.Wpf.Framework;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using AppContext = PriraTor.Core.Common.AppContext;
using System.Threading.Tasks;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Windows;
using PriraTor.Desktop.StartupAndExit.UI.WinForms;
using IWin32Window = System.Windows.Forms.IWin32Window;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.StartupAndExit;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.Wpf;
using System.Windows.Controls;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Uploads.UI;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;
using PriraTor.Core.Common.ErrorHandling;
using PriraTor.Desktop.Routing.UI;
using System.Threading;
using PriraTor.Desktop.Testing;
using PriraTor.Core.Documents.Serialisation;
using Size = System.Windows.Size;
using MessageBox = System.Windows.MessageBox;
using ImportFolderOptions = PriraTor.Desktop.Jobs.Input.ImportFolderOptions;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    /// <summary>
    /// Main window of PriraTor
    /// This class effectively hosts all modules, views and models of PriraTor
    /// </summary>
    internal class AppPresenter : PresenterWindowBaseDeprecated<AppViewModel>, IAppViewManager
    {
        /// <summary>
        /// Shared configuration and startup state, read by nearly every step here; the keystroke
        /// command also writes its counter.
        /// </summary>
        private readonly AppContext _appContext;
        private readonly System.IServiceProvider _serviceProvider;
        /// <summary>
        /// Used only when `LoadApp` hands it to `StartupUtil.Initialise`.
        /// </summary>
        private readonly MutexCollection _appMutexes;
        private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
        private readonly IMediator _mediator;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;
        /// <summary>
        /// Null until `ItemProgressFactory` is first read.
        /// </summary>
        private WinFormsItemProgressFactory? _itemProgressFactory;
        /// <summary>
        /// Null until `WindowHandle` is first read; a null result from `FromHandleOrNull` is not
        /// cached, so the next read tries again.
        /// </summary>
        private IWin32Window? _windowHandle;
        /// <summary>
        /// Assigned only after startup loads successfully, so a close that happens earlier passes
        /// null to `SaveWindowPosition`.
        /// </summary>
        private WindowHelper? _windowHelper;

        /// <summary>
        /// `Close` sets this before the window closes so `View_Closing` can tell why. When a close
        /// is cancelled, it is reset to `Abort`.
        /// </summary>
        public CloseReason CloseReason { get; private set; }
        /// <summary>
        /// Built and cached on first use. Reading it also reads `WindowHandle`, which makes the
        /// native handle exist.
        /// </summary>
        public WinFormsItemProgressFactory ItemProgressFactory => _itemProgressFactory
                ??= new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, (SimpleNativeWindow)WindowHandle, _logger);

        /// <summary>
        /// `EnsureHandle` creates the native window handle even if the window has not been shown
        /// yet, so dialogs can be parented to it early in startup.
        /// </summary>
        public IWin32Window WindowHandle => _windowHandle ??= SimpleNativeWindow.FromHandleOrNull(new WindowInteropHelper(View).EnsureHandle());
        public System.Windows.Window Window => View;
        public MainPresenter MainPresenter { get; }
        /// <summary>
        /// Created without thread safety (`false`), so the first access must happen on the UI
        /// thread.
        /// </summary>
        private Lazy<MainView> LazyMainView { get; }
        public JobButtonsPresenter JobButtonsPresenter { get; }
        private Lazy<JobButtonsView> LazyJobButtonsView { get; }
        private Lazy<InactivityWatcher> LazyInactivityWatcher { get; }
        /// <summary>
        /// Stays true until `LoadApp` succeeds, which stops `View_SizeChanged` from forcing a
        /// maximised kiosk window while startup is still sizing it.
        /// </summary>
        private bool _isLoading = true;
        public AppPresenter(
            AppContext app_context,
            System.IServiceProvider service_provider,
            IGlobalCountersService global_counters,
            IKfiGlobalsService kfi_global_variables,
            MutexCollection app_mutexes,
            IRouteTimeoutMonitor route_timeout_monitor, IMediator mediator,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger)
        {
            // Only stores dependencies and builds presenters here; no child view is created until
            // a lazy value is first read.
            _appContext = app_context;
            _serviceProvider = service_provider;
            _appMutexes = app_mutexes;
            _routeTimeoutMonitor = route_timeout_monitor;
            _mediator = mediator;
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            _logger = logger;

            ViewModel = new AppViewModel();
            // The main view is the starting view, which `AttachViewEvents` relies on when it
            // attaches the main view first.
            ViewModel.CurrentView = ApplicationViews.Main;
            ViewModel.ScannerSelected = false;
            ViewModel.ScannerName = string.Empty;

            // Each time the command runs, it adds one to the shared keystroke counter.
            ViewModel.IncrementKeystrokes = new DelegateCommand(() =>
            {
                _appContext.KeystrokesCounter += 1;
            });
            // Passes `this` so the main presenter can call back into this class for view
            // switching, closing and job actions.
            MainPresenter = new MainPresenter(app_context, global_counters, kfi_global_variables, this, ApplicationInstance.ApplicationInfo, route_timeout_monitor, mediator, event_notifier, memory_services, logger);
            LazyMainView = new Lazy<MainView>(CreateMainView, false);

            JobButtonsPresenter = new JobButtonsPresenter(app_context, this, route_timeout_monitor, mediator, event_notifier, memory_services, logger);
            LazyJobButtonsView = new Lazy<JobButtonsView>(CreateJobButtonsView, false);
            // The `Inactivity` handler is subscribed once, when the watcher is first created, so
            // stopping and restarting it later never adds a second subscription.
            LazyInactivityWatcher = new Lazy<InactivityWatcher>(() => { var w = new InactivityWatcher(logger); w.Inactivity += OnInactivityTimerElapsed; return w; }, false);
            // Called after `ViewModel` is assigned, because attaching events needs the view model
            // to exist.
            AttachViewModelEvents();
        }

        /// <summary>
        /// Factory for `LazyMainView`. The `DataContext` is bound by the path `MainPresenter`, so
        /// it resolves against the data context inherited from wherever the view is hosted.
        /// </summary>
        private MainView CreateMainView()
        {
            var view = new MainView();
            view.SetBinding(FrameworkElement.DataContextProperty, nameof(MainPresenter));
            ConfigureViewToBehaveAsWindow(view);
            return view;
        }

        /// <summary>
        /// Factory for `LazyJobButtonsView`; it binds the same way, against the
        /// `JobButtonsPresenter` path.
        /// </summary>
        private JobButtonsView CreateJobButtonsView()
        {
            var view = new JobButtonsView();
            view.SetBinding(FrameworkElement.DataContextProperty, nameof(JobButtonsPresenter));
            ConfigureViewToBehaveAsWindow(view);
            return view;
        }

        /// <summary>
        /// Prepares a child view to take window-level keyboard handling: logger key bindings, a
        /// Ctrl+Alt+C gesture, and a focus scope whose keyboard navigation cycles inside the view.
        /// </summary>
        private void ConfigureViewToBehaveAsWindow(FrameworkElement view)
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(view, _logger);

            // `AttachViewAndInputBindings` later copies this view's input bindings onto the
            // window, so Ctrl+Alt+C works anywhere in the window while this view is shown.
            view.InputBindings.Add(new InputBinding(new DelegateCommand(MainPresenter.EnableConfigOverview), new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Alt)));

            // We need to block keyboard input being delivered to any part of the UI while modal UI elements generated by
            // the system (e.g. message boxes) are visible.
            view.SetValue(UIElement.FocusableProperty, true);
            // The view itself is focusable, so its focus rectangle is removed to avoid a visual
            // outline around the whole view.
            view.SetValue(FrameworkElement.FocusVisualStyleProperty, null);
            view.SetValue(FocusManager.IsFocusScopeProperty, true);
            // The view is not a tab stop, so Tab moves only between its children and wraps around
            // because of the `Cycle` modes below.
            view.SetValue(KeyboardNavigation.IsTabStopProperty, false);
            view.SetValue(KeyboardNavigation.DirectionalNavigationProperty, KeyboardNavigationMode.Cycle);
            view.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);
            view.SetValue(KeyboardNavigation.ControlTabNavigationProperty, KeyboardNavigationMode.Cycle);
        }

        private AppView AppView => (AppView)View;
        /// <summary>
        /// After the base class attaches its events, this puts the main view into the window first,
        /// then hooks rendering, resizing and closing.
        /// </summary>
        protected override void AttachViewEvents()
        {
            base.AttachViewEvents();
            AttachViewAndInputBindings(LazyMainView.Value, MainPresenter);
            View.ContentRendered += View_ContentRendered;
            View.SizeChanged += View_SizeChanged;
            View.Closing += View_Closing;
        }

        /// <summary>
        /// Close rules in order: a startup failure closes with no checks; an `Abort` in full kiosk
        /// mode is refused; the main presenter may cancel; a user or abort close in any kiosk mode
        /// needs `AppExit` access. Only then are scanners unloaded and the window position saved.
        /// </summary>
        private async void View_Closing(object? sender, CancelEventArgs e)
        {
            try
            {
                if (CloseReason == CloseReason.StartupFailure)
                    return;
                // In `Kiosk` mode an abort can never close the window; in other kiosk modes it
                // falls through to the access check below.
                if (CloseReason == CloseReason.Abort && _appContext.AppConfig.KioskMode == KioskModes.Kiosk)
                {
                    e.Cancel = true;
                    return;
                }
                // The main presenter gets a chance to cancel before any access prompt or cleanup
                // runs.
                await MainPresenter.ApplicationClosing(e);
                if (e.Cancel) return;
                if (CloseReason is CloseReason.UserRequested or CloseReason.Abort)
                {
                    // Any kiosk mode other than `Disabled` makes the user prove `AppExit` access;
                    // if that is refused, the close is cancelled.
                    if (_appContext.AppConfig.KioskMode != KioskModes.Disabled)
                    {
                        if (!UserSession.Instance.ApplyForAccess(AccessTypes.AppExit,
                            _appContext, this.GetOwnerWindow(), out _, _logger))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                // A failure while unloading scanners is only logged, so it never stops the window
                // from closing.
                try
                {
                    ScannerManager.Instance.UnloadAllScannerInterfaces();
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
                // Uses the same store name and section as `View_ContentRendered`, so the next
                // startup restores the size and position saved here.
                var position_store = new WindowPositionConfigStore("MainViewer", _appContext.ConfigFile, "Settings", _logger);
                WindowUtil.SaveWindowPosition(View, _windowHelper, position_store);

            }
            finally
            {
                // Runs for every exit from the `try`, including the early returns, so every
                // cancelled close is logged.
                if (e.Cancel)
                {
                    _logger.LogWarning($"Cancelled window close. {nameof(CloseReason)}={CloseReason}");
                    // After a cancelled close, any later close that does not go through `Close` is
                    // treated as an `Abort` and takes the kiosk and access checks above.
                    CloseReason = CloseReason.Abort;
                }
            }
        }

        /// <summary>
        /// Startup sequence, run on first render. If load fails, the app closes; otherwise the
        /// window is sized, login is required, a batch may be recovered, and the initial view is
        /// chosen before auto-start or hints are queued.
        /// </summary>
        private async void View_ContentRendered(object? sender, EventArgs e)
        {
            // The presenter is told loading has started before `LoadApp` does any initialisation.
            MainPresenter.ApplicationLoading();

            if (!await LoadApp())
            {
                // `StartupFailure` makes `View_Closing` return at once, skipping access checks and
                // position saving.
                Close(CloseReason.StartupFailure);
                return;
            }
            // Cleared before positioning; `View_SizeChanged` enforces maximised kiosk windows only
            // from here on.
            _isLoading = false;
            var position_store = new WindowPositionConfigStore("MainViewer", _appContext.ConfigFile, "Settings", _logger);

            _windowHelper = new WindowHelper(View);
            Size work_area_size = WindowUtil.GetScreenWorkingArea(View, _windowHelper.GetWindowHandle()).Size;
            // Default size is 70% of the working area, but at least 900×600. A 1920×1040 area
            // gives 1344×728; a 1024×728 area gives 716.8 and 509.6, raised to 900×600. This size
            // is passed to `PositionSavedWindow` with a centre-screen start position.
            Size new_size = new Size(Math.Max(900d, work_area_size.Width * 0.7), Math.Max(600d, work_area_size.Height * 0.7));
            WindowUtil.PositionSavedWindow(position_store, View, _windowHelper, IntPtr.Zero, WindowStartPositions.CentreScreen, new_size);

            View.MinHeight = 516;
            View.MinWidth = 761;
            // In kiosk mode this maximises the window and locks its size once startup positioning
            // is done.
            UpdateResizeMode();

            MainPresenter.ApplicationLoaded();

            // Login comes after the presenter is told loading finished; a refused login closes the
            // app with `LoginAborted`.
            if (!LoginToApplication())
            {
                Close(CloseReason.LoginAborted);
                return;
            }

            // Non-null only if the user chose to reopen a batch and restoring it succeeded.
            var recovered_batch = await RecoverUnfinishedBatchOrDefault();

            // The job buttons view is chosen only when no batch was recovered and auto-start is
            // either off or a job button, so other auto-start actions run on the main view.
            if (_appContext.AppConfig.UseJobButtonInterface && recovered_batch == null)
            {
                if (_appContext.Startup.AutoStart.Action is AutoStartActions.None or AutoStartActions.JobButton)
                {
                    // With the menu-page option enabled, the job buttons start on page 0.
                    if (_appContext.AppConfig.JobButtons.UseJobButtonMenuPage)
                        _appContext.AppConfig.JobButtons.JobButtonPage = 0;
                    SelectView(ApplicationViews.JobButtons);
                }
            }

            // Queued on the dispatcher and not awaited, so activation and auto-start run after
            // this handler has returned.
            View.Dispatcher.InvokeAsync(async () =>
            {
                View.Activate();
                // A recovered batch skips both startup hints and auto-start, leaving the restored
                // batch in front of the user.
                if (recovered_batch == null)
                {
                    if (_appContext.Startup.AutoStart.Action == AutoStartActions.None)
                        DisplayStartupHints();
                    else
                        await AutoStartProcessAsync();
                }
            });
        }

        /// <summary>
        /// Called at load and when workstation options change. Any kiosk mode forces a maximised
        /// window that cannot be resized.
        /// </summary>
        public void UpdateResizeMode()
        {
            if (_appContext.AppConfig.KioskMode == KioskModes.Disabled)
                View.ResizeMode = ResizeMode.CanResize;
            else
            {
                View.ResizeMode = ResizeMode.NoResize;
                View.WindowState = WindowState.Maximized;
            }
        }

        private void View_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reverts any un-maximise in kiosk mode, but not while loading, so the first
            // positioning is not overridden.
            if (!_isLoading && _appContext.AppConfig.KioskMode != KioskModes.Disabled)
            {
                if (View.WindowState != WindowState.Maximized)
                    View.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Offers to reopen the most recently saved batch state that has a job context and is not
        /// yet marked kept. If the user declines, the state is marked kept with reason
        /// "(recovered)" so it is not offered again. Any failure is logged and yields null.
        /// </summary>
        private async Task<PrimaryItemContextStorageModel?> RecoverUnfinishedBatchOrDefault()
        {
            try
            {
                var states = MainPresenter.BatchRepository.AvailableStates();
                // Loads every available state, drops those with no job context, and takes the
                // newest by `Saved` time. It is null if none remain.
                var restored_batch = states.Select(batch_guid => MainPresenter.BatchRepository.LoadState(batch_guid)).Where(batch => batch.JobContext != null).OrderByDescending(batch => batch.HistoryRecord.Saved).FirstOrDefault();
                // A null batch or one already kept skips the prompt, because the comparison with
                // `false` fails for both.
                if (restored_batch?.HistoryRecord.Kept == false)
                {
                    // Queued to bring the window to the front so the recovery message box is
                    // visible.
                    View.Dispatcher.BeginInvoke(() =>
                    {
                        View.Activate();
                    });
                    _logger.LogWarning($"Unfinished {restored_batch.BatchContext.Batch.InitialSource} batch '{restored_batch.BatchContext.Batch.Guid}'");
                    var restore_options_prompt = $"An unfinished {restored_batch.BatchContext.Batch.InitialSource} batch has been recovered\n\nWould you like to re-open this batch now?\n\n(note: Recovered batches can be opened at a later time using the Batch Manager launched from the Admin menu)";
                    _logger.LogInformation(restore_options_prompt);
                    if (MessageBox.Show(View, restore_options_prompt, $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Batch Recovery", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            await MainPresenter.RestoreBatch(restored_batch);
                            MainPresenter.SaveBatch();
                            return restored_batch;
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                            // A failed restore returns before the batch is marked kept, so the
                            // same batch is offered again on the next startup.
                            LoggingNotification.LogWarningAndShowUser($"Failed to recover batch {restored_batch?.BatchContext?.Batch?.Guid} with kept reason '{restored_batch?.HistoryRecord?.KeptReason}' due to error '{ex.Message}'", ApplicationInstance.ApplicationInfo.ApplicationName + " - Batch Recovery Failed");
                            return null;
                        }
                    }
                    // Reached only when the user answers No.
                    restored_batch.HistoryRecord.Kept = true;
                    restored_batch.HistoryRecord.KeptReason = "(recovered)";
                    MainPresenter.BatchRepository.SaveState(restored_batch);
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return null;
            }
        }

        /// <summary>
        /// The work is synchronous and returned as a completed task. Scanners are set up only after
        /// initialisation succeeds, and a scanner failure is logged without failing startup.
        /// </summary>
        private Task<bool> LoadApp()
        {
            bool operation_ok = StartupUtil.Initialise(
                ApplicationInstance.ApplicationInfo.InstanceNumber,
                _appMutexes, _appContext, ApplicationInstance.ApplicationInfo.MainExecutable.ExeName, null,
                _serviceProvider,
                _memoryServices, _eventNotifier, _logger);
            if (operation_ok)
                try
                {
                    ScannerManager.Instance.Initialise(_appContext, MainPresenter, _memoryServices, _logger);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            return Task.FromResult(operation_ok);
        }

        /// <summary>
        /// Before switching, the job buttons presenter is told its view is detached; the main view
        /// needs no detach step. The new view is then attached, and the job buttons presenter is
        /// notified only after its view is in place.
        /// </summary>
        private void SelectView(ApplicationViews view)
        {
            if (ViewModel.CurrentView != ApplicationViews.Main)
            {
                switch (ViewModel.CurrentView)
                {
                    case ApplicationViews.JobButtons:
                        JobButtonsPresenter.OnViewDettached();
                        break;
                }
            }

            ViewModel.CurrentView = view;
            if (view is ApplicationViews.Main)
                AttachViewAndInputBindings(LazyMainView.Value, MainPresenter);
            else if (view is ApplicationViews.JobButtons)
            {
                AttachViewAndInputBindings(LazyJobButtonsView.Value, JobButtonsPresenter);
                JobButtonsPresenter.OnViewAttached();
            }
        }

        /// <summary>
        /// Attaches the presenter only if it is not already attached to this view. The window's
        /// content and input bindings are then replaced on the dispatcher, so window-level gestures
        /// always match the view being shown.
        /// </summary>
        private void AttachViewAndInputBindings<TViewModel, TView>(TView view, PresenterBaseDeprecated<TViewModel, TView> presenter)
            where TViewModel : ObservableObject
            where TView : FrameworkElement
        {
            if (!ReferenceEquals(presenter.View, view))
                presenter.AttachView(view);
            UIElement ui_element = view;
            AppView.Dispatcher.BeginInvoke(() =>
            {
                // Clearing first removes the previous view's gestures before the new view's
                // bindings are copied in.
                AppView.InputBindings.Clear();
                AppView.ContentPresenter.Content = ui_element;
                AppView.InputBindings.AddRange(ui_element.InputBindings);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Runs the configured startup action. Import and Route check that the named job or route
        /// exists before selecting it, and show a warning otherwise. `None` matches no case and
        /// does nothing.
        /// </summary>
        private async Task AutoStartProcessAsync()
        {
            AutoStartContext auto_start = _appContext.Startup.AutoStart;
            switch (auto_start.Action)
            {
                case AutoStartActions.Import:
                    if (!_appContext.AppConfig.Jobs.ContainsName(auto_start.JobName))
                        LoggingNotification.LogWarningAndShowUser($"Unable to run import folder on startup, Job '{auto_start.JobName}' does not exist", ApplicationInstance.ApplicationInfo.ApplicationName);
                    else
                    {
                        // The job is made current before `CurrentJob` is read and validated,
                        // because `CurrentJob` resolves the job from this name.
                        _appContext.AppConfig.CurrentJobName = auto_start.JobName;
                        var auto_start_job = SettingsUtil.CurrentJob(_appContext);
                        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, auto_start_job, _logger);
                        await PerformJobActionOnMainView(new JobActionOptions()
                        {
                            Action = JobUserActions.ImportFromFolder,
                            ImportFolder = new ImportFolderOptions()
                            {
                                JobConfiguration = auto_start_job
                            }
                        });
                    }
                    break;
                case AutoStartActions.JobButton:
                    await JobButtonsPresenter.RunButtonAsync(auto_start.JobButtonIndex);
                    break;
                case AutoStartActions.Route:
                    if (_appContext.AppConfig.Routes.ContainsName(auto_start.RouteName))
                    {
                        _appContext.AppConfig.CurrentRoutingName = auto_start.RouteName;
                        RoutingUIUtil.ShowRoutingForm(localised: false, auto_release: true, _appContext, WindowHandle, _routeTimeoutMonitor, _mediator, _eventNotifier, _logger);
                    }
                    else
                        LoggingNotification.LogWarningAndShowUser($"Unable to run route on startup, Route '{auto_start.RouteName}' does not exist", ApplicationInstance.ApplicationInfo.ApplicationName);
                    break;
                case AutoStartActions.Upload:
                    // With close-on-completion, the upload runs directly and the app closes when
                    // it finishes; otherwise an upload form opens and starts by itself.
                    if (_appContext.Startup.CloseOnCompletion)
                    {
                        await UploadUIUtil.RunUploadDirect(_appContext, auto_start.UploadName, auto_start.UploadIndexPath, WindowHandle, ItemProgressFactory, _eventNotifier, _memoryServices, _logger);
                        Close(CloseReason.AutoClose);
                    }
                    else
                        UploadUIUtil.RunUploadForm(auto_start.UploadName, auto_start.UploadIndexPath,
                            show_cancel_upload_button: false, run_on_start: true,
                            show_upload_additional_button: false,
                            _appContext, WindowHandle, _eventNotifier, _memoryServices, _logger);
                    break;
                case AutoStartActions.ScanBatch:
                    {
                        await PerformJobActionOnMainView(new JobActionOptions()
                        {
                            Action = JobUserActions.ShowJobForm,
                            ShowJobForm = new ShowJobFormOptions()
                            {
                                AlternateTitle = "Operator Action",
                                BatchPageAction = PriraTor.Documents.BatchPageActions.AddNewPage,
                                OnlyShowRestrictedScanTab = UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig),
                                ScanStartingPage = 1,
                                SelectJobName = auto_start.JobName,
                            }
                        });
                    }
                    break;
                case AutoStartActions.Test:
                    {
                        _logger.LogInformation("Running Tests");
                        TestProcessor.Initialise(_logger);
                        var test_settings = new TestContainer() { AppContext = _appContext, IsService = false };
                        // Step handlers are registered before `Load`, so the loaded test script
                        // can use them.
                        TestProcessor.Instance.AddHandlers([
                            new CheckRuleOutputFileExtension_TestStep(),
                            new ExecuteViewerFeature_TestStep(MainPresenter),
                            new RunJob_TestStep(this)
                        ]);
                        bool loaded = await TestProcessor.Instance.Load(_appContext.Startup.TestModePath, test_settings);
                        if (loaded)
                        {
                            // `ContinueTesting` returns true only for completed tests, so
                            // auto-close happens only after a full pass.
                            loaded = await ContinueTesting(WindowHandle, _logger); // call has to be async because dialogs exist.
                        }
                        if (loaded && _appContext.Startup.CloseOnCompletion)
                        {
                            Close(CloseReason.AutoClose);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true only for `Completed`, showing a notice if an owner window exists. `Failed`
        /// shows a red notice unless running as a service or console, and returns false. Other
        /// statuses and exceptions also return false, and exceptions are reported to the user.
        /// </summary>
        private static async Task<bool> ContinueTesting(IWin32Window? owner, ILogger logger)
        {
            try
            {
                var result = await TestProcessor.Instance.ContinueTesting();
                if (result == TestStatuses.Completed)
                {
                    if (owner != null)
                    {
                        FadingNotification.ShowDialog("Testing Completed", owner, logger, duration_ms: 2000, step_ms: 50, use_red_background: false);
                    }
                    return true;
                }
                else if (result == TestStatuses.Failed && !ApplicationInstance.RunningAsServiceOrConsole)
                {
                    FadingNotification.ShowDialog("Testing Failed", owner, logger, duration_ms: 2000, step_ms: 50, use_red_background: true);
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                LoggingNotification.LogWarningAndShowUser($"Testing halted due to unhandled error: {ex.Message}", $"{ApplicationInstance.ApplicationInfo.ApplicationName} Testing Failed");
            }
            return false;
        }

        public void ShowJobButtons()
        {
            // The guard stops a repeat call from detaching and re-attaching the view that is
            // already shown.
            if (ViewModel.CurrentView != ApplicationViews.JobButtons)
                SelectView(ApplicationViews.JobButtons);
        }

        public void ShowMainView()
        {
            if (ViewModel.CurrentView != ApplicationViews.Main)
                SelectView(ApplicationViews.Main);
        }

        public void Close(CloseReason reason)
        {
            // Must be set before `View.Close`, because the closing handler reads it synchronously.
            CloseReason = reason;
            View.Close();
        }

        public async Task<JobActionResult> PerformJobActionOnMainView(JobActionOptions user_action)
        {
            // Job actions always run on the main view, so it is switched in first. Exceptions are
            // logged and turned into `JobActionResult.None`.
            ShowMainView();
            try
            {
                return await MainPresenter.PerformJobAction(user_action);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return JobActionResult.None;
            }
        }

        bool IAppViewManager.ProductIsLicensed()
        {
            // Updates `LicenseIsValid` on the main view model. Only a `Failed` result closes the
            // app, as `UserRequested`, which still goes through the kiosk exit check in
            // `View_Closing`; other non-success results just return false.
            var license_result = LicenseUIUtil.ValidateClientLicense(_appContext, _eventNotifier, _logger);
            MainPresenter.ViewModel.LicenseIsValid = license_result == LicenseValidationResults.Success;
            if (MainPresenter.ViewModel.LicenseIsValid)
                return true;
            if (license_result == LicenseValidationResults.Failed)
                Close(CloseReason.UserRequested);
            return false;
        }

        Task<bool> IAppViewManager.ShowBatchManagerForm()
        {
            return MainPresenter.ShowBatchManagerForm();
        }
        /// <summary>
        /// On success, the inactivity watcher is started. On failure, the user may be warned, and
        /// in kiosk mode the UI thread waits 3 seconds before returning false. The `finally`
        /// refreshes session properties whatever the result.
        /// </summary>
        private bool LoginToApplication()
        {
            try
            {
                if (UserSession.Instance.ApplyForAccess(AccessTypes.AppAccess, _appContext, WindowHandle, out var retry_limit_reached, _logger))
                {
                    StartInactivityWatcherIfRequired();
                    return true;
                }
                else
                {
                    if (_appContext.AppConfig.KioskMode == KioskModes.Disabled)
                    {
                        if (!retry_limit_reached)
                        {
                            LoggingNotification.LogWarningAndShowUser($"Retry limit exceeded, login denied - Closing {ApplicationInstance.ApplicationInfo.ApplicationName}", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Login failure");
                        }
                    }
                    else
                    {
                        if (!retry_limit_reached)
                        {
                            LoggingNotification.LogWarningAndShowUser($"Retry limit exceeded, login denied", $"{ApplicationInstance.ApplicationInfo.ApplicationName}");
                        }
                        System.Threading.Thread.Sleep(3000);
                    }
                    return false;
                }
            }
            finally { MainPresenter.UpdateUserSessionProperties(); }
        }
        /// <summary>
        /// Logs the user out and asks for login again; if that login is refused, the app closes
        /// with `LoginAborted`. Errors are only logged.
        /// </summary>
        public void LogOutUser()
        {
            try
            {
                UserSession.Instance.LogOut(_appContext);
                if (!LoginToApplication())
                    Close(CloseReason.LoginAborted);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        void IAppViewManager.WorkstationOptionsChanged()
        {
            UpdateResizeMode();
            // Stops the watcher only if it already exists, so a disabled inactivity feature never
            // creates one. It is then restarted with the new settings.
            if (LazyInactivityWatcher.IsValueCreated)
                LazyInactivityWatcher.Value.Stop();
            StartInactivityWatcherIfRequired();
        }
        private void StartInactivityWatcherIfRequired()
        {
            // Needs session closing enabled and a timeout of at least 10 seconds. For example, 300
            // gives a 5-minute delay checked every 2 seconds; a value of 9 leaves the watcher
            // stopped.
            if (_appContext.AppConfig.CloseInactiveSession && _appContext.AppConfig.InactivityTimeout >= 10)
            {
                LazyInactivityWatcher.Value.InactivityDelay = TimeSpan.FromSeconds(_appContext.AppConfig.InactivityTimeout);
                LazyInactivityWatcher.Value.UpdateInterval = TimeSpan.FromSeconds(2);
                LazyInactivityWatcher.Value.Start();
            }
        }

        /// <summary>
        /// Stops the watcher so it does not fire again during logout. The logout is queued on the
        /// view's dispatcher, and a successful re-login restarts the watcher through
        /// `StartInactivityWatcherIfRequired`.
        /// </summary>
        private void OnInactivityTimerElapsed(object? sender, EventArgs e)
        {
            try
            {
                LazyInactivityWatcher.Value.Stop();
                View.Dispatcher.InvokeAsync(LogOutUser);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shown only when startup hints are enabled, as a form owned by this window and disposed
        /// after it returns.
        /// </summary>
        private void DisplayStartupHints()
        {
            if (_appContext.AppConfig.ShowStartupHints)
            {
                _logger.LogInformation($"Showing {nameof(StartupHints_Form)}");
                using var frm_startup_hints = new StartupHints_Form(_appContext, _logger);
                frm_startup_hints.ShowStartupHintsForm(this.GetOwnerWindow());
            }
        }
    }
}
