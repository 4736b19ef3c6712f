/*
 * Wires the main window's presenter to its services, view model and child presenters. The injected
 * services are stored in fields that command lambdas and child presenters read later, so the
 * constructor itself performs no scan, job or page edit. Every command goes through Register
 * together with the view-model property names its enable predicate reads. Most predicates begin
 * with !IsBusy, and the starting state sets IsBusy to true, so those commands report that they
 * cannot run until IsBusy changes. The KFI and thumbnail presenters report back through events
 * subscribed here.
 */
using MediatR;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Imaging;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;
using PriraTor.Desktop.Settings.UI.ConfigManager;
using PriraTor.Desktop.UI.Wpf.AnnotationToolbar;
using PriraTor.Desktop.UI.Wpf.Controls;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Documents;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Kfis.ViewManagers;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal partial class MainPresenter : PresenterBaseDeprecated<MainViewModel, UserControl>,
        IActiveDocumentViewManager, IJobViewManager, IJobProfileViewManager, IOdbcImageViewer,
        IKfiUserPrompts, IScannerSelectionViewManager, IScanViewManager,
        ISearchAndRedactProvider, IAnnotationViewer, IColourAndBrightnessListener
    {
        /// <summary>
        /// Builds the main view model and every menu and toolbar command, then creates the
        /// annotation toolbar, KFI panel and thumbnail presenters and hooks their events. Command
        /// predicates and handlers read ViewModel and the injected fields only when queried or
        /// invoked. The order matters: fields first, then the view model, then the assignment to
        /// ViewModel.
        /// </summary>
        public MainPresenter(AppContext app_context, IKfiGlobalsService kfi_global_variables,
            IAppViewManager app_view_manager, IApplicationInfo application_info,
            IRouteTimeoutMonitor route_timeout_monitor,
            IMediator mediator, IEventNotifier event_notifier, IMemoryServices memory_services,
            ILogger logger)
        {
            // The fields are assigned before the view model is built because LogOutUser binds the
            // method group _appViewManager.LogOutUser at once, not inside a lambda. With the field
            // still null, creating that delegate would fail.
            _appContext = app_context;
            _kfiGlobalVariables = kfi_global_variables;
            // ExitApplication calls Close with CloseReason.UserRequested on this field only when
            // it runs. Both ExitApplication and LogOutUser are gated by !IsBusy alone, so having a
            // batch loaded never blocks them.
            _appViewManager = app_view_manager;
            _applicationInfo = application_info;
            // The same logger goes to the annotation toolbar, KFI panel and thumbnail presenters.
            // The Deskew command also reads _logger, but only when the command runs.
            // BuildLicenseText is given the logger parameter directly rather than this field.
            _logger = logger;
            _mediator = mediator;
            // _eventNotifier and _memoryServices are read only when the KfiPanelPresenter is built
            // below, so the panel receives the same instances this presenter holds.
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            _routeTimeoutMonitor = route_timeout_monitor;

            // The predicates fall into families. !IsBusy alone gates application-wide forms and
            // the help commands. !BatchIsLoaded gates starting a batch, jobs, upload and routing.
            // BatchIsLoaded gates page work. !ShowKfiPanel is added for append, insert, replace,
            // undo, redo and profiling. Separator commands also need AllowJobCommands plus
            // AllowInsertingSeparators or AllowInsertingBarcodeSeparators. Positions are read when
            // a command runs: with ViewedPageIndex 2 and PageCount 5, PastePagesAfter pastes at 3
            // and AppendSeparator inserts at 5. NextPage needs ViewedPageNumber below PageCount,
            // so page 5 of 5 disables it.
            var view_model = new MainViewModel
            {
                IsBusy = true,
                AppStarting = true,
                ShowSplashScreen = !app_context.Startup.HideSplashScreen,
                WindowText = new AppWindowTitle(app_context.AppConfig?.ServerSettings?.Name).Value,
                MajorAndMinorVersion = ApplicationInstance.ApplicationInfo.MajorAndMinorVersion,
                Copyright = ApplicationInstance.ApplicationInfo.Copyright,
                LicenseMessage = BuildLicenseText(app_context, logger),
                EnableConfigOverview = app_context.Startup.EnableConfigOverview,

                ExitApplication =
                    Register(new DelegateCommand(() => _appViewManager.Close(CloseReason.UserRequested),
                            () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),
                LogOutUser = Register(new DelegateCommand(_appViewManager.LogOutUser,
                        () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),
                AcquireNewBatch =
                    Register(
                        new AsyncDelegateCommand(AcquireNewBatch,
                            () => !ViewModel.IsBusy && !ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                AcquireNewBatchOrAppendPages = Register(
                    new AsyncDelegateCommand(AcquireNewBatchOrAppendPages,
                        () => !ViewModel.IsBusy &&
                              !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.ShowKfiPanel)),
                AppendPages = Register(
                    new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.Append),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ShowKfiPanel)),
                InsertPages = Register(
                    new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.Insert), () =>
                        !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ShowKfiPanel)),
                ReplacePages = Register(
                    new AsyncDelegateCommand(() => AcquirePagesAsync(BatchPageActions.Replace), () =>
                        !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ShowKfiPanel)),
                OpenFile = Register(
                    CreateCommandWithBusy(OpenFileAsync,
                        () => !ViewModel.IsBusy && (!ViewModel.BatchIsLoaded || ViewModel.AllowNonJobCommands)),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowNonJobCommands)),
                SaveFileAs =
                    Register(
                        CreateCommandWithBusy(SaveFileAs,
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                ImportAdditionalDocument = Register(CreateCommandWithBusy(ImportAdditionalDocument,
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands),
                    nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands)),
                RunJobs = Register(CreateCommandWithBusy(RunJob,
                        () => !ViewModel.IsBusy && !ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                RunUpload =
                    Register(new DelegateCommand(RunUpload,
                            () => !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.UploadEnabled),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.UploadEnabled)),
                RunRouting =
                    Register(new DelegateCommand(RunRouting,
                            () => !ViewModel.IsBusy && !ViewModel.BatchIsLoaded && ViewModel.RoutingEnabled),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.RoutingEnabled)),
                KeepBatch = Register(
                    CreateCommandWithBusy(KeepBatch,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                CloseBatch = Register(
                    new AsyncDelegateCommand(() => UserCloseIncompleteBatchAsync(CloseBatchOptions.WaitForNextSession),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Delete = Register(
                    CreateCommandWithBusy(DeleteMultiSelectedOrPromptForPages,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Print = Register(
                    new DelegateCommand(PrintDocument, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                PrintBarcode = Register(
                    new DelegateCommand(ShowBarcodePrinterDialog,
                        () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),
                PrintSetup =
                    Register(
                        new DelegateCommand(ShowWindowsPrintDialog, () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),
                RotateLeft90 = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Rotate Left 90°", t, new ImageEnhancement()
                        {
                            Enhancement = new RotateEnhancement(-90),
                            Condition = AlwaysEnhanceCondition.Instance
                        }
                    ), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                RotateRight90 = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Rotate Right 90°", t, new ImageEnhancement()
                        {
                            Enhancement = new RotateEnhancement(90),
                            Condition = AlwaysEnhanceCondition.Instance
                        }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Rotate180 = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Rotate 180°", t,
                            new ImageEnhancement()
                            {
                                Enhancement = new RotateEnhancement(180),
                                Condition = AlwaysEnhanceCondition.Instance
                            }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                RotateOther = Register(
                    CreateCommandWithBusy<TargetPages, bool>(t => PromptForCustomRotation(t),
                        _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                RotateUsingOcr = Register(
                    CreateCommandWithBusy<TargetPages, bool>(t => RotatePagesUsingOcr(t),
                        _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Deskew = Register(
                    CreateCommandWithBusy<TargetPages, bool>(t=>EnhanceTargetPages("Deskew Pages", t,
                            ImageEnhancements.DeskewEnhancementFromType(CurrentEnhanceProfileOrDefault().DeskewType,
                                _logger)), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                
                DespeckleFine = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Despeckle Pages (Fine)", t, new ImageEnhancement()
                        {
                            Enhancement = new DespeckleFineEnhancement(),
                            Condition = AlwaysEnhanceCondition.Instance
                        }), _ =>!ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                DespeckleRough = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Despeckle Pages (Rough)", t, new ImageEnhancement()
                        {
                            Enhancement = new DespeckleRoughEnhancement(),
                            Condition = AlwaysEnhanceCondition.Instance
                        }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Negate = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t => EnhanceTargetPages("Negate Pages", t, new ImageEnhancement()
                        {
                            Enhancement = new NegateEnhancement(),
                            Condition = AlwaysEnhanceCondition.Instance
                        }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                Mirror = Register(
                    CreateCommandWithBusy<TargetPages, bool>(
                        t=>EnhanceTargetPages("Mirror Pages", t, new ImageEnhancement()
                        {
                            Enhancement = new MirrorEnhancement(),
                            Condition = AlwaysEnhanceCondition.Instance
                        }), _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),

                CopyPageToClipboard = Register(
                    CreateCommandWithBusy(() => CopyViewedImageToClipboard(Rectangle.Empty),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy))
                , CopyDisplayAreaToClipboard = Register(
                    CreateCommandWithBusy(() => CopyViewedImageToClipboard(ViewModel.ImageDisplayRectangle),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy))
                , PasteImageFromClipboard = Register(
                    CreateCommandWithBusy(PasteImageFromClipboard,
                        () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),

                Undo = Register(
                    CreateCommandWithBusy(() => Undo(false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.CanUndo &&
                              !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.CanUndo), nameof(ViewModel.ShowKfiPanel)),
                Redo = Register(CreateCommandWithBusy(() => Redo(false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.CanRedo &&
                              !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.CanRedo), nameof(ViewModel.ShowKfiPanel)),
                UndoAll = Register(
                    CreateCommandWithBusy(() => Undo(true),
                        () => !ViewModel.IsBusy &&
                              ViewModel.CanUndo &&
                              !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.CanUndo), nameof(ViewModel.ShowKfiPanel)),
                RedoAll = Register(CreateCommandWithBusy(() => Redo(true),
                        () => !ViewModel.IsBusy &&
                              ViewModel.CanRedo &&
                              !ViewModel.ShowKfiPanel), nameof(ViewModel.IsBusy), nameof(ViewModel.CanRedo), nameof(ViewModel.ShowKfiPanel)),
                AnnotationTools = Register(
                    new DelegateCommand(ToggleAnnotationToolbar,
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),

                PreviousPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex--,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber > 1),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ViewedPageNumber)),
                NextPage = Register(new DelegateCommand(() => ViewModel.ViewedPageIndex++,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.ViewedPageNumber < ViewModel.PageCount),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ViewedPageNumber),
                    nameof(ViewModel.PageCount)),
                ZoomIn = Register(CreateCommandWithBusy(ZoomIn, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                ZoomOut = Register(CreateCommandWithBusy(ZoomOut, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                ZoomBestFit = Register(CreateCommandWithBusy(ZoomBestFit, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                ZoomFitToWidth = Register(CreateCommandWithBusy(ZoomFitToWidth, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),

                ProfileDocument = Register(
                    new AsyncDelegateCommand(() => ProfileDocument(null),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.ShowKfiPanel)),
                EmailDocument = Register(new AsyncDelegateCommand(EmailDocument,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                AdhocOcr = Register(new DelegateCommand(ShowAdhocOcrDialog,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SelectImageTool = Register(
                    new DelegateCommand<ImageTools>(SelectImageTool,
                        _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                BinariseDocument = Register(CreateCommandWithBusy(
                        () => BinarisePagesWithPrompts(BinariseOption.Default),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                BinariseAuto = Register(CreateCommandWithBusy(
                        () => BinarisePagesWithPrompts(BinariseOption.Auto),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                BinariseGrayscale =
                    Register(CreateCommandWithBusy(
                            () => BinarisePagesWithPrompts(BinariseOption.Grayscale),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                        nameof(ViewModel.BatchIsLoaded)),
                BinariseBitonal =
                    Register(CreateCommandWithBusy(
                            () => BinarisePagesWithPrompts(BinariseOption.Bitonal),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                        nameof(ViewModel.BatchIsLoaded)),
                AdjustBrightnessAndColourOfPages = Register(
                    CreateCommandWithBusy(AdjustBrightnessAndColourOfPages,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                EraseBorder = Register(
                    CreateCommandWithBusy<bool>(EraseBordersOfPagesWithPrompts,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                CropBorder = Register(
                    CreateCommandWithBusy<bool>(CropBordersOfPagesWithPrompts,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                ApplyEnhancements = Register(
                    CreateCommandWithBusy(() => ApplyEnhancementsToPages(Enumerable.Range(0, _documentBatch.PageCount()).ToArray()),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                DuplicatePage = Register(
                    CreateCommandWithBusy(() => DuplicatePages(new[] { ViewModel.ViewedPageIndex }),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DuplicatePages = Register(
                    CreateCommandWithBusy(() => DuplicatePages(SelectedOrViewedPageIndexes()),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                CopyPages = Register(
                    CreateCommandWithBusy(() => CopyPages(SelectedOrViewedPageIndexes()),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                PastePagesBefore = Register(
                    CreateCommandWithBusy(() => PastePages(ViewModel.ViewedPageIndex),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.HasCopiedPages)),
                PastePagesAfter = Register(
                    CreateCommandWithBusy(() => PastePages(ViewModel.ViewedPageIndex + 1),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.HasCopiedPages),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.HasCopiedPages)),
                RefreshImage = Register(
                    CreateCommandWithBusy(ReloadBatch,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                Resize = Register(
                    CreateCommandWithBusy(ResizePagesWithPrompts,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                MovePages = Register(
                    CreateCommandWithBusy(PromptForPagesToMove,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                ReversePages = Register(
                    CreateCommandWithBusy(ReversePages,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DeletePage = Register(
                    CreateCommandWithBusy(() => DeletePages(new[] { ViewModel.ViewedPageIndex }, true),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DeletePages = Register(
                    CreateCommandWithBusy(DeleteAnySelectedOrPromptForPages,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DeleteDocument = Register(
                    CreateCommandWithBusy(DeleteDocument,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DeleteRemainingPages = Register(
                    CreateCommandWithBusy(DeleteRemainingPages,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                DeleteBlankPages = Register(
                    CreateCommandWithBusy(
                        () => DeleteBlankPages(CurrentEnhanceProfileOrDefault()),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),

                InsertSeparatorBefore = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex,
                            false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingSeparators), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingSeparators)),
                InsertSeparatorAfter = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage(
                        "Black", "black_def_sep.tif", ViewModel.ViewedPageIndex + 1, false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingSeparators), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingSeparators)),
                AppendSeparator = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.PageCount, false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingSeparators), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingSeparators)),
                ReplaceSeparator = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Black", "black_def_sep.tif", ViewModel.ViewedPageIndex,
                            true),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingSeparators), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingSeparators)),
                ToggleSeparatorState = Register(
                    CreateCommandWithBusy(ToggleSeparator,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowSeparatorCommands), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowSeparatorCommands)),
                SaveAsSeparator = Register(
                    CreateCommandWithBusy(() => SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Black",
                            "black_def_sep.tif"),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingSeparators), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded),
                    nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingSeparators)),
                InsertBarcodeSeparatorBefore = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex,
                            false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingBarcodeSeparators),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingBarcodeSeparators)),
                InsertBarcodeSeparatorAfter = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.ViewedPageIndex + 1,
                            false),
                        () =>
                            !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands &&
                            ViewModel.AllowInsertingBarcodeSeparators),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingBarcodeSeparators)),
                AppendBarcodeSeparator = Register(
                    CreateCommandWithBusy(() => InsertSeparatorPage("Barcode", "bcr_def_sep.tif", ViewModel.PageCount, false),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingBarcodeSeparators),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingBarcodeSeparators)),
                SaveAsBarcodeSeparator = Register(
                    CreateCommandWithBusy(() => SavePageAsSeparator(_documentBatch.Pages().ElementAt(ViewModel.ViewedPageIndex), "Barcode",
                            "bcr_def_sep.tif"),
                        () => !ViewModel.IsBusy &&
                              ViewModel.BatchIsLoaded &&
                              ViewModel.AllowJobCommands &&
                              ViewModel.AllowInsertingBarcodeSeparators),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands),
                    nameof(ViewModel.AllowInsertingBarcodeSeparators)),
                SendPageTo2ndViewer = Register(
                    CreateCommandWithBusy(() => SendPagesTo2ndViewer(Rectangle.Empty, SelectedOrViewedPageIndexes()),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),

                SetZoomPercentage25 =
                    Register(new AsyncDelegateCommand(() => ZoomToPercentage(25f / 100),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SetZoomPercentage50 =
                    Register(new AsyncDelegateCommand(() => ZoomToPercentage(50f / 100),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SetZoomPercentage66 =
                    Register(new AsyncDelegateCommand(() => ZoomToPercentage(2d / 3),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SetZoomPercentage100 =
                    Register(new AsyncDelegateCommand(() => ZoomToPercentage(100f / 100),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SetZoomPercentage200 =
                    Register(new AsyncDelegateCommand(() => ZoomToPercentage(200f / 100),
                            () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SetZoomPercentageOther = Register(new AsyncDelegateCommand(PromptForZoom,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                DisplayNextImageCorner = Register(
                    CreateCommandWithBusy(() => DisplayNextImageCorner(),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                SetLastPageForFirstDocument = Register(
                    CreateCommandWithBusy(SetCurrentPageAsLastInFirstDocument,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                IncludeAllPages = Register(
                    CreateCommandWithBusy(SetLastPageAsLastInFirstDocument,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy),
                    nameof(ViewModel.BatchIsLoaded)),
                ClearManualSeparators = Register(CreateCommandWithBusy(ClearAllManualSeparators,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),

                DocumentProperties = Register(CreateCommandWithBusy(DisplayDocumentProperties,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                CreateDebugImage = Register(CreateCommandWithBusy(() => ExportPages("Debug"),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands)),
                CreateKfiTemplateImage = Register(CreateCommandWithBusy(() => ExportPages("Template"),
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded && ViewModel.AllowJobCommands),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded), nameof(ViewModel.AllowJobCommands)),
                ShowRegistraionPointInfo = Register(new DelegateCommand(ShowRegistrationPointInfo,
                        () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),

                ShowJobForm = Register(
                    CreateCommandWithKfiProtectionAndBusy(ShowJobForm, "Show Job Form", () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),
                ShowKfiForm =
                    Register(new DelegateCommand(ShowKfiForm,
                            () => !ViewModel.IsBusy && ViewModel.KfiEnabled),
                        nameof(ViewModel.IsBusy),
                        nameof(ViewModel.KfiEnabled)),
                ShowUploadForm =
                    Register(new DelegateCommand(ShowUploadForm,
                            () => !ViewModel.IsBusy && ViewModel.UploadEnabled),
                        nameof(ViewModel.IsBusy),
                        nameof(ViewModel.UploadEnabled)),
                ShowRoutingForm =
                    Register(new DelegateCommand(ShowRoutingForm,
                            () => !ViewModel.IsBusy && ViewModel.RoutingEnabled),
                        nameof(ViewModel.IsBusy), nameof(ViewModel.RoutingEnabled)),
                ShowBatchManagerForm = Register(new DelegateCommand(() => ShowBatchManagerForm(),
                        () => !ViewModel.IsBusy && !ViewModel.ShowKfiPanel),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.ShowKfiPanel)),
                ExportSettings = Register(new DelegateCommand(() => ShowImportExportForm(export_not_import: true),
                        () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),
                ImportSettings = Register(new DelegateCommand(() => ShowImportExportForm(export_not_import: false),
                        () => !ViewModel.IsBusy),
                    nameof(ViewModel.IsBusy)),
                ShowConfigManager =
                    Register(new DelegateCommand(() => ShowConfigManager(), () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),
                ShowWorkstationOptions =
                    Register(new DelegateCommand(ShowWorkstationOptions, () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),
                ShowAuditReports =
                    Register(new DelegateCommand(ShowAuditReports, () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),
                EditKfiLookups = Register(new DelegateCommand(ShowLookupsEditor, () => !ViewModel.IsBusy && ViewModel.KfiEnabled),
                    nameof(ViewModel.IsBusy), nameof(ViewModel.KfiEnabled)),
                EditSpellingDictionaries = Register(new DelegateCommand(ShowDictionaryManagementForm, () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),
                ShowLicensingForm =
                    Register(new DelegateCommand(ShowLicensingForm, () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),
                ShowAboutForm = Register(new DelegateCommand(ShowAboutForm, () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),

                LaunchAnotherApplication = Register(
                    new DelegateCommand(LaunchOtherAppliction,
                        () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),
                LaunchLicenseAgreement = Register(new DelegateCommand(LaunchLicenseAgreement)),
                LaunchShortcutKeys = Register(new DelegateCommand(LaunchShortcutKeysGuide)),
                LaunchMainUserGuide = Register(new DelegateCommand(LaunchProUserGuide, () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),
                LaunchKfiUserGuide = Register(new DelegateCommand(LaunchKfiUserGuide)),
                LaunchUploadUserGuide = Register(new DelegateCommand(LaunchUploadUserGuide)),
                LaunchServerUserGuide = Register(new DelegateCommand(LaunchServerUserGuide)),
                LaunchCustomisedUserGuide = Register(new DelegateCommand(LaunchCustomUserGuide)),
                LaunchLineItemsUserGuide = Register(new DelegateCommand(LaunchLineItemsUserGuide)),
                LaunchDownloads = Register(new DelegateCommand(LaunchDownloads)),
                LaunchHowToArticles = Register(new DelegateCommand(LaunchHowToArticles)),
                LaunchFAQs = Register(new DelegateCommand(LaunchFAQs)),
                LaunchRemoteAssistanceInfo = Register(new DelegateCommand(LaunchRemoteAssistanceInfo)),

                StartLogging = Register(new DelegateCommand(StartLogging)),
                ExploreLogs = Register(new DelegateCommand(ExploreLogs)),
                CreateSupportBundle =
                    Register(
                        new DelegateCommand(CreateSupportBundle, () => !ViewModel.IsBusy),
                        nameof(ViewModel.IsBusy)),

                SetThumbnailPanelDock = Register(new DelegateCommand<ThumbnailPanelDock>(SetThumbnailPanelDock, _ => !ViewModel.IsBusy), nameof(ViewModel.IsBusy)),

                AnnotationsChanged = Register(new DelegateCommand<AnnotationsChangedCommandArgs>(OnAnnotationsChanged)),
                BrandCurrentImage = Register(new AsyncDelegateCommand<BrandImageCommandArgs>(OnBrandCurrentImage)),
                ChangeStampText = Register(new DelegateCommand<ChangeStampTextCommandArgs>(OnChangeStampText)),
                ZoomRectangleSelected = Register(new DelegateCommand<ImageToolElement>(OnZoomRectangleSelected)),
                ImageToolItemAdded = Register(CreateCommandWithBusy<ImageToolElement,bool>(OnImageToolItemAdded,
                        _ => !ViewModel.IsBusy && ViewModel.BatchIsLoaded), nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded)),
                SolleVik = new SolleVik(ZoomTypes.BestFit, 1),
                ConnectorUserGuides = new ObservableCollection<UserGuide>(),
                AllowJobCommands = true,
                AllowSeparatorCommands = true,
                AllowInsertingSeparators = true,
                AllowInsertingBarcodeSeparators = true,
                ViewedPageIndex = -1
            };
            // The command lambdas above read the ViewModel property, not the local view_model. Any
            // predicate or handler run before this assignment would see whatever ViewModel held
            // until now, not this instance.
            ViewModel = view_model;

            // The timer is created only on the first read of Value. A DispatcherTimer ties itself
            // to the dispatcher of the thread that creates it, so that first read must happen on
            // the UI thread. isThreadSafe is false, so two threads reading Value for the first
            // time at once are not guarded against each other.
            _lazyRemainingFilesTimer = new Lazy<DispatcherTimer>(CreateRemainingFilesTimer, false);

            // The import-folder status is created only after ViewModel is assigned, because
            // UpdateStatus is registered against ViewModel's IsBusy and BatchIsLoaded. It uses the
            // same idle-with-batch rule as the page commands.
            ViewModel.ImportFolderStatus = new ImportFolderStatusViewModel();
            // Built as a plain DelegateCommand rather than through CreateCommandWithBusy, so
            // running UpdateRemainingFilesCount does not go through that wrapper.
            ViewModel.ImportFolderStatus.UpdateStatus = Register(
                new DelegateCommand(UpdateRemainingFilesCount, () => !ViewModel.IsBusy && ViewModel.BatchIsLoaded),
                nameof(ViewModel.IsBusy), nameof(ViewModel.BatchIsLoaded));
            // The handler is subscribed after UpdateStatus is set, so setting it does not raise
            // ImportFolderStatus_PropertyChanged.
            ViewModel.ImportFolderStatus.PropertyChanged += ImportFolderStatus_PropertyChanged;

            // The toolbar presenter receives this presenter before KfiPanelPresenter,
            // ThumbnailsPresenter and the ViewModel_PropertyChanged subscription exist. Anything
            // it calls back during its own construction finds those still unset.
            AnnotationToolbarPresenter = new AnnotationToolbarPresenter(_appContext, this, _logger);
            // Runs before ViewModel_PropertyChanged is subscribed, so that handler does not see
            // any view-model values changed here. The KFI panel and thumbnail presenters do not
            // exist yet either.
            EnableLicensedModules();

            // ItemProgressFactory is passed as a lambda, so the panel reads its current value on
            // each call rather than the value at construction. BeginActionCallback feeds the
            // panel's chosen profile action into ProfileDocument, whereas the toolbar
            // ProfileDocument command passes null.
            KfiPanelPresenter = new KfiPanelPresenter(_appContext,
                () => ItemProgressFactory, GetViewedImageManager,
                this, _eventNotifier, _memoryServices, _logger)
            {
                BeginActionCallback = profile_action => ProfileDocument(profile_action)
            };
            // The panel's cancel request is routed to CancelJobAction. Nothing in this constructor
            // unsubscribes it.
            KfiPanelPresenter.CancelRequested += CancelJobAction;
            // The panel's print request goes to the same PrintDocument handler as the Print
            // command, without passing through that command's idle-with-batch predicate.
            KfiPanelPresenter.PrintDocument += PrintDocument;
            // UseLargeButtons is copied once here as a bool. A later change to IsEmbeddedKiosk
            // does not reach the panel unless it is copied again.
            KfiPanelPresenter.ViewModel.UseLargeButtons = ViewModel.IsEmbeddedKiosk;

            // Runs after the KFI panel exists and UseLargeButtons has been copied, and before
            // ViewModel_PropertyChanged is subscribed.
            AttachViewModelEvents();
            // The object initializer set every starting value before this subscription.
            // ViewModel_PropertyChanged never sees those initial assignments and reacts only to
            // later changes.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // The presenter starts with an empty page mapping and a CancellationToken constructed
            // as already cancelled. IsCancellationRequested is true from the outset, so any work
            // that honours this token is treated as cancelled.
            ThumbnailsPresenter = new VirtualisedThumbnailsPresenter(new List<BatchToDocumentPageMapping>(), null, 
                new CancellationToken(true), _logger);

            // If ThumbnailsPresenter is replaced later, these three handlers must be attached to
            // the new instance. Otherwise thumbnail selection, double-click and drop no longer
            // reach this presenter.
            ThumbnailsPresenter.ActiveThumbnailChanged += ThumbnailsPresenter_ActiveThumbnailChanged;
            ThumbnailsPresenter.ThumbnailDoubleClicked += ThumbnailsPresenter_ThumbnailDoubleClicked;
            ThumbnailsPresenter.ThumbnailDropped += ThumbnailsPresenter_ThumbnailDropped;

            // The documentation base is built from the running major and minor version, so guide
            // links point at pages for this release. It is fixed for the life of the presenter.
            _documentationBaseUrl = $"https://docs.example/desktop-server/{_applicationInfo.MajorAndMinorVersion}";
            // Assigned last. EnableLicensedModules, AttachViewModelEvents and any callback made
            // during construction would find this field still unset.
            _configManagerPositionReservations = new ConfigManagerPositionReservations(); 
        }
    }
}
