/*
 * Builds the main window's presenter: it stores the injected services in fields, fills a new
 * MainViewModel with its starting flags and texts, and binds every menu, toolbar and viewer
 * command to a handler in this partial class. Each command pairs an action with a canExecute
 * predicate that reads ViewModel only when it is evaluated, and Register receives the property
 * names the predicate depends on. The order of steps matters: the commands are built on a local
 * view model, that model is then assigned to ViewModel, and only after that are the child
 * presenters created and events attached. Licensed modules are enabled before the KFI panel
 * presenter is built, and the thumbnails presenter is created with empty data so its event
 * handlers can be wired once, before any batch exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using MediatR;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Documents;
using PriraTor.Configuration.Models;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Core.Abstractions;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Configuration;
using PriraTor.Core.Configuration.Workstation;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Documents.Processing.Enhancement;
using PriraTor.Core.Imaging;
using PriraTor.Core.Jobs.Processing;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Appending;
using PriraTor.Desktop.BatchManagement;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Callbacks;
using PriraTor.Desktop.Common.Interfaces;
using PriraTor.Desktop.Common.Messages;
using PriraTor.Desktop.Common.Operations;
using PriraTor.Desktop.Customisations;
using PriraTor.Desktop.Kiosk;
using PriraTor.Desktop.Kfis.Persistence;
using PriraTor.Desktop.Activation;
using PriraTor.Desktop.BatchManagement.Messages;
using PriraTor.Desktop.Email.Operations;
using PriraTor.Desktop.Importing;
using PriraTor.Desktop.Importing.Operations;
using PriraTor.Desktop.Importing.Operations.AcquireDocuments;
using PriraTor.Desktop.Importing.Operations.AcquireDocuments.Scanning;
using PriraTor.Desktop.Importing.Operations.ImportDocuments;
using PriraTor.Desktop.Importing.Operations.ImportDocuments.FileOperations;
using PriraTor.Desktop.Importing.Ocr.Operations.AdhocOcr.Messages;
using PriraTor.Desktop.Jobs;
using PriraTor.Desktop.Jobs.Interfaces;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis;
using PriraTor.Desktop.Kfis.Messages;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Kfis.ViewModels;
using PriraTor.Desktop.Processing;
using PriraTor.Desktop.Routing;
using PriraTor.Desktop.Settings.Operations;
using PriraTor.Desktop.Support;
using PriraTor.Desktop.Support.Messages.LogOut;
using PriraTor.Desktop.Support.Operations;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.Kfis.ViewModels.Windows;
using PriraTor.Desktop.UI.Wpf.Settings.ViewModels.Windows;
using PriraTor.Desktop.UI.Wpf.Support.ViewModels.Windows;
using PriraTor.Desktop.UI.Wpf.Viewer.Messages;
using PriraTor.Desktop.Uploads;
using PriraTor.Desktop.Uploads.Messages;
using PriraTor.Desktop.Uploads.Operations;
using PriraTor.Desktop.UI.Wpf.Common;
using PriraTor.Desktop.UI.Wpf.Common.Converters;
using PriraTor.Desktop.UI.Wpf.Common.Operations;
using PriraTor.Desktop.UI.Wpf.Settings.ConfigManager;
using PriraTor.Desktop.UI.Wpf.Viewer.Operations;
using PriraTor.Desktop.UI.Wpf.Jobs;
using PriraTor.Core.Files.FileSystem;
using PriraTor.Core.Files;
using PriraTor.Core.Common.Diagnostics;
using PriraTor.Desktop.Common.Diagnostics;
using PriraTor.Core.Common.Diagnostics.ObjectLogs;
using PriraTor.Core.Common.State;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Model.Diagnostics;
using PriraTor.Core.Dependencies;
using PriraTor.Desktop.Common.Dependencies;
using PriraTor.Core.FileTypes;
using System.Diagnostics;
using PriraTor.Desktop.Common.Backups;
using PriraTor.Core.Common.State.Backups;
using PriraTor.Desktop.Common.Tokens;
using PriraTor.Core.Common.Tokens;
using PriraTor.Desktop.Common.Hosting;
using PriraTor.Core.Jobs.Monitoring;
using PriraTor.Desktop.Jobs.Monitoring;
using PriraTor.Desktop.ProfileDocuments;
using PriraTor.Scanning;
using PriraTor.Scanning.Settings.Timeouts;
using PriraTor.Core.Issues;
using PriraTor.Core.Issues.Model;
using PriraTor.Desktop.Common.Issues;
using PriraTor.Desktop.Custom.Attributes;
using PriraTor.Desktop.Printing;
using PriraTor.Desktop.Printing.Operations;
using PriraTor.Desktop.StateAndFileInfos;
using PriraTor.Desktop.StateAndFileInfos.Listers;
using PriraTor.Desktop.StateAndFileInfos.Operations;
using PriraTor.Desktop.StateAndFileInfos.Retention;
using PriraTor.Desktop.UI.Wpf.Common.Operations.Tokens;
using PriraTor.Desktop.UI.Wpf.Common.Settings;
using PriraTor.Desktop.UI.Wpf.MainViewer.Converters;
using PriraTor.Desktop.UI.Wpf.Messages.Messages.Tokens;
using PriraTor.Desktop.UI.Wpf.Printing.ViewModels.Windows;
using PriraTor.UI.Wpf.Binding.OutputData.RuleMultiSelect;
using PriraTor.Core.Resources;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar.Messages;
using PriraTor.Desktop.Common.Connection;
using PriraTor.Core.Common.Connection;
using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;
using CloseReason = PriraTor.Desktop.Jobs.ViewManagers.CloseReason;

namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>, IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer, IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager, ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
    {
        #region Constructor / destructor

        /// <summary>
        /// Every argument is stored in a field before the commands and child presenters are built,
        /// because later lambdas and constructors read those fields rather than the parameters.
        /// app_context must not be null: app_context.Startup is read without a null check a few
        /// statements down, and only the AppConfig and ServerSettings chain is guarded with ?.
        /// operators.
        /// </summary>
        public MainPresenter(
            AppContext app_context,
            IGlobalCountersService global_counters,
            IKfiGlobalsService kfi_global_variables,
            IAppViewManager app_view_manager,
            IApplicationInfo application_info,
            IRouteTimeoutMonitor route_timeout_monitor,
            IMediator mediator,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            Microsoft.Extensions.Logging.ILogger logger)
        {
            // An empty folder means no Save As has been done yet in this session.
            _previousSaveAsFolder = string.Empty;
            // _appContext has to be set here because the annotation toolbar and KFI panel
            // presenters near the end of the constructor receive this field, not the parameter.
            _appContext = app_context;
            _globalCounters = global_counters;
            _kfiGlobalVariables = kfi_global_variables;
            // ExitApplication reads this field inside its lambda each time it runs. LogOutUser
            // binds a method group to the instance held here at construction.
            _appViewManager = app_view_manager;
            // The injected application info is used only at the end of the constructor, to build
            // the documentation base from its MajorAndMinorVersion.
            _applicationInfo = application_info;
            // The logger is set before the command lambdas because Deskew reads _logger each time
            // it runs, and the same field is passed to the annotation toolbar, KFI panel and
            // thumbnails presenters.
            _logger = logger;
            _mediator = mediator;
            // _eventNotifier and _memoryServices are handed to the KFI panel presenter later in
            // the constructor, so both must be assigned first.
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            // Route timeout monitor is stored for later use; nothing else in the constructor reads
            // it.
            _routeTimeoutMonitor = route_timeout_monitor;

            // The view model is held in a local while it is filled, and is published through
            // ViewModel only after every command and starting flag is in place.
            MainViewModel main_view_model = new MainViewModel();
            // The window starts busy, so every command whose predicate checks !IsBusy stays
            // disabled until startup clears the flag. Startup itself must clear it, or the menus
            // and toolbar stay greyed out.
            main_view_model.IsBusy = true;
            // AppStarting is set together with IsBusy, and the constructor does not clear either
            // flag.
            main_view_model.AppStarting = true;
            // The splash flag is the inverse of the startup option, so HideSplashScreen true gives
            // ShowSplashScreen false, and the default false shows the splash.
            main_view_model.ShowSplashScreen = !app_context.Startup.HideSplashScreen;
            // When the configuration or server settings are missing, the title is built from an
            // empty name instead of failing.
            main_view_model.WindowText = new AppWindowTitle(app_context.AppConfig?.ServerSettings?.Name ?? string.Empty).Value;
            main_view_model.MajorAndMinorVersion = ApplicationInstance.ApplicationInfo.MajorAndMinorVersion;
            main_view_model.Copyright = ApplicationInstance.ApplicationInfo.Copyright;
            // The licence message is computed once, from the context and logger. Assigning it here
            // does not make it update later.
            main_view_model.LicenseMessage = BuildLicenseText(app_context, logger);
            // The config overview flag is copied from the startup options once, at construction.
            main_view_model.EnableConfigOverview = app_context.Startup.EnableConfigOverview;

            // Register ties each command to the property names after it, and CanExecute is
            // re-queried when one of those properties changes. A property read in a predicate but
            // left out of that list leaves the command enabled or disabled with a stale state.
            main_view_model.ExitApplication = Register(new DelegateCommand(() => { _appViewManager.Close(CloseReason.UserRequested); }, () => { return !ViewModel.IsBusy; }), nameof(MainViewModel.IsBusy));
            // Passing _appViewManager.LogOutUser as a method group binds it to the object in the
            // field at this moment. ExitApplication instead uses a lambda, which reads the field
            // on every run.
            main_view_model.LogOutUser = Register(new DelegateCommand(_appViewManager.LogOutUser, () => { return !ViewModel.IsBusy; }), nameof(MainViewModel.IsBusy));

            // File menu
            main_view_model.AcquireNewBatch = Register(new AsyncDelegateCommand(AcquireNewBatch, () => { return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded; }), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // This command has no BatchIsLoaded check, so it works with or without a batch. It is
            // only blocked while the KFI panel is shown.
            main_view_model.AcquireNewBatchOrAppendPages = Register(new AsyncDelegateCommand(AcquireNewBatchOrAppendPages, () => !ViewModel.IsBusy && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.ShowKfiPanel));

            // Append, insert and replace are unavailable while the KFI panel is shown, so the page
            // set cannot change under data capture.
            main_view_model.AppendPages = Register(new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.AppendNow), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ShowKfiPanel));
            // Append, insert and replace share the same handler and predicate and differ only in
            // the BatchPageActions value they pass. Here it is InsertNow.
            main_view_model.InsertPages = Register(new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.InsertNow), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ShowKfiPanel));
            // ReplaceNow is the third of the three page actions passed to AcquirePagesAsync. Its
            // enabling rules match append and insert exactly.
            main_view_model.ReplacePages = Register(new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.ReplaceNow), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ShowKfiPanel));

            // Opening a file is allowed when no batch is loaded. With a batch loaded, it is
            // allowed only if non-job commands are allowed.
            main_view_model.OpenFile = Register(CreateCommandWithBusy<bool>(OpenFileAsync, () => !ViewModel.IsBusy && (!ViewModel.BatchIsLoaded || ViewModel.AllowNonJobCommands)), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowNonJobCommands));
            // Unlike OpenFile, Save As needs a loaded batch and does not check
            // AllowNonJobCommands. It is available for any loaded batch while the window is idle.
            main_view_model.SaveFileAs = Register(CreateCommandWithBusy<bool>(SaveFileAs, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Importing an extra document also needs AllowJobCommands, which this constructor sets
            // to true. It is therefore enabled as soon as a batch loads and the window is idle,
            // until that flag is cleared.
            main_view_model.ImportAdditionalDocument = Register(CreateCommandWithBusy<bool>(ImportAdditionalDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands));

            // Jobs menu
            main_view_model.RunJobs = Register(CreateCommandWithBusy<bool>(RunJob, () => !ViewModel.IsBusy && !ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Upload and routing run only when no batch is loaded and the matching module is
            // enabled.
            main_view_model.RunUpload = Register(new DelegateCommand(RunUpload, () => { return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.UploadEnabled; }), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.UploadEnabled));
            // The constructor never sets RoutingEnabled or UploadEnabled directly. Both commands
            // stay disabled until those flags become true, for example when licensed modules are
            // enabled.
            main_view_model.RunRouting = Register(new DelegateCommand(RunRouting, () => { return !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.RoutingEnabled; }), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.RoutingEnabled));
            // KeepBatch is the counterpart of RunJobs: RunJobs needs no batch loaded, and
            // KeepBatch needs one. They are never enabled together.
            main_view_model.KeepBatch = Register(CreateCommandWithBusy<bool>(KeepBatch, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Closing from the menu asks that further processing of the incomplete batch be
            // aborted.
            main_view_model.CloseBatch = Register(new AsyncDelegateCommand(() => UserCloseIncompleteBatchAsync(CloseBatchOptions.AbortFurtherProcessing), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Delete goes to DeleteMultiSelectedOrPromptForPages, while the Edit menu's
            // DeletePages goes to DeleteAnySelectedOrPromptForPages. Both share the same busy and
            // batch condition.
            main_view_model.Delete = Register(CreateCommandWithBusy<bool>(DeleteMultiSelectedOrPromptForPages, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // PrintDocument is also wired to the KFI panel's PrintDocument event further down.
            // That event path does not pass through this predicate.
            main_view_model.Print = Register(new DelegateCommand(PrintDocument, () => { return !ViewModel.IsBusy && ViewModel.BatchIsLoaded; }), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Barcode printing and print setup need no loaded batch, only an idle window.
            main_view_model.PrintBarcode = Register(new DelegateCommand(ShowBarcodePrinterDialog, () => { return !ViewModel.IsBusy; }), nameof(MainViewModel.IsBusy));
            // Opens the Windows print dialog; it is gated only on IsBusy.
            main_view_model.PrintSetup = Register(new DelegateCommand(ShowWindowsPrintDialog, () => { return !ViewModel.IsBusy; }), nameof(MainViewModel.IsBusy));

            // Transform menu - rotate commands
            main_view_model.RotateLeft90 = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Rotate Left 90°", t, new ImageEnhancement { Enhancement = new RotateEnhancement(-90), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Rotation angles are signed: the left rotation passes -90, this one passes 90 and the
            // half turn passes 180. Each rotation uses the shared AlwaysEnhanceCondition.Instance
            // as its condition. The TargetPages value t comes from the command parameter, and the
            // predicate discards it.
            main_view_model.RotateRight90 = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Rotate Right 90°", t, new ImageEnhancement { Enhancement = new RotateEnhancement(90), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // A half turn is passed as 180. Its sign has no effect on the resulting orientation.
            main_view_model.Rotate180 = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Rotate 180°", t, new ImageEnhancement { Enhancement = new RotateEnhancement(180), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Custom rotation asks for an angle before any enhancement is applied.
            main_view_model.RotateOther = Register(CreateCommandWithBusy<TargetPages, bool>(t => PromptForCustomRotation(t), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The OCR-based rotation takes the TargetPages parameter directly as a method group.
            // The predicate ignores the parameter like the other transform commands.
            main_view_model.RotateUsingOcr = Register(CreateCommandWithBusy<TargetPages, bool>(RotatePagesUsingOcr, _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The deskew method comes from the current enhance profile or its default, read each
            // time the command runs. A profile change therefore applies to the next deskew without
            // rebuilding the command.
            main_view_model.Deskew = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Deskew Pages", t, ImageEnhancements.DeskewEnhancementFromType(CurrentEnhanceProfileOrDefault().DeskewType, _logger)), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Transform menu - denoising commands
            main_view_model.DespeckleFine = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Despeckle Pages (Fine)", t, new ImageEnhancement { Enhancement = new DespeckleFineEnhancement(), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Rough despeckle has the same shape as the fine version; only the enhancement class
            // and the label string differ.
            main_view_model.DespeckleRough = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Despeckle Pages (Rough)", t, new ImageEnhancement { Enhancement = new DespeckleRoughEnhancement(), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Transform menu - negate and mirror commands
            main_view_model.Negate = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Negate Pages", t, new ImageEnhancement { Enhancement = new NegateEnhancement(), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Negate and mirror each build a fresh ImageEnhancement per run, with the always-apply
            // condition.
            main_view_model.Mirror = Register(CreateCommandWithBusy<TargetPages, bool>(t => EnhanceTargetPages("Mirror Pages", t, new ImageEnhancement { Enhancement = new MirrorEnhancement(), Condition = AlwaysEnhanceCondition.Instance }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Copy commands
            main_view_model.CopyPageToClipboard = Register(CreateCommandWithBusy<bool>(() => CopyViewedImageToClipboard(Rectangle.Empty), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy));
            // ImageDisplayRectangle is read when the command runs, so the rectangle copied is the
            // one displayed at that moment. The whole-page copy above passes Rectangle.Empty
            // instead.
            main_view_model.CopyDisplayAreaToClipboard = Register(CreateCommandWithBusy<bool>(() => CopyViewedImageToClipboard(ViewModel.ImageDisplayRectangle), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy));
            // Pasting an image from the clipboard is allowed with or without a loaded batch, as
            // long as the window is idle.
            main_view_model.PasteImageFromClipboard = Register(CreateCommandWithBusy<bool>(PasteImageFromClipboard, () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));

            // Annotation commands
            main_view_model.Undo = Register(CreateCommandWithBusy<bool>(() => Undo(false), () => !ViewModel.IsBusy && ViewModel.CanUndo && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.CanUndo), nameof(MainViewModel.ShowKfiPanel));
            // Redo(false) and Redo(true) separate the single-step and all-steps commands, in the
            // same way Undo does. CanRedo is listed so the predicate is re-evaluated when the redo
            // stack changes.
            main_view_model.Redo = Register(CreateCommandWithBusy<bool>(() => Redo(false), () => !ViewModel.IsBusy && ViewModel.CanRedo && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.CanRedo), nameof(MainViewModel.ShowKfiPanel));
            // UndoAll differs from Undo only by passing true. Both read CanUndo and are blocked
            // while the KFI panel is shown.
            main_view_model.UndoAll = Register(CreateCommandWithBusy<bool>(() => Undo(true), () => !ViewModel.IsBusy && ViewModel.CanUndo && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.CanUndo), nameof(MainViewModel.ShowKfiPanel));
            main_view_model.RedoAll = Register(CreateCommandWithBusy<bool>(() => Redo(true), () => !ViewModel.IsBusy && ViewModel.CanRedo && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.CanRedo), nameof(MainViewModel.ShowKfiPanel));
            // The annotation toolbar toggle needs a loaded batch, so it cannot be shown over an
            // empty viewer.
            main_view_model.AnnotationTools = Register(new DelegateCommand(ToggleAnnotationToolbar, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Page navigation commands
            main_view_model.PreviousPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex--, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber > 1), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ViewedPageNumber));
            // ViewedPageNumber is 1-based while ViewedPageIndex is 0-based. With 5 pages, viewing
            // number 5 (index 4) disables Next.
            main_view_model.NextPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex++, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ViewedPageNumber), nameof(MainViewModel.PageCount));
            // FirstPage is enabled for any number other than 1, not only numbers above 1. It sets
            // the index to 0 directly, unlike PreviousPage, which decrements by one.
            main_view_model.FirstPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex = 0, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber != 1), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ViewedPageNumber), nameof(MainViewModel.PageCount));
            // The last page index is PageCount - 1; for a 10-page batch that is index 9.
            main_view_model.LastPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex = ViewModel.PageCount - 1, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ViewedPageNumber), nameof(MainViewModel.PageCount));

            // Zoom commands
            main_view_model.ZoomIn = Register(CreateCommandWithBusy<bool>(ZoomIn, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // ZoomOut, ZoomBestFit and ZoomFitToWidth use the same busy-wrapped shape and the same
            // idle-with-batch condition as ZoomIn.
            main_view_model.ZoomOut = Register(CreateCommandWithBusy<bool>(ZoomOut, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Best fit selects a fit mode rather than a fixed fraction; fixed fractions go through
            // ZoomToPercentage further down.
            main_view_model.ZoomBestFit = Register(CreateCommandWithBusy<bool>(ZoomBestFit, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Fit to width follows the same enabling rule as the other zoom commands.
            main_view_model.ZoomFitToWidth = Register(CreateCommandWithBusy<bool>(ZoomFitToWidth, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Document message commands
            main_view_model.ProfileDocument = Register(new AsyncDelegateCommand(() => ProfileDocument(null), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.ShowKfiPanel));
            // Emailing the document is asynchronous. It needs only an idle window and a loaded
            // batch, so it stays available while the KFI panel is shown, unlike ProfileDocument.
            main_view_model.EmailDocument = Register(new AsyncDelegateCommand(EmailDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The ad hoc OCR dialog opens only for a loaded batch.
            main_view_model.AdhocOcr = Register(new DelegateCommand(ShowAdhocOcrDialog, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The ImageTools value comes from the command parameter supplied by the binding. The
            // predicate ignores it, so every tool has the same enabling rule.
            main_view_model.SelectImageTool = Register(new DelegateCommand<ImageTools>(SelectImageTool, _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Conversion
            main_view_model.BinariseDocument = Register(CreateCommandWithBusy<bool>(() => BinarisePagesWithPrompts(BinariseOption.Smart), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Each binarise command passes its own BinariseOption: Auto uses ColourOrGrayscale,
            // Grayscale uses ColourOrBitonal, Bitonal uses GrayscaleOrBitonal, and
            // BinariseDocument above uses Smart.
            main_view_model.BinariseAuto = Register(CreateCommandWithBusy<bool>(() => BinarisePagesWithPrompts(BinariseOption.ColourOrGrayscale), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Maps the grayscale command to BinariseOption.ColourOrBitonal.
            main_view_model.BinariseGrayscale = Register(CreateCommandWithBusy<bool>(() => BinarisePagesWithPrompts(BinariseOption.ColourOrBitonal), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Maps the bitonal command to BinariseOption.GrayscaleOrBitonal.
            main_view_model.BinariseBitonal = Register(CreateCommandWithBusy<bool>(() => BinarisePagesWithPrompts(BinariseOption.GrayscaleOrBitonal), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Enhance
            main_view_model.AdjustBrightnessAndColourLevelOfPages = Register(CreateCommandWithBusy<TargetPages, bool>(AdjustBrightnessAndColourLevelOfPages, _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Erase and crop borders each take no parameter and go through their own prompting
            // methods, so the pages and settings are gathered inside those methods.
            main_view_model.EraseBorder = Register(CreateCommandWithBusy<bool>(EraseBordersOfPagesWithPrompts, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Cropping borders uses the same enabling rule as erasing them.
            main_view_model.CropBorder = Register(CreateCommandWithBusy<bool>(CropBordersOfPagesWithPrompts, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Enumerable.Range(0, PageCount) targets every page; a 3-page batch gives [0, 1, 2].
            // An empty batch gives an empty array, so no page is enhanced.
            main_view_model.ApplyEnhancements = Register(CreateCommandWithBusy<bool>(() => ApplyEnhancementsToPages([.. Enumerable.Range(0, _documentBatch.PageCount())]), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Edit menu.
            main_view_model.DuplicatePage = Register(CreateCommandWithBusy<bool>(() => DuplicatePages([ViewModel.ViewedPageIndex]), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // DuplicatePage always passes a one-element array with the viewed index; viewing index
            // 2 gives [2]. DuplicatePages passes SelectedOrViewedPageIndexes() instead, so a
            // selection of several pages is duplicated together.
            main_view_model.DuplicatePages = Register(CreateCommandWithBusy<bool>(() => DuplicatePages(SelectedOrViewedPageIndexes()), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The pages copied are the ones returned by SelectedOrViewedPageIndexes() when the
            // command runs.
            main_view_model.CopyPages = Register(CreateCommandWithBusy<bool>(() => CopyPages(SelectedOrViewedPageIndexes()), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Paste before inserts at the viewed index, which pushes the viewed page down. It
            // needs HasCopiedPages, so CopyPages must have run first.
            main_view_model.PastePagesBefore = Register(CreateCommandWithBusy<bool>(() => PastePages(ViewModel.ViewedPageIndex), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.HasCopiedPages));
            // Pasting after the viewed page inserts at index + 1. When the last page is viewed,
            // that equals PageCount and the pages are appended.
            main_view_model.PastePagesAfter = Register(CreateCommandWithBusy<bool>(() => PastePages(ViewModel.ViewedPageIndex + 1), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.HasCopiedPages));
            // Refresh goes through ReloadBatch, so it needs a loaded batch like the other edit
            // commands.
            main_view_model.RefreshImage = Register(CreateCommandWithBusy<bool>(ReloadBatch, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Resize, move and reverse each take no parameter and decide the pages inside their
            // own methods.
            main_view_model.Resize = Register(CreateCommandWithBusy<bool>(ResizePagesWithPrompts, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Moving pages starts with a prompt for which pages to move.
            main_view_model.MovePages = Register(CreateCommandWithBusy<bool>(PromptForPagesToMove, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // ReversePages acts on the batch as a whole, with no page list passed in.
            main_view_model.ReversePages = Register(CreateCommandWithBusy<bool>(ReversePages, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // This Edit menu delete goes to DeleteAnySelectedOrPromptForPages. The delete command
            // just below acts on the viewed page when nothing is selected.
            main_view_model.DeletePages = Register(CreateCommandWithBusy<bool>(DeleteAnySelectedOrPromptForPages, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Deletes the viewed page or the selected pages, as the handler's name states.
            main_view_model.DeleteViewedPageOrSelectedPages = Register(CreateCommandWithBusy<bool>(DeleteViewedPageOrSelectedPages, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Document deletion and remaining-page deletion share the plain idle-with-batch rule.
            main_view_model.DeleteDocument = Register(CreateCommandWithBusy<bool>(DeleteDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Deletes the remaining pages through DeleteRemainingPages; it has the same enabling
            // rule as the other deletes.
            main_view_model.DeleteRemainingPages = Register(CreateCommandWithBusy<bool>(DeleteRemainingPages, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Blank-page detection reads the current or default enhance profile each time the
            // command runs.
            main_view_model.DeleteBlankPages = Register(CreateCommandWithBusy<bool>(() => DeleteBlankPages(CurrentEnhanceProfileOrDefault()), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The four black separator commands share the literal "Black" and "black_def_sep.tif",
            // and SaveAsSeparator uses the same pair. Changing the separator file here means
            // changing all five places. Inserting at ViewedPageIndex puts the separator before the
            // viewed page.
            main_view_model.InsertSeparatorBefore = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingSeparators));
            // Inserting at ViewedPageIndex + 1 places the separator after the viewed page. For the
            // last page this is the same as appending.
            main_view_model.InsertSeparatorAfter = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex + 1), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingSeparators));
            // Using PageCount as the position puts the separator one past the last page, so it is
            // appended. A 4-page batch inserts at index 4.
            main_view_model.AppendSeparator = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.PageCount), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingSeparators));
            // The trailing true makes the separator replace the viewed page instead of being
            // inserted before it.
            main_view_model.ReplaceSeparator = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex, true), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingSeparators));
            // Toggling the separator state checks AllowSeparatorCommands, not
            // AllowInsertingSeparators. The two flags can disable the toggle and the insert
            // commands independently.
            main_view_model.ToggleSeparatorState = Register(CreateCommandWithBusy<bool>(ToggleSeparator, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowSeparatorCommands), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowSeparatorCommands));
            // ElementAt needs ViewedPageIndex to be inside 0..PageCount-1 and throws otherwise.
            // The BatchIsLoaded check in the predicate is what keeps the index valid.
            main_view_model.SaveAsSeparator = Register(CreateCommandWithBusy<bool>(() => SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Black", "black_def_sep.tif"), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingSeparators));
            // The barcode separator commands mirror the black ones, with "Barcode" and
            // "bcr_def_sep.tif", and are gated on AllowInsertingBarcodeSeparators instead of
            // AllowInsertingSeparators.
            main_view_model.InsertBarcodeSeparatorBefore = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingBarcodeSeparators));
            // After the viewed page means position ViewedPageIndex + 1. Viewing index 3 of 4 pages
            // inserts at 4, at the end.
            main_view_model.InsertBarcodeSeparatorAfter = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex + 1), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingBarcodeSeparators));
            // PageCount as the position appends the barcode separator after every existing page.
            main_view_model.AppendBarcodeSeparator = Register(CreateCommandWithBusy<bool>(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.PageCount), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingBarcodeSeparators));
            // _documentBatch.Pages() is read when the command runs, so the page saved as a barcode
            // separator is whichever page is viewed at that moment.
            main_view_model.SaveAsBarcodeSeparator = Register(CreateCommandWithBusy<bool>(() => SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Barcode", "bcr_def_sep.tif"), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands && ViewModel.AllowInsertingBarcodeSeparators), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands), nameof(MainViewModel.AllowInsertingBarcodeSeparators));

            // View commands
            main_view_model.SendPageTo2ndViewer = Register(CreateCommandWithBusy<bool>(() => SendPagesTo2ndViewer(Rectangle.Empty, SelectedOrViewedPageIndexes()), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Zoom values are fractions, where 1 means 100% and 0.25 means 25%.
            main_view_model.SetZoomPercentage25 = Register(new AsyncDelegateCommand(()=> ZoomToPercentage(0.25), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // 0.5 requests half size.
            main_view_model.SetZoomPercentage50 = Register(new AsyncDelegateCommand(() => ZoomToPercentage(0.5), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // 2.0 / 3 is floating-point division, giving about 0.667. Writing 2 / 3 would use
            // integer division and give a zoom of 0.
            main_view_model.SetZoomPercentage66 = Register(new AsyncDelegateCommand(() => ZoomToPercentage(2.0 / 3), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // The literal 1 requests 100%, and the 200% command below passes 2.
            main_view_model.SetZoomPercentage100 = Register(new AsyncDelegateCommand(() => ZoomToPercentage(1), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Doubles the displayed size.
            main_view_model.SetZoomPercentage200 = Register(new AsyncDelegateCommand(() => ZoomToPercentage(2), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // PromptForZoom asks the user for the value instead of passing a fixed fraction.
            main_view_model.SetZoomPercentageOther = Register(new AsyncDelegateCommand(PromptForZoom, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Moves the view to the next image corner; it needs a loaded batch.
            main_view_model.DisplayNextImageCorner = Register(CreateCommandWithBusy<bool>(DisplayNextImageCorner, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Batch commands
            main_view_model.SetLastPageForFirstDocument = Register(CreateCommandWithBusy<bool>(SetCurrentPageAsLastInFirstDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // IncludeAllPages calls SetLastPageAsLastInFirstDocument, while the command above
            // calls SetCurrentPageAsLastInFirstDocument. The two differ in which page becomes the
            // end of the first document: the last page or the current one.
            main_view_model.IncludeAllPages = Register(CreateCommandWithBusy<bool>(SetLastPageAsLastInFirstDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Clears the manual separators of the loaded batch.
            main_view_model.ClearManualSeparators = Register(CreateCommandWithBusy<bool>(ClearAllManualSeparators, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Document properties need a loaded batch and an idle window.
            main_view_model.DocumentProperties = Register(CreateCommandWithBusy<bool>(DisplayDocumentProperties, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Debug and template exports call the same ExportPages method with different labels,
            // and both need AllowJobCommands on top of a loaded batch.
            main_view_model.CreateDebugImage = Register(CreateCommandWithBusy<bool>(() => ExportPages("Debug"), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands));
            // The template export passes "Template" to the same export path as the debug image.
            main_view_model.CreateKfiTemplateImage = Register(CreateCommandWithBusy<bool>(() => ExportPages("Template"), () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded), nameof(MainViewModel.AllowJobCommands));

            // Registration commands
            main_view_model.ShowRegistraionPointInfo = Register(new DelegateCommand(ShowRegistrationPointInfo, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Show Job Form command
            main_view_model.ShowJobForm = Register(CreateCommandWithKfiProtectionAndBusy<bool>(ShowJobForm, "Show Job Form", () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // The KFI form needs KfiEnabled. ShowJobForm, just above, uses the KFI-protected busy
            // wrapper and a label, and checks only IsBusy.
            main_view_model.ShowKfiForm = Register(new DelegateCommand(ShowKfiForm, () => !ViewModel.IsBusy && ViewModel.KfiEnabled), nameof(MainViewModel.IsBusy), nameof(MainViewModel.KfiEnabled));
            // The upload and routing forms use the same module flags as RunUpload and RunRouting
            // but do not care whether a batch is loaded.
            main_view_model.ShowUploadForm = Register(new DelegateCommand(ShowUploadForm, () => !ViewModel.IsBusy && ViewModel.UploadEnabled), nameof(MainViewModel.IsBusy), nameof(MainViewModel.UploadEnabled));
            // The routing form is gated on RoutingEnabled and an idle window.
            main_view_model.ShowRoutingForm = Register(new DelegateCommand(ShowRoutingForm, () => !ViewModel.IsBusy && ViewModel.RoutingEnabled), nameof(MainViewModel.IsBusy), nameof(MainViewModel.RoutingEnabled));
            // The batch manager cannot open while the KFI panel is shown.
            main_view_model.ShowBatchManagerForm = Register(new AsyncDelegateCommand(() => ShowBatchManagerForm(), () => !ViewModel.IsBusy && !ViewModel.ShowKfiPanel), nameof(MainViewModel.IsBusy), nameof(MainViewModel.ShowKfiPanel));

            // Tools menu.
            main_view_model.ExportSettings = Register(new DelegateCommand(() => ShowImportExportForm(true), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Import and export share ShowImportExportForm. The boolean selects the mode: true for
            // export, false for import.
            main_view_model.ImportSettings = Register(new DelegateCommand(() => ShowImportExportForm(false), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // The config manager, workstation options and audit reports need only an idle window.
            main_view_model.ShowConfigManager = Register(new DelegateCommand(() => ShowConfigManager(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Workstation options are gated only on IsBusy.
            main_view_model.ShowWorkstationOptions = Register(new DelegateCommand(() => ShowWorkstationOptions(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Audit reports are gated only on IsBusy.
            main_view_model.ShowAuditReports = Register(new DelegateCommand(() => ShowAuditReports(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Lookups editing is the only Tools entry that also needs KfiEnabled.
            main_view_model.EditKfiLookups = Register(new DelegateCommand(() => ShowLookupsEditor(), () => !ViewModel.IsBusy && ViewModel.KfiEnabled), nameof(MainViewModel.IsBusy), nameof(MainViewModel.KfiEnabled));
            // Dictionary management needs only an idle window.
            main_view_model.EditSpellingDictionaries = Register(new DelegateCommand(() => ShowDictionaryManagementForm(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // The licensing form needs only an idle window.
            main_view_model.ShowLicensingForm = Register(new DelegateCommand(() => ShowLicensingForm(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));

            // Help menu.
            main_view_model.ShowAboutForm = Register(new DelegateCommand(() => ShowAboutForm(), () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Launching another application waits for the window to be idle.
            main_view_model.LaunchAnotherApplication = Register(new DelegateCommand(LaunchOtherAppliction, () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // The licence agreement and the guide, download and support links below have no
            // predicate, so they stay available while the window is busy.
            main_view_model.LaunchLicenseAgreement = Register(new DelegateCommand(() => LaunchLicenseAgreement()));
            // The shortcut keys guide has no predicate and so is never disabled.
            main_view_model.LaunchShortcutKeys = Register(new DelegateCommand(() => LaunchShortcutKeysGuide()));
            // The main user guide is the one guide link that waits for the window to be idle.
            main_view_model.LaunchMainUserGuide = Register(new DelegateCommand(LaunchProUserGuide, () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // Each remaining guide and link command below is registered with no predicate and no
            // property names, so none of them is re-evaluated or disabled.
            main_view_model.LaunchKfiUserGuide = Register(new DelegateCommand(LaunchKfiUserGuide));
            main_view_model.LaunchUploadUserGuide = Register(new DelegateCommand(LaunchUploadUserGuide));
            main_view_model.LaunchServerUserGuide = Register(new DelegateCommand(LaunchServerUserGuide));
            main_view_model.LaunchCustomisedUserGuide = Register(new DelegateCommand(LaunchCustomUserGuide));
            main_view_model.LaunchLineItemsUserGuide = Register(new DelegateCommand(LaunchLineItemsUserGuide));
            // Downloads, how-to articles, FAQs and remote assistance info follow the same
            // always-enabled pattern.
            main_view_model.LaunchDownloads = Register(new DelegateCommand(LaunchDownloads));
            main_view_model.LaunchHowToArticles = Register(new DelegateCommand(LaunchHowToArticles));
            main_view_model.LaunchFAQs = Register(new DelegateCommand(LaunchFAQs));
            main_view_model.LaunchRemoteAssistanceInfo = Register(new DelegateCommand(LaunchRemoteAssistanceInfo));

            // Logging commands have no predicate, so logs can be started or browsed while an
            // operation is running.
            main_view_model.StartLogging = Register(new DelegateCommand(StartLogging));
            // Exploring logs, like starting logging, is always enabled.
            main_view_model.ExploreLogs = Register(new DelegateCommand(ExploreLogs));
            // Building a support bundle, unlike starting or exploring logs, waits until the window
            // is not busy.
            main_view_model.CreateSupportBundle = Register(new DelegateCommand(CreateSupportBundle, () => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));

            // Toolbar
            main_view_model.SetThumbnailPanelDock = Register(new DelegateCommand<ThumbnailPanelDock>(SetThumbnailPanelDock, _ => !ViewModel.IsBusy), nameof(MainViewModel.IsBusy));
            // These handlers react to events raised by the viewer itself. They carry no predicate,
            // so the events are handled even while busy.
            main_view_model.AnnotationsChanged = Register(new DelegateCommand<AnnotationsChangedCommandArgs>(OnAnnotationsChanged));
            // Branding runs asynchronously and receives its arguments from the viewer event.
            main_view_model.BrandCurrentImage = Register(new AsyncDelegateCommand<BrandImageCommandArgs>(OnBrandCurrentImage));
            // Stamp text changes come from the viewer with their own argument type.
            main_view_model.ChangeStampText = Register(new DelegateCommand<ChangeStampTextCommandArgs>(OnChangeStampText));
            // A selected zoom rectangle is passed as an ImageToolElement; this command has no
            // predicate.
            main_view_model.ZoomRectangleSelected = Register(new DelegateCommand<ImageToolElement>(OnZoomRectangleSelected));
            // Tool items added on the image go through the busy wrapper, so they are refused
            // during another operation or with no batch loaded.
            main_view_model.ImageToolItemAdded = Register(CreateCommandWithBusy<ImageToolElement, bool>(OnImageToolItemAdded, _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));

            // Properties
            main_view_model.SolleVik = new SolleVik(ZoomTypes.BestFit, 1);
            // The user guide collection starts empty but not null, so bindings can attach at once.
            // Items added later raise CollectionChanged, which updates the bound views.
            main_view_model.ConnectorUserGuides = new ObservableCollection<UserGuide>();
            // Job, separator and insertion commands start allowed. Anything that later changes
            // these flags also disables the commands that check them.
            main_view_model.AllowJobCommands = true;
            // Separator commands check this flag, and the separator toggle checks it alone.
            main_view_model.AllowSeparatorCommands = true;
            // Black separator insert, append, replace and save commands check this flag together
            // with AllowJobCommands.
            main_view_model.AllowInsertingSeparators = true;
            // Barcode separator commands check this flag together with AllowJobCommands.
            main_view_model.AllowInsertingBarcodeSeparators = true;
            // -1 means no page is being viewed. The navigation commands and the commands that
            // index by ViewedPageIndex are all gated on BatchIsLoaded, so they do not run against
            // this value.
            main_view_model.ViewedPageIndex = -1;

            // Every canExecute lambda above reads ViewModel when it is evaluated, not when it is
            // built. None of them may be evaluated before this assignment, and the code from here
            // on relies on ViewModel being set.
            ViewModel = main_view_model;

            // UI
            _lazyRemainingFilesTimer = new Lazy<DispatcherTimer>(CreateRemainingFilesTimer, false);

            // The import folder status view model is created after ViewModel is assigned, because
            // the command registration and event subscription that follow reach it through
            // ViewModel.
            ViewModel.ImportFolderStatus = new ImportFolderStatusViewModel();
            // The import folder count refresh shares the main busy and batch conditions, even
            // though it is registered on the child view model.
            ViewModel.ImportFolderStatus.UpdateStatus = Register(new DelegateCommand(UpdateRemainingFilesCount, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(MainViewModel.IsBusy), nameof(MainViewModel.BatchIsLoaded));
            // Changes in the import folder status are observed here so the presenter can react to
            // them.
            ViewModel.ImportFolderStatus.PropertyChanged += ImportFolderStatus_PropertyChanged;

            // The annotation toolbar presenter receives this presenter, which implements
            // IAnnotationViewer, along with the shared context and logger.
            AnnotationToolbarPresenter = new AnnotationToolbarPresenter(_appContext, this, _logger);

            // Licensed modules are enabled before the KFI panel is built and before events are
            // attached, so the module-dependent flags are already set when those steps run.
            EnableLicensedModules();

            // The KFI panel receives functions rather than values for the progress factory and the
            // viewed image manager. Each call therefore returns the factory or manager current at
            // that time, not the one present during construction.
            KfiPanelPresenter = new KfiPanelPresenter(_appContext, () => this.ItemProgressFactory, () => { return GetViewedImageManager(); }, this, _eventNotifier, _memoryServices, _logger);

            // Profile actions started from the KFI panel run through the same ProfileDocument path
            // as the menu command.
            KfiPanelPresenter.BeginActionCallback = new Action<IKfiProfileAction>((profile_action) => { ProfileDocument(profile_action); });
            // A cancel request from the KFI panel is routed to CancelJobAction on this presenter.
            KfiPanelPresenter.CancelRequested += new Action(CancelJobAction);
            // The panel's print event calls PrintDocument directly, so it runs without the Print
            // command's busy and batch predicate.
            KfiPanelPresenter.PrintDocument += new Action(PrintDocument);

            // This reads the embedded-kiosk flag through the view model assigned above. Kiosk mode
            // gives the KFI panel large buttons.
            KfiPanelPresenter.ViewModel.UseLargeButtons = base.ViewModel.IsEmbeddedKiosk;

            // Events are attached only after the view model is assigned and the KFI panel is
            // built, so handlers never see a half-built presenter.
            base.AttachViewModelEvents();

            // This subscription comes after AttachViewModelEvents, so ViewModel_PropertyChanged is
            // added after whatever the base class attaches.
            this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The thumbnails presenter starts with an empty page mapping and a token that is
            // already cancelled, so it has nothing to show and any work tied to that token stops
            // at once. It has to exist before a batch loads because the three event handlers below
            // are attached only once, here.
            ThumbnailsPresenter = new VirtualisedThumbnailsPresenter(new List<BatchToDocumentPageMapping>(), string.Empty, new CancellationToken(true), _logger);
            // The thumbnails presenter raises three events, each handled by a method on this
            // presenter. They are subscribed once, so replacing ThumbnailsPresenter later would
            // need its handlers attached again.
            ThumbnailsPresenter.ActiveThumbnailChanged += new EventHandler<ActiveThumbnailChangedEventArgs>(ThumbnailsPresenter_ActiveThumbnailChanged);
            // A double-clicked thumbnail is reported to this presenter through
            // ThumbnailsPresenter_ThumbnailDoubleClicked.
            ThumbnailsPresenter.ThumbnailDoubleClicked += new EventHandler<ThumbnailDoubleClickedEventArgs>(ThumbnailsPresenter_ThumbnailDoubleClicked);
            // A dropped thumbnail is reported through ThumbnailsPresenter_ThumbnailDropped.
            ThumbnailsPresenter.ThumbnailDropped += new EventHandler<ThumbnailDroppedEventArgs>(ThumbnailsPresenter_ThumbnailDropped);

            // The documentation base includes the major and minor version, so help links match the
            // installed release.
            _documentationBaseUrl = $"https://docs.scanvendor.example/desktop-server/{_applicationInfo.MajorAndMinorVersion}";

            // The position reservations object is created last; nothing else in the constructor
            // reads it.
            _configManagerPositionReservations = new ConfigManagerPositionReservations();
        }

        #endregion
    }
}
