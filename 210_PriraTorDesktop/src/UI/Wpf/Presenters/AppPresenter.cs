/*
 * Hosts the application's outer window and swaps either the main view or the job buttons view into
 * its content presenter, copying the inner view's input bindings onto the window. When content
 * first renders, it initialises the app, places and sizes the window, logs the operator in, offers
 * to recover an unfinished batch, and then runs the configured auto-start action or shows startup
 * hints. Closing goes through View_Closing, which reads CloseReason, so Close must set the reason
 * before closing the window. Kiosk mode keeps the window maximised and guards exit. An optional
 * inactivity watcher logs the user out and asks for a fresh login.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing;
using PriraTor.Core.Serialisation;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Correction.UI;
using PriraTor.Desktop.Documents;
using PriraTor.Desktop.Dynamic;
using PriraTor.Desktop.Environment;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.StartupAndExit;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.Wpf.Dialogs;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Desktop.UI.Wpf.JobButtons;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.Desktop.Uploads.UI;
using PriraTor.Images;
using PriraTor.Images.Toolkits;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using MediatR;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using WpfMessageBox = System.Windows.MessageBox;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    /// <summary>
    /// PriraTor Desktop App Presenter
    /// </summary>
    /// <remarks>
    /// Configures the overall app, switching between the main view and job buttons view
    /// </remarks>
    internal class AppPresenter : PresenterWindowBaseDeprecated<AppViewModel>, IAppViewManager
    {
        private readonly AppContext _appContext;
        readonly MutexCollection _appMutexes;
        private readonly IRouteTimeoutMonitor _routeTimeoutMonitor;
        private readonly IMediator _mediator;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;
        /// <summary>
        /// Created on first read of ItemProgressFactory and reused after that.
        /// </summary>
        private WinFormsItemProgressFactory _itemProgressFactory;

        /// <summary>
        /// Filled in and cached by WindowHandle on first access.
        /// </summary>
        private IWin32Window _windowHandle;
        /// <summary>
        /// Assigned only in View_ContentRendered after a successful load. View_Closing passes it on
        /// when saving the window position.
        /// </summary>
        private WindowHelper _windowHelper;
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Close sets this just before closing the View so View_Closing can tell why the window is
        /// closing. Any cancelled close resets it to Unknown.
        /// </summary>
        public CloseReason CloseReason { get; private set; }

        /// <summary>
        /// The factory is bound to the wrapper from WindowHandle, and the cast requires that
        /// wrapper to be a SimpleNativeWindow.
        /// </summary>
        public WinFormsItemProgressFactory ItemProgressFactory =>
            _itemProgressFactory ?? (_itemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, (PriraTor.Windows.SimpleNativeWindow)WindowHandle, _logger));

        /// <summary>
        /// EnsureHandle creates the Win32 handle if the View has none yet, so a wrapper can be
        /// obtained before the window is shown. A null result is not cached, so the next access
        /// tries again.
        /// </summary>
        public IWin32Window WindowHandle => _windowHandle ?? (_windowHandle = PriraTor.Windows.SimpleNativeWindow.FromHandleOrNull(new System.Windows.Interop.WindowInteropHelper(View).EnsureHandle()));

        /// <summary>
        /// Returns this Application's Window
        /// </summary>
        public Window Window => View;

        public MainPresenter MainPresenter { get; }
        /// <summary>
        /// Both inner views are built only when first selected. The Lazy instances are not
        /// thread-safe, so they must be touched only from the UI thread.
        /// </summary>
        private Lazy<MainView> LazyMainView { get; }

        public JobButtonsPresenter JobButtonsPresenter { get; }
        private Lazy<JobButtonsView> LazyJobButtonsView { get; }

        /// <summary>
        /// Created only when StartInactivityWatcherIfRequired first needs it, so IsValueCreated
        /// shows whether a watcher may be running.
        /// </summary>
        private Lazy<InactivityWatcher> LazyInactivityWatcher { get; }

        /// <summary>
        /// Application Main Window Presenter
        /// </summary>
        /// <remarks>
        /// This is the Window being displayed which hosts all other Views
        /// </remarks>
        public AppPresenter(AppContext app_context, 
                            IServiceProvider service_provider, 
                            IKfiGlobalsService kfi_global_variables, 
                            MutexCollection app_mutexes,
                            IRouteTimeoutMonitor route_timeout_monitor,
                            IMediator mediator,
                            IEventNotifier event_notifier,
                            IMemoryServices memory_services,
                            ILogger logger)
        {
            _appContext = app_context;
            _serviceProvider = service_provider;
            _appMutexes = app_mutexes;
            _routeTimeoutMonitor = route_timeout_monitor;
            _mediator = mediator;
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            _logger = logger;

            // The view model starts on the main view with no scanner selected. This matches
            // AttachViewEvents, which attaches the main view first.
            ViewModel = new AppViewModel();

            ViewModel.CurrentView = ApplicationViews.Main;
            ViewModel.ScannerSelected = false;
            ViewModel.ScannerName = null;

            // Each time the command runs, the shared keystroke counter on the app context goes up
            // by one.
            ViewModel.IncrementKeystrokes = new DelegateCommand(() => _appContext.KeystrokesCounter++);


            // Both child presenters are built eagerly and given this instance. Only their views
            // are deferred through the Lazy fields below.
            MainPresenter = new MainPresenter(app_context, kfi_global_variables, this, ApplicationInstance.ApplicationInfo, route_timeout_monitor, mediator, event_notifier, memory_services, logger);
            LazyMainView = new Lazy<MainView>(CreateMainView, false);

            JobButtonsPresenter = new JobButtonsPresenter(app_context, this, route_timeout_monitor, mediator, event_notifier, memory_services, logger);
            LazyJobButtonsView = new Lazy<JobButtonsView>(CreateJobButtonsView, false);

            // The Inactivity handler is subscribed once, when the watcher is created, so later
            // Stop and Start calls never add duplicate handlers.
            LazyInactivityWatcher = new Lazy<InactivityWatcher>(() =>
            {
                var result = new InactivityWatcher(logger);
                result.Inactivity += OnInactivityTimerElapsed;
                return result;
            }, false);

            AttachViewModelEvents();
        }

        private MainView CreateMainView()
        {
            var view = new MainView();
            // The binding has no explicit source, so once the view is placed in the window's
            // content presenter, the path resolves against the inherited DataContext.
            view.SetBinding(FrameworkElement.DataContextProperty, "MainPresenter");
            ConfigureViewToBehaveAsWindow(view);
            return view;
        }

        private JobButtonsView CreateJobButtonsView()
        {
            var view = new JobButtonsView();
            view.SetBinding(FrameworkElement.DataContextProperty, "JobButtonsPresenter");
            ConfigureViewToBehaveAsWindow(view);
            return view;
        }

        /// <summary>
        /// Gives an inner view window-like keyboard behaviour. It becomes a focusable focus scope
        /// with no focus rectangle, it is not itself a tab stop, and arrow, Tab and Ctrl+Tab
        /// navigation wrap around inside it.
        /// </summary>
        private void ConfigureViewToBehaveAsWindow(FrameworkElement view)
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(view, _logger);

            view.SetValue(FrameworkElement.FocusableProperty, true);
            view.SetValue(FrameworkElement.FocusVisualStyleProperty, (object)null);
            view.SetValue(FocusManager.IsFocusScopeProperty, true);
            view.SetValue(KeyboardNavigation.IsTabStopProperty, false);
            view.SetValue(KeyboardNavigation.DirectionalNavigationProperty, KeyboardNavigationMode.Cycle);
            view.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);
            view.SetValue(KeyboardNavigation.ControlTabNavigationProperty, KeyboardNavigationMode.Cycle);
        }

        /// <summary>
        /// Throws InvalidCastException if the base View is not an AppView.
        /// </summary>
        private AppView AppView => (AppView)View;

        protected override void AttachViewEvents()
        {
            base.AttachViewEvents();

            // The main view is attached at startup because the constructor set CurrentView to
            // Main.
            AttachViewAndInputBindings(LazyMainView.Value, this.MainPresenter);

            // ContentRendered drives the whole startup sequence, SizeChanged keeps kiosk mode
            // maximised, and Closing decides whether exit is allowed.
            View.ContentRendered += View_ContentRendered;
            View.SizeChanged += View_SizeChanged;
            View.Closing += View_Closing;
        }

        private async void View_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // A failed startup closes without any checks, scanner unloading or position
                // saving.
                if (CloseReason == CloseReason.StartupFailure)
                {
                    return;
                }

                // Only kiosk mode On refuses an unexplained close (one not started through Close)
                // outright. Other non-Off kiosk modes fall through to the exit-rights check below.
                if (CloseReason == CloseReason.Unknown && _appContext.AppConfig.KioskMode == KioskModes.On)
                {
                    e.Cancel = true;
                    return;
                }

                // The main presenter can veto the close by setting e.Cancel.
                await MainPresenter.ApplicationClosing(e);
                if (e.Cancel)
                {
                    return;
                }

                // AutoClose and LoginAborted closes skip the exit-rights prompt. Only Unknown and
                // UserRequested closes are checked, and only when kiosk mode is not Off.
                if (CloseReason == CloseReason.Unknown || CloseReason == CloseReason.UserRequested)
                {
                    if (_appContext.AppConfig.KioskMode != KioskModes.Off)
                    {
                        // Confirm Exit Rights
                        if (!UserSession.Instance.ApplyForAccess(AccessTypes.AppExit, _appContext, this.GetOwnerWindow(), out var instant_validation, _logger))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                try
                {
                    // A failure while unloading scanners is logged and swallowed, so the window
                    // position is still saved.
                    ScannerManager.Instance.UnloadAllScannerInterfaces();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }

                // Uses the same "MainViewer" key and "Settings" section as the restore in
                // View_ContentRendered, so the saved and restored positions match.
                var position_store = new WindowPositionConfigStore("MainViewer", _appContext.ConfigFile, "Settings", _logger);
                WindowUtil.SaveWindowPosition(View, _windowHelper, position_store);
            }
            finally
            {
                // Every cancelled close resets CloseReason to Unknown. The next close attempt is
                // then judged afresh and does not reuse the previous reason.
                if (e.Cancel)
                {
                    _logger.LogWarning($"Cancelled window close. CloseReason={CloseReason}");
                    CloseReason = CloseReason.Unknown;
                }
            }
        }

        private async void View_ContentRendered(object sender, EventArgs e)
        {
            // The main presenter is told loading has begun before initialisation, and
            // ApplicationLoaded is called only after a successful load and window placement.
            this.MainPresenter.ApplicationLoading();

            var loaded = await LoadApp();
            if (!loaded)
            {
                // StartupFailure makes View_Closing return at once, without kiosk or exit checks.
                Close(CloseReason.StartupFailure);
                return;
            }

            // From here on, View_SizeChanged enforces kiosk maximisation, including during the
            // window placement below.
            _isLoading = false;

            var position_store = new WindowPositionConfigStore("MainViewer", _appContext.ConfigFile, "Settings", _logger);
            _windowHelper = new WindowHelper(View);

            var screenSize = WindowUtil.GetScreenWorkingArea(View, _windowHelper.GetWindowHandle()).Size;
            // Caps the restored size at 70% of the working area, with a floor of 900x600. Example:
            // a 1920x1040 area gives 1344x728, while a 1024x768 area gives 716.8x537.6, which the
            // floor raises to 900x600.
            var maxWindowSize = new Size(Math.Max(900, screenSize.Width * 0.7), Math.Max(600, screenSize.Height * 0.7));

            WindowUtil.PositionSavedWindow(position_store, View, _windowHelper, IntPtr.Zero, WindowStartPositions.CenterScreen, maxWindowSize);

            View.MinHeight = 516; // Using absolute values because the resizing of the window only works with fixed values
            View.MinWidth = 761;  // see the designer positions for the controls
            
            // Kiosk modes other than Off lock the size and maximise the window here, after the
            // saved position was applied.
            UpdateResizeMode();

            MainPresenter.ApplicationLoaded();

            // Note. the LoginToApplication should be executed before the JobButtons, 
            // reason: if auto start action is RunJobOnImportFolder then as of now it gets executed before we even have a successful login
            // so the logic runs before anyone has properly loggedin in the normal use-case process
            // also we would also generate the Access audits before the everyone is authorised to run the import command which is not the desired result
            if (!LoginToApplication())
            {
                // LoginAborted skips the exit-rights check in View_Closing.
                Close(CloseReason.LoginAborted);
                return;
            }

            // Recovery runs only after a successful login. When a batch is restored, the switch to
            // job buttons, the auto-start action and the startup hints are all skipped.
            var recovered_batch = RecoverUnfinishedBatchOrDefault();
            // Example: with job buttons enabled, no recovered batch and the DoNothing auto-start
            // action, the window switches to the job buttons view. With SelectJobNameAtStartup, it
            // stays on the main view.
            if (_appContext.AppConfig.UseJobButtonInterface && recovered_batch == null)
            {
                // Avoid the the scalenium related auto-start action "SelectJobNameAtStartup" running this code
                if (_appContext.Startup.AutoStart.Action == AutoStartActions.DoNothing ||
                    _appContext.Startup.AutoStart.Action == AutoStartActions.RunJobOnJobButtonsKeystroke)

                {
                    // If we are forcing the user to go direct to the Job Buttons view then ensure they 
                    // are not at a menu page with no menu button assigned or that page is hidden.
                    if (_appContext.AppConfig.JobButtons.UseJobButtonMenuPage)
                        _appContext.AppConfig.JobButtons.JobButtonPage = 0;

                    // When UseJobButtonMenuPage is set, the page index was reset to 0 just before
                    // this switch.
                    SelectView(ApplicationViews.JobButtons);
                }
            }

            // Queued on the dispatcher, so activation and the auto-start action run after this
            // handler has finished its setup.
            View.Dispatcher.InvokeAsync(async () =>
            {
                View.Activate();
                if (recovered_batch == null)
                {
                    // Startup hints appear only when no auto-start action is configured. Any other
                    // action runs instead of the hints.
                    if (_appContext.Startup.AutoStart.Action == AutoStartActions.DoNothing)
                    {
                        DisplayStartupHints();
                    }
                    else
                    {
                        await AutoStartProcessAsync();
                    }
                }
            });
        }

        // applies the kiosk mode to the window resize mode
        public void UpdateResizeMode()
        {
            // Called at startup and again when workstation options change. Any kiosk mode other
            // than Off fixes the size and maximises the window.
            if (_appContext.AppConfig.KioskMode == KioskModes.Off)
            {
                View.ResizeMode = ResizeMode.CanResize;
            }
            else
            {
                View.ResizeMode = ResizeMode.NoResize;
                View.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Stays true until LoadApp succeeds, so size changes made before startup completes are not
        /// forced back to maximised.
        /// </summary>
        private bool _isLoading = true;
        private void View_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // In any non-Off kiosk mode, a size change that leaves the window not maximised pushes
            // it straight back to maximised.
            if (!_isLoading && _appContext.AppConfig.KioskMode != KioskModes.Off && View.WindowState != WindowState.Maximized)
            {
                View.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Implement Logic to find and restore the last unfinished batch state (if any)
        /// </summary>
        /// <remarks>
        /// Very important that this only retrieves batch state that was written during a normal shutdown 
        /// not on crash - otherwise could lose a days work when a batch corrupted 
        /// </remarks>
        private PrimaryItemContextStorageModel RecoverUnfinishedBatchOrDefault()
        {
            try
            {
                // Loads every stored state, drops those without a JobContext, and takes the one
                // with the latest HistoryRecord.Saved.
                var last_saved_batch_guid = (from batch_guid in MainPresenter.BatchManager.AvailableStates().Select((Guid batch_guid) => MainPresenter.BatchManager.LoadState(batch_guid))
                    where batch_guid.JobContext != null
                    orderby batch_guid.HistoryRecord.Saved descending
                    select batch_guid).FirstOrDefault();

                // A null result (nothing stored) compares unequal to false, so no prompt appears.
                // Neither does it for a state already marked Kept.
                if (last_saved_batch_guid?.HistoryRecord.Kept == false)
                {
                    // Activation is queued so the window can come forward while the prompt is
                    // shown.
                    View.Dispatcher.BeginInvoke(new Action(() => { View.Activate(); }));

                    _logger.LogWarning($"Unfinished {last_saved_batch_guid.BatchContext.Batch.InitialSource} batch '{last_saved_batch_guid.BatchContext.Batch.Guid}'");
                    var restore_prompt =
                        $"An unfinished {last_saved_batch_guid.BatchContext.Batch.InitialSource} batch has been recovered\n\n" +
                        "Would you like to re-open this batch now?\n\n" +
                        $"(note: Recovered batches can be opened at a later time using the Batch Manager launched from the Admin menu)";

                    // if we found one then ask the user to restore it.
                    _logger.LogInformation(restore_prompt);
                    
                    // On Yes, the batch is restored and saved right away. If either step throws,
                    // the error is shown and null is returned without marking the state Kept, so
                    // the same batch is offered again at the next start.
                    if (WpfMessageBox
                            .Show(View,
                                restore_prompt, 
                                $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Batch Recovery",
                                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            this.MainPresenter.RestoreBatch(last_saved_batch_guid);

                            // save the restored batch at this point otherwise if something causes the batch to expire before we 
                            // get an automatic batch save event then the application would continously fail to load a batch file that no longer exists
                            this.MainPresenter.SaveBatch();

                            // A non-null return tells View_ContentRendered that a batch is open,
                            // so it skips the job buttons switch, auto-start and hints.
                            return last_saved_batch_guid;

                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, ex.ToString());
                            LoggingNotification.LogWarningAndShowUser($"Failed to recover batch {last_saved_batch_guid?.BatchContext?.Batch?.Guid} with kept reason '{last_saved_batch_guid?.HistoryRecord?.KeptReason}' due to error '{ex.Message}'", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Batch Recovery Failed");
                            return null;
                        }
                    }

                    // Update the model to mark it as no longer available for recovery.
                    last_saved_batch_guid.HistoryRecord.Kept = true;
                    last_saved_batch_guid.HistoryRecord.KeptReason = "(recovered)";
                    // Persisting the change means a No answer stops the prompt on later starts.
                    // The prompt text points to the Batch Manager for opening the batch later.
                    this.MainPresenter.BatchManager.SaveState(last_saved_batch_guid);
                    last_saved_batch_guid = null;
                }

                return null;
            }
            catch (Exception e)
            {
                // Any failure while loading or enumerating states is logged and treated as nothing
                // to recover, so startup carries on.
                _logger.LogError(e, e.ToString());
                return null;
            }

        }

        /// <summary>
        /// Runs synchronously and wraps the result in an already completed Task.
        /// </summary>
        private Task<bool> LoadApp()
        {
            var loaded = StartupUtil.Initialise(ApplicationInstance.ApplicationInfo.InstanceNumber,  
                                                _appMutexes,
                                                _appContext, 
                                                ApplicationInstance.ApplicationInfo.MainExecutable.ExeName, 
                                                null, 
                                                _serviceProvider,
                                                _memoryServices,
                                                _eventNotifier,
                                                _logger,
                                                out _);

            if (loaded)
            {
                try
                {
                    // Scanner setup runs only after a successful initialise. Its failure is logged
                    // but does not fail startup.
                    ScannerManager.Instance.Initialise(_appContext, MainPresenter, _memoryServices, _logger);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
            }

            return Task.FromResult(loaded);
        }

        private void SelectView(ApplicationViews view)
        {
            // Leaving the job buttons view notifies its presenter first. The main view has no
            // detach step.
            var last_view = ViewModel.CurrentView;
            switch (last_view)
            {
                case ApplicationViews.JobButtons:
                    JobButtonsPresenter.OnViewDettached();
                    break;
            }

            // CurrentView is updated before the new view is attached, so OnViewAttached runs with
            // the view model already showing JobButtons.
            ViewModel.CurrentView = view;

            switch (view)
            {
                case ApplicationViews.Main:
                    AttachViewAndInputBindings(LazyMainView.Value, this.MainPresenter);
                    break;

                case ApplicationViews.JobButtons:
                    AttachViewAndInputBindings(LazyJobButtonsView.Value, JobButtonsPresenter);
                    JobButtonsPresenter.OnViewAttached();
                    break;
            }
        }

        /// <summary>
        /// Attaches the view to its presenter only if it is not already attached. It then, on the
        /// dispatcher, replaces the window's input bindings with the inner view's, so key gestures
        /// defined on the inner view are handled at window level.
        /// </summary>
        private void AttachViewAndInputBindings<TViewModel, TView>(TView view, PresenterBaseDeprecated<TViewModel, TView> presenter) 
            where TViewModel : ObservableObject
            where TView : FrameworkElement
        {
            if (presenter.View != view)
            {
                presenter.AttachView(view);
            }

            var ui_element = (UIElement)view;
            AppView.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Clear away the old input bindings
                AppView.InputBindings.Clear();

                // Bindings are cleared before the swap, so gestures from the previous view stop
                // working once the new view is shown.
                AppView.ContentPresenter.Content = ui_element;

                // Copy the Input Bindings collection from the new inner view to the outer AppView
                AppView.InputBindings.AddRange(ui_element.InputBindings);
            }));
        }

        /// <summary>
        /// Attempt to run job using either main view or job buttons view
        /// </summary>
        private async Task AutoStartProcessAsync()
        {
            // Actions not listed in the switch, such as DoNothing, do nothing here.
            var autoStart = _appContext.Startup.AutoStart;
            switch (autoStart.Action)
            {
                case AutoStartActions.RunJobForImportFolderOnStartup:

                    // A job name missing from the configuration stops the action with a warning.
                    // There is no fallback job.
                    if (!_appContext.AppConfig.Jobs.ContainsName(autoStart.JobName))
                    {
                        LoggingNotification.LogWarningAndShowUser($"Unable to run import folder on startup, Job '{autoStart.JobName}' does not exist", ApplicationInstance.ApplicationInfo.ApplicationName);
                        return;
                    }

                    // The named job becomes the current job, and its name references are validated
                    // before the folder import starts on the main view.
                    _appContext.AppConfig.CurrentJobName = autoStart.JobName;
                    var jobMC = SettingsUtil.CurrentJob(_appContext);
                    ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, jobMC, _logger);

                    // script is starting straight to import/upload
                    await PerformJobActionOnMainView(new JobActionOptions
                    {
                        Action = JobUserActions.ImportFolder,
                        ImportFolder = new ImportFolderOptions { Job = jobMC }
                    });

                    break;

                case AutoStartActions.RunJobOnJobButtonsKeystroke:
                    // Runs the button at the configured index on the job buttons presenter without
                    // switching views.
                    await JobButtonsPresenter.RunButtonAsync(autoStart.JobButtonIndex);
                    break;

                case AutoStartActions.ExecuteRouteOnStartup:

                    // A route name missing from the configuration stops the action with a warning.
                    // Otherwise it becomes the current route before the routing form opens.
                    if (!_appContext.AppConfig.Routes.ContainsName(autoStart.RouteName))
                    {
                        LoggingNotification.LogWarningAndShowUser($"Unable to run route on startup, Route '{autoStart.RouteName}' does not exist", ApplicationInstance.ApplicationInfo.ApplicationName);
                        return;
                    }

                    _appContext.AppConfig.CurrentRoutingName = autoStart.RouteName;
                    RoutingUIUtil.ShowRoutingForm(false, 
                                                  true, 
                                                  _appContext, 
                                                  WindowHandle, 
                                                  _routeTimeoutMonitor,
                                                  _mediator,
                                                  _eventNotifier,
                                                  _logger);

                    break;

                case AutoStartActions.ExecuteUploadOnStartup:

                    // With CloseOnCompletion, the upload runs directly and the app then closes as
                    // AutoClose, which skips the exit-rights prompt. Otherwise the upload form
                    // opens and the app stays open.
                    if (_appContext.Startup.CloseOnCompletion)
                    {
                        await UploadUIUtil.RunUploadDirect(_appContext, 
                                                           autoStart.UploadName, 
                                                           autoStart.UploadIndexPath, 
                                                           WindowHandle,
                                                           ItemProgressFactory,
                                                           _eventNotifier,
                                                           _memoryServices,
                                                           _logger);
                        Close(CloseReason.AutoClose);
                    }
                    else
                    {
                        UploadUIUtil.RunUploadForm(autoStart.UploadName,
                                                   autoStart.UploadIndexPath,
                                                   false, 
                                                   true, 
                                                   false,
                                                   _appContext, 
                                                   WindowHandle,
                                                   _eventNotifier,
                                                   _memoryServices,
                                                   _logger);
                    }

                    break;

                case AutoStartActions.SelectJobNameAtStartup:

                    // Opens the job form as an operator action, starting at scan page 1 and
                    // preselecting the configured job. The scan tab is restricted whenever Jobs
                    // access needs a login.
                    await PerformJobActionOnMainView(new JobActionOptions
                    {
                        Action = JobUserActions.ChangeJob,
                        ShowJobForm = new ShowJobFormOptions
                        {
                            AlternateTitle = "Operator Action",
                            BatchPageAction = PriraTor.Documents.BatchPageActions.None,
                            OnlyShowRestrictedScanTab = UserSession.Instance.LoginRequired(AccessTypes.Jobs, _appContext.AppConfig),
                            ScanStartingPage = 1,
                            SelectJobName = autoStart.JobName
                        }
                    });

                    break;

                case AutoStartActions.RunTests:
                    // Test steps that need the main presenter or this instance are registered
                    // before the test file at TestModePath is loaded.
                    TestProcessor.Initialise(_logger);

                    var test_container = new TestContainer
                    {
                        AppContext = _appContext,
                        IsService = false
                    };

                    TestProcessor.Instance.AddHandlers(
                        new CheckRuleOutputFileExtension_TestStep(),
                        new ExecuteViewerFeature_TestStep(MainPresenter),
                        new RunJob_TestStep(this)
                    );

                    var test_loaded = TestProcessor.Instance.Load(_appContext.Startup.TestModePath, test_container);
                    if (test_loaded)
                    {
                        test_loaded = await ContinueTesting(WindowHandle, _logger);
                    }

                    // The app closes automatically only when the tests loaded and ContinueTesting
                    // reported Completed.
                    if (test_loaded && _appContext.Startup.CloseOnCompletion)
                    {
                        Close(CloseReason.AutoClose);
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns true only when the run completes. Failed, any other status, or an exception
        /// returns false. The completion notice needs an owner, but the failure flash does not, and
        /// it is suppressed when running as a service or console.
        /// </summary>
        private static async Task<bool> ContinueTesting(IWin32Window owner, ILogger logger)
        {
            try
            {
                var status = await TestProcessor.Instance.ContinueTesting();
                if (status == TestStatuses.Completed)
                {
                    if (owner != null)
                    {
                        PriraTor.Desktop.Dialogs.FadingNotification.ShowDialog("Testing Completed", owner, logger);
                    }
                    return true;
                }

                if (status == TestStatuses.Failed && !ApplicationInstance.RunningAsServiceOrConsole)
                {
                    // Flash the screen to get the operators attention
                    PriraTor.Desktop.Dialogs.FadingNotification.ShowDialog("Testing Failed", owner, logger,
                        2000, 50, true);
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, e.ToString());
                LoggingNotification.LogWarningAndShowUser("Testing halted due to unhandled error: " + e.Message, ApplicationInstance.ApplicationInfo.ApplicationName + " Testing Failed");
            }

            return false;
        }

        public void ShowJobButtons()
        {
            // The guard avoids detaching and reattaching a view that is already current.
            if (ViewModel.CurrentView != ApplicationViews.JobButtons)
            {
                SelectView(ApplicationViews.JobButtons);
            }
        }

        public void ShowMainView()
        {
            if (ViewModel.CurrentView != ApplicationViews.Main)
            {
                SelectView(ApplicationViews.Main);
            }
        }

        /// <summary>
        /// The reason must be set before View.Close, because the Closing handler reads it.
        /// </summary>
        public void Close(CloseReason reason)
        {
            CloseReason = reason;
            View.Close();
        }

        /// <summary>
        /// Always switches to the main view first. Any exception is logged and returned as
        /// NotApplicable, so callers such as the auto-start actions never see it thrown.
        /// </summary>
        public async Task<JobActionResult> PerformJobActionOnMainView(JobActionOptions user_action)
        {
            ShowMainView();

            try
            {
                return await this.MainPresenter.PerformJobAction(user_action);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return JobActionResult.NotApplicable;
            }
        }

        bool IAppViewManager.ProductIsLicensed()
        {
            // The result is stored on the main presenter's view model either way. Only
            // InstantCancellation closes the app, and as UserRequested, so in a non-Off kiosk mode
            // the exit-rights check still applies.
            var result = LicenseUIUtil.ValidateClientLicense(_appContext, _eventNotifier, _logger);
            MainPresenter.ViewModel.LicenseIsValid = result == LicenseValidationResults.Valid;
            if (MainPresenter.ViewModel.LicenseIsValid)
                return true;
            
            if (result == LicenseValidationResults.InstantCancellation)
                Close(CloseReason.UserRequested);
                        
            return false;            
        }

        bool IAppViewManager.ShowBatchManagerForm()
        {
            return MainPresenter.ShowBatchManagerForm();
        }

        /// <summary>
        /// Logs the current operator in
        /// </summary>
        private bool LoginToApplication()
        {
            try
            {
                // On success, the inactivity watcher starts if configured. On failure, the
                // retry-limit message appears only when instant_validation is false.
                if (UserSession.Instance.ApplyForAccess(AccessTypes.AppAccess, _appContext, this.WindowHandle, out var instant_validation, _logger))
                {
                    StartInactivityWatcherIfRequired();
                    return true;
                }

                // With kiosk mode Off, the caller closes the app after this returns false. In
                // kiosk mode, the UI thread still sleeps 3000 ms before returning false.
                if (_appContext.AppConfig.KioskMode == KioskModes.Off)
                {
                    if (!instant_validation)
                    {
                        LoggingNotification.LogWarningAndShowUser(
                            $"Retry limit exceeded, login denied - Closing {ApplicationInstance.ApplicationInfo.ApplicationName}",
                            $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Login failure");
                    }
                }
                else
                {
                    if (!instant_validation)
                    {
                        // with kiosk mode on app is not suppose to close, only in case where user did not login and then tried to close the app
                        LoggingNotification.LogWarningAndShowUser(
                            $"Retry limit exceeded, login denied",
                            $"{ApplicationInstance.ApplicationInfo.ApplicationName}");
                    }


                    // delay give observers time to react to last log message
                    Thread.Sleep(3000);
                }

                return false;
            }
            finally
            {
                // Session properties on the main presenter are refreshed after both success and
                // failure.
                MainPresenter.UpdateUserSessionProperties();
            }
        }

        public void LogOutUser()
        {
            try
            {
                // Logging out is followed at once by a new login prompt. If that login fails, the
                // app closes as LoginAborted. Exceptions are logged only.
                UserSession.Instance.LogOut(_appContext);


                if (!LoginToApplication())
                {
                    Close(CloseReason.LoginAborted);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
            }
        }

        void IAppViewManager.WorkstationOptionsChanged()
        {
            // The resize mode is reapplied, then any existing watcher is stopped and restarted
            // only if the new settings still enable it. Disabling the option leaves it stopped.
            UpdateResizeMode();

            if (LazyInactivityWatcher.IsValueCreated)
            {
                // reset watcher to avoid an unexpected situation where is the new timeout number is less than previous time but greater than zero.
                LazyInactivityWatcher.Value.Stop();
            }
            StartInactivityWatcherIfRequired();
        }

        private void StartInactivityWatcherIfRequired()
        {
            // Example: InactivityTimeout 300 gives a five-minute delay with a two-second update
            // interval. A timeout of 9 or less, or CloseInactiveSession off, starts nothing.
            if (_appContext.AppConfig.CloseInactiveSession && _appContext.AppConfig.InactivityTimeout >= 10) // The value 10 seconds was taken from the settings window numbers  
            {
                LazyInactivityWatcher.Value.InactivityDelay = TimeSpan.FromSeconds(_appContext.AppConfig.InactivityTimeout);
                LazyInactivityWatcher.Value.UpdateInterval = TimeSpan.FromSeconds(2);
                LazyInactivityWatcher.Value.Start();
            }
        }

        private void OnInactivityTimerElapsed(object sender, EventArgs e)
        {
            try
            {
                // The watcher is stopped first, so it cannot fire again while the logout is
                // pending. A successful re-login in LogOutUser starts it again.
                LazyInactivityWatcher.Value.Stop();
                // LogOutUser shows dialogs and may close the window, so it is queued onto the
                // View's dispatcher.
                View.Dispatcher.InvokeAsync(LogOutUser);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void DisplayStartupHints()
        {
            // Shown only when ShowStartupHints is set. The form is disposed as soon as
            // ShowStartupHintsForm returns.
            if (_appContext.AppConfig.ShowStartupHints)
            {
                _logger.LogInformation("Showing StartupHints_Form");
                using (var showStartupHintsForm = new PriraTor.Desktop.Dialogs.StartupHints_Form(_appContext, _logger))
                {
                    // the startup hints message window cannot be modal due the way the application prevents show modal popup dialogs
                    showStartupHintsForm.ShowStartupHintsForm(this.GetOwnerWindow());
                }
            }
        }
    }
}
