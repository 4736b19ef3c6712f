/*
 * Runs one capture job's workflow in the desktop client, from acquiring pages to closing the
 * batch. Process is a loop over JobFlowActions: each step shows a form, scans, imports files or a
 * folder, prompts for settings, assigns output targets or profiles a document, then sets the next
 * action or returns a JobActionResult. The steps share the mutable state held on the instance:
 * JobConfiguration, BatchContext, ImportFolderContext, UserAction and ProfiledDocumentCount. Every
 * acquisition path creates the BatchContext on first use, stores the source files through the
 * batch repository, harvests pages and passes them to DocumentImportManager.ProcessAcquiredPages,
 * then calls SaveBatch. Lifecycle hooks (job start, batch start, document started and completed,
 * batch completed or aborted) keep identifiers, counters, Kfi defaults and reuse values in step
 * with those events, and CloseBatch lets the operator keep, release or delete what remains.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Rendering;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Footers;
using PriraTor.Core.Imaging;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Ingredients.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Jobs.Input;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Otp;
using PriraTor.Desktop.Jobs.Otp.Extensions;
using PriraTor.Desktop.Jobs.Otp.Model;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Rendering;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.Serialisation;
using PriraTor.Desktop.Jobs.UI.Wpf;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Desktop.Jobs.UI.Wpf.MainWindow;
using PriraTor.Desktop.Jobs.UI.WinForms;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Scanning;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.UI.Wpf.FolderBrowser;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Images.Toolkits.ImagXpress;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Session;
using PriraTor.Kfis.ViewManagers;
using PriraTor.Licensing.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Extensions.String;
using PriraTor.Scanning;
using PriraTor.UI.Wpf.Framework;
using PriraTor.WebServices.Client.Dtos;
using PriraTor.Windows;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using static PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog;
using AppContext = PriraTor.Core.Common.AppContext;
using DocumentOutputTargets = PriraTor.Core.Jobs.Managers.DocumentOutputTargets;

namespace PriraTor.Desktop.Jobs;

internal sealed partial class Job
{
    /// <summary>
    /// Services passed in by the constructor; the global counters feed batch and document
    /// identifier allocation, while the Kfi globals, event notifier and memory services are handed
    /// on to profiling, page processing and the job editor.
    /// </summary>
    readonly AppContext _appContext;
    readonly IGlobalCountersService _globalCounters;
    readonly IKfiGlobalsService _globalVariables;
    readonly IEventNotifier _eventNotifier;
    readonly IMemoryServices _memoryServices;
    readonly ILogger _logger;

    //Used to store and retrieve previously entered values from the KFIs in use with this job.
    //Only applicable to KFIs used in profiling tasks. OTP server and XML work do not need to store and retrieve values.
    public KfiSessions KfiSessions { get; } = new();

    /// <summary>
    /// Queue of pending notifications, each holding the text, a caption and a flag saying whether
    /// the caption is an icon file; it is created empty with the instance.
    /// </summary>
    public Queue<(string text, string caption, bool captionIsIconFile)>
        PendingNotifications
    {
        get;
    } = new();

    /// <summary>
    /// Only stores the injected services; the window handles, view managers and progress factory
    /// are required init properties, so the object initializer that calls this constructor has to
    /// supply them.
    /// </summary>
    public Job(AppContext app_context,
               IGlobalCountersService global_counters,
               IKfiGlobalsService global_variables,
               IEventNotifier event_notifier,
               IMemoryServices memory_services,
               ILogger logger)
    {
        _appContext = app_context;
        _globalCounters = global_counters;
        _globalVariables = global_variables;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// One-shot request read by Process: every loop iteration takes it and sets it back to null, so
    /// a request applies to a single step. DetermineNextAction maps its Action to the first flow
    /// step, and the DetermineTargets step is the only place that puts a ProfileDocument request
    /// back so the following ProfileDocument step still receives its options.
    /// </summary>
    public JobActionOptions? UserAction { get; set; }

    /// <summary>
    /// Has to be assigned before Process runs, because DetermineNextAction and most steps read it
    /// directly. EnsureCorrectJob replaces it when another job is chosen and runs either OnJobStart
    /// or OnActiveJobModified.
    /// </summary>
    public JobConfiguration JobConfiguration { get; set; } = null!;

    /// <summary>
    /// Null while no batch is loaded. CreateBatchContext sets it on the first scan, file or folder
    /// import; CloseBatch, DeleteLoadedBatch and a successful KeepBatch clear it. Steps after
    /// acquisition dereference it with the null-forgiving operator, so they rely on an acquisition
    /// or reload having created it first.
    /// </summary>
    public BatchContext? BatchContext { get; set; }

    /// <summary>
    /// The main window handle
    /// </summary>
    public required IWin32Window MainWindowHandle { get; init; }

    public required System.Windows.Window MainWindow { get; init; }

    /// <summary>
    /// Shared by page harvesting, page processing options, the profiling action and the redaction
    /// filter's UI context, so each of them reports progress through the same factory.
    /// </summary>
    public required IItemProgressFactory ItemProgressFactory { get; init; }

    /// <summary>
    /// Receives batch changes and disposal, the main window title suffix and the errors raised
    /// while output targets are being determined.
    /// </summary>
    public required IJobViewManager ViewManager { get; init; }

    public required IJobProfileViewManager ProfileViewManager { get; init; }

    public required IKfiViewManager KfiViewManager { get; init; }

    public required IScanViewManager ScanViewManager { get; init; }

    public required IScannerSelectionViewManager ScannerSelectionViewManager { get; init; }

    /// <summary>
    /// State carried between successive folder imports in one session: ImportedBatchCount is
    /// compared with the cascade limit when a batch closes, and UnreportedErrors collects failures
    /// that are reported together later. It is cleared whenever a new job, a reload, a cascade or
    /// an explicit folder import starts, so one session's context never leaks into the next.
    /// </summary>
    public ImportFolderContext? ImportFolderContext { get; set; }

    /// <summary>
    /// Incremented in OnDocumentCompleted; when the job is set to display the output document
    /// count, Process shows it once at the end of a folder session or batch close and then resets
    /// it to 0. OnJobStart and OnJobRestore also reset it.
    /// </summary>
    public int ProfiledDocumentCount { get; set; }

    /// <summary>
    /// Serialises the whole job state, including the batch, and writes it through the batch
    /// repository, returning that write's result. It needs a loaded BatchContext; the acquisition
    /// methods call it after processing pages so the stored state matches the batch.
    /// </summary>
    public bool SaveBatch()
    {
        var batch = JobContextStorageModelSerialiser.Serialise(this);
        return BatchContext!.BatchRepository.SaveState(batch);
    }

    /// <summary>
    /// Drives the workflow as a loop. The first action comes from DetermineNextAction; each
    /// iteration resets current_action to None, so a step that sets no successor ends the loop with
    /// JobActionResult.None. The option locals outlive a single iteration, which lets one step hand
    /// its options to the next, for example the job form filling scan_batch_options before moving
    /// to ScanBatch. Cancellations, a return to the job buttons or a batch left waiting for
    /// profiling leave the method early with their own result.
    /// </summary>
    public async Task<JobActionResult> Process(nint owner_handle, CancellationToken cancellation_token)
    {
        ImportFileOptions? import_file_options = default;
        ScanBatchOptions? scan_batch_options = default;
        ImportFolderOptions? import_folder_options = default;
        SelectImportFileOptions? select_import_file_options = default;
        ShowImportFileFormOptions? show_import_file_options = default;
        ShowJobFormOptions? show_job_form_options = default;

        // Records which acquisition just finished (scan, file import or folder import). The
        // DetermineTargets step compares it with the job's AutoStartProfiling flags to decide
        // whether profiling starts without the user, and it goes back to Unknown once profiling
        // has begun.
        var auto_start_profiling_types = default(AutoStartProfilingTypes);
        var current_action = DetermineNextAction();

        while (current_action != JobFlowActions.None)
        {
            // The action and the user request are copied into locals and the shared values cleared
            // before the switch, so a step has to set current_action or UserAction again
            // explicitly to continue.
            var action = current_action;
            current_action = JobFlowActions.None;
            var user_action = UserAction;
            UserAction = null;

            switch (action)
            {
                case JobFlowActions.ShowJobForm:
                    // Options already prepared by an earlier step take priority over the user's
                    // request; with neither, the step cannot run and throws. The finally block
                    // below clears them, so a later visit to this step needs fresh options.
                    show_job_form_options ??= user_action?.ShowJobForm ?? throw new InvalidOperationException("ShowJobFormOptions is required to perform this operation");
                    try
                    {
                        // The restricted scan tab (offered after scanning or for acquiring pages)
                        // skips the access check; the full job form is only shown when the user is
                        // granted Jobs access, otherwise the form counts as cancelled.
                        if (!show_job_form_options.OnlyShowRestrictedScanTab
                            && !UserSession.Instance.ApplyForAccess(AccessTypes.Jobs, _appContext, MainWindowHandle, out _, _logger))
                        {
                            return JobActionResult.JobFormCancelled;
                        }
                        var current_batch = ViewManager.DocumentBatch;
                        // A batch with no pages gives 0; that value decides below whether
                        // importing from Edrms is allowed.
                        var current_batch_page_count = current_batch?.PageCount() ?? 0;
                        var job_form_params = new JobEditorPresenter.JobFormParams
                        {
                            AllowChangingJobs = true,
                            BatchPageAction = show_job_form_options.BatchPageAction,
                            CurrentBatch = current_batch,
                            BatchPageCount = current_batch_page_count,
                            AppContext = _appContext,
                            Job = this,
                            OnlyShowRestrictedScanTab = show_job_form_options.OnlyShowRestrictedScanTab,
                            ScanStartingPage = show_job_form_options.ScanStartingPage,
                            SelectJobName = show_job_form_options.SelectJobName,
                        };
                        var presenter = new JobEditorPresenter(_appContext, job_form_params, _memoryServices, _logger);
                        // The dialog is modal, so presenter.Result is only read after the user has
                        // closed the editor.
                        WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<JobEditorView>(
                            _appContext.ConfigFile, presenter, show_job_form_options.AlternateTitle,
                            MainWindowHandle, _logger, WindowStartPositions.CentreScreen);
                        var result = presenter.Result;
                        // The editor may have changed the current job, so EnsureCorrectJob is
                        // called before branching, and the follow-up options below are built from
                        // active_job rather than the previous configuration.
                        var active_job = SettingsUtil.CurrentJob(_appContext);
                        EnsureCorrectJob(active_job);
                        // A null result leaves current_action as None and ends the loop with
                        // JobActionResult.None, whereas an explicit None action reports that the
                        // job form was cancelled.
                        switch (result?.Action)
                        {
                            case null:
                                break;
                            case JobEditorActions.None:
                                return JobActionResult.JobFormCancelled;
                            case JobEditorActions.ImportFile:
                                current_action = JobFlowActions.SelectImportFile;
                                // The form options are cloned into InitiatorOptions because the
                                // finally block clears show_job_form_options; if file selection
                                // later fails, the failure branch of SelectImportFile reopens the
                                // job form from this clone.
                                select_import_file_options = new SelectImportFileOptions
                                {
                                    InitiatorOptions = new InitiatorOptions
                                    {
                                        Initiator = JobInitiators.JobEditor,
                                        ShowJobFormOptions = show_job_form_options.Clone(),
                                    },
                                    JobConfiguration = active_job,
                                    ImportFromEdrms = current_batch_page_count == 0 && JobUtil.ImportFromEdrmsEnabled(active_job, _appContext, _logger),
                                    PagesActionOptions = result.PageRangeAction,
                                };
                                break;
                            case JobEditorActions.Scan:
                                current_action = JobFlowActions.ScanBatch;
                                scan_batch_options = new ScanBatchOptions
                                {
                                    InitiatorOptions = new InitiatorOptions
                                    {
                                        Initiator = JobInitiators.JobEditor,
                                        ShowJobFormOptions = show_job_form_options.Clone(),
                                    },
                                    JobConfiguration = active_job,
                                    ScanProfile = active_job.CurrentScanProfile(),
                                    PagesToScan = result.PagesToScan,
                                    PagesActionOptions = result.PageRangeAction,
                                };

                                break;
                            case JobEditorActions.ImportFolder:
                                current_action = JobFlowActions.ImportFolder;
                                // A folder import from the editor starts a fresh folder session,
                                // so any earlier ImportFolderContext is discarded.
                                import_folder_options = new ImportFolderOptions { JobConfiguration = active_job };
                                ImportFolderContext = null;
                                break;
                            case JobEditorActions.Reload:
                                // #PQM-2883. This fixes a crash condition where an OTP/File/DB work could update the ViewerDocumentBatch
                                // The OperatorWindow `can no longer invoke` callback will raise ProfileViewManager.PageSelectionChanged event during shutdown.
                                BatchContext ??= NonJobBatch.CreateBatchContext(ViewManager.DocumentBatch, ViewManager.BatchRepository, active_job, _appContext, _logger);
                                current_action = JobFlowActions.ReloadBatch;
                                break;
                        }
                    }
                    finally
                    {
                        show_job_form_options = null;
                    }

                    break;
                case JobFlowActions.AcquirePages:
                    // Chooses how missing pages are acquired: a job that allows file import but
                    // not scanning goes straight to the import file form, for example
                    // EnableImportFileProcessing true and EnableScannerProcessing false; every
                    // other combination opens the job form limited to its scan tab at the target
                    // page.
                    var acquire_pages_options = user_action?.AcquirePages
                                                ?? throw new InvalidOperationException("AcquirePagesOptions is required to perform this operation");
                    if (JobConfiguration.EnableImportFileProcessing &&
                        !JobConfiguration.EnableScannerProcessing)
                    {
                        current_action = JobFlowActions.ShowImportFileForm;
                        show_import_file_options = new ShowImportFileFormOptions
                        {
                            JobConfiguration = JobConfiguration,
                            PageAction = acquire_pages_options.BatchPageAction,
                            StartingPageNumber = acquire_pages_options.TargetPageNumber,
                        };
                    }
                    else
                    {
                        current_action = JobFlowActions.ShowJobForm;
                        show_job_form_options = new ShowJobFormOptions
                        {
                            AlternateTitle = "Operator Action",
                            BatchPageAction = acquire_pages_options.BatchPageAction,
                            OnlyShowRestrictedScanTab = true,
                            ScanStartingPage = acquire_pages_options.TargetPageNumber,
                        };
                    }

                    break;

                case JobFlowActions.ReloadBatch:
                    await ReloadBatch();
                    break;

                case JobFlowActions.ScanBatch:
                    // Scan options come from the job form step or from the user's request. An
                    // OwnerHandle of 0 is replaced with the handle passed to Process so the
                    // scanner UI has a parent window.
                    scan_batch_options ??= user_action?.ScanPages
                                           ?? throw new InvalidOperationException("ScanBatchOptions is required to perform this operation");
                    if (scan_batch_options.OwnerHandle == 0)
                    {
                        scan_batch_options.OwnerHandle = owner_handle;
                    }

                    var scan_result = await ScanDocuments(scan_batch_options);
                    if (scan_result.Success)
                    {
                        // After a successful scan the viewer is refreshed with the batch before
                        // any page is selected in the profile view.
                        await ViewManager.BatchChanged(BatchContext!.Batch);
                        ViewManager.FocusOnMainImageIfDocumentLoadedWithoutKfi();
                        // The first inserted page is selected only when its index lies inside the
                        // batch and is not the last page; with 10 pages, an index of 3 is selected
                        // but 9 or -1 is not.
                        if (scan_result.PagesInsertedAtIndex > -1 && scan_result.PagesInsertedAtIndex < BatchContext.Batch.PageCount() - 1)
                        {
                            ProfileViewManager.SelectPageByIndex(scan_result.PagesInsertedAtIndex);
                        }
                        // With auto append, the restricted job form opens again so the operator
                        // can keep scanning from the same starting page into the same job, instead
                        // of moving on to profiling.
                        if (scan_batch_options.ScanProfile.AutoAppend)
                        {
                            _logger.LogInformation("Scan profile uses auto append, showing restricted Job Form");
                            current_action = JobFlowActions.ShowJobForm;
                            show_job_form_options = new ShowJobFormOptions
                            {
                                AlternateTitle = $"{ApplicationInfo.ApplicationName} - Operator Action",
                                BatchPageAction = scan_batch_options.PagesActionOptions.BatchPageAction,
                                OnlyShowRestrictedScanTab = true,
                                ScanStartingPage = scan_batch_options.PagesActionOptions.FirstPageNumber,
                                SelectJobName = scan_batch_options.JobConfiguration.Name,
                            };
                        }
                        else
                        {
                            // Without auto append, the scan counts as completed for auto-start
                            // profiling, and DetermineNextAction decides whether prompts, targets
                            // or profiling follow.
                            auto_start_profiling_types = AutoStartProfilingTypes.ProfilingCompleted;
                            current_action = DetermineNextAction();
                        }
                    }
                    else
                    {
                        // A failed or cancelled scan returns to whatever started it: the job
                        // editor reopens from its saved options, updated with the page action,
                        // starting page and job name, while the job buttons get
                        // ReturnToJobButtons.
                        switch (scan_batch_options.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.JobEditor:
                                current_action = JobFlowActions.ShowJobForm;
                                var options = scan_batch_options.InitiatorOptions.ShowJobFormOptions;
                                options.BatchPageAction = scan_batch_options.PagesActionOptions.BatchPageAction;
                                options.ScanStartingPage = scan_batch_options.PagesActionOptions.FirstPageNumber;
                                options.SelectJobName = scan_batch_options.JobConfiguration.Name;
                                show_job_form_options = options;
                                break;
                            case JobInitiators.JobButtons:
                                return JobActionResult.ReturnToJobButtons;
                            default:
                                // This should never happen unless we don't handle the initiator in this method.
                                return JobActionResult.ScanCancelled;
                        }
                    }
                    break;
                case JobFlowActions.ShowImportFileForm:
                    // These options were set either by AcquirePages or by a failed selection or
                    // import that returned to the import form.
                    var import_file_form_result = ShowImportFileForm(show_import_file_options!);
                    if (import_file_form_result.UserCancelled)
                    {
                        return JobActionResult.ImportFileFormCancelled;
                    }
                    // A successful form result always continues to file selection with the options
                    // the form produced.
                    current_action = JobFlowActions.SelectImportFile;
                    select_import_file_options = import_file_form_result.SelectImportFileOptions;
                    break;
                case JobFlowActions.SelectImportFile:
                    select_import_file_options ??= user_action?.SelectImportFile
                        ?? throw new InvalidOperationException("SelectImportFileOptions is required to perform this operation");

                    // Returns true and fills import_file_options only when the user picked
                    // something; the out value is null otherwise.
                    var user_selected = SelectImportFile(select_import_file_options, out import_file_options);
                    if (user_selected)
                    {
                        current_action = JobFlowActions.ImportFile;
                    }
                    else
                    {
                        // A cancelled selection returns to its initiator, the same routing as a
                        // failed scan: the import form or job editor reopen from their cloned
                        // options updated with the page range, and the job buttons end the flow.
                        switch (select_import_file_options.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.ImportFileForm:
                                current_action = JobFlowActions.ShowImportFileForm;

                                var options = select_import_file_options.InitiatorOptions.ShowImportFileFormOptions;
                                options.PageAction = select_import_file_options.PagesActionOptions.BatchPageAction;
                                options.StartingPageNumber = select_import_file_options.PagesActionOptions.FirstPageNumber;
                                show_import_file_options = options;
                                break;
                            case JobInitiators.JobButtons:
                                return JobActionResult.ReturnToJobButtons;
                            case JobInitiators.JobEditor:
                                current_action = JobFlowActions.ShowJobForm;

                                var options2 = select_import_file_options.InitiatorOptions.ShowJobFormOptions;
                                options2.BatchPageAction = select_import_file_options.PagesActionOptions.BatchPageAction;
                                options2.ScanStartingPage = select_import_file_options.PagesActionOptions.FirstPageNumber;
                                options2.SelectJobName = select_import_file_options.JobConfiguration.Name;
                                show_job_form_options = options2;
                                break;
                            default:
                                // This should never happen unless we don't handle the initiator in this method.
                                return JobActionResult.ImportFileFormCancelled;
                        }
                    }

                    break;
                case JobFlowActions.ImportFile:
                    // A successful import refreshes the viewer, selects the first inserted page
                    // under the same bounds rule as a scan, and marks file import as completed for
                    // auto-start profiling.
                    var import_file_result = await ImportFile(import_file_options!);
                    if (import_file_result.Succeeded)
                    {
                        await ViewManager.BatchChanged(BatchContext!.Batch);
                        ViewManager.FocusOnMainImageIfDocumentLoadedWithoutKfi();
                        if (import_file_result.PagesInsertedAtIndex > -1 && import_file_result.PagesInsertedAtIndex < BatchContext.Batch.PageCount() - 1)
                        {
                            ProfileViewManager.SelectPageByIndex(import_file_result.PagesInsertedAtIndex);
                        }
                        auto_start_profiling_types = AutoStartProfilingTypes.ImportFileCompleted;
                        current_action = DetermineNextAction();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(import_file_result.ErrorMessage)) //user cancellations not applicable
                        {
                            // Errors are reported before routing back, so the user sees why the
                            // import form or job editor has reopened.
                            NotifyUserAboutImportFileFailure(JobConfiguration, import_file_options!, import_file_result);
                        }
                        // The failure branch routes back exactly as for a cancelled selection,
                        // using the initiator options carried inside import_file_options.
                        switch (import_file_options!.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.ImportFileForm:
                                current_action = JobFlowActions.ShowImportFileForm;

                                var options = import_file_options.InitiatorOptions.ShowImportFileFormOptions;
                                options.PageAction = import_file_options.PagesActionOptions.BatchPageAction;
                                options.StartingPageNumber = import_file_options.PagesActionOptions.FirstPageNumber;
                                show_import_file_options = options;
                                break;
                            case JobInitiators.JobButtons:
                                return JobActionResult.ReturnToJobButtons;
                            case JobInitiators.JobEditor:
                                current_action = JobFlowActions.ShowJobForm;

                                var options2 = import_file_options.InitiatorOptions.ShowJobFormOptions;
                                options2.BatchPageAction = import_file_options.PagesActionOptions.BatchPageAction;
                                options2.ScanStartingPage = import_file_options.PagesActionOptions.FirstPageNumber;
                                options2.SelectJobName = import_file_options.JobConfiguration.Name;
                                show_job_form_options = options2;
                                break;
                            default:
                                // This should never happen unless we don't handle the initiator in this method.
                                return JobActionResult.ImportFileFormCancelled;
                        }
                    }

                    break;
                case JobFlowActions.ImportFolder:
                    // Folder options prepared by an earlier step win, then the user's request, and
                    // otherwise default options for the current job.
                    import_folder_options ??= user_action?.ImportFolder ?? new ImportFolderOptions { JobConfiguration = JobConfiguration };
                    var import_folder_result = await ImportFolder(import_folder_options, cancellation_token);
                    // Success only counts when at least one source document was taken from the
                    // folder; a successful read of an empty folder falls to the else branch, which
                    // ends the folder session.
                    if (import_folder_result.Success && import_folder_result.SourceDocuments?.Any() == true)
                    {
                        await ViewManager.BatchChanged(BatchContext!.Batch);
                        ViewManager.FocusOnMainImageIfDocumentLoadedWithoutKfi();
                        auto_start_profiling_types = AutoStartProfilingTypes.ImportFolderCompleted;
                        current_action = DetermineNextAction();
                    }
                    else
                    {
                        // With no folder context there is nothing to report or cascade; continue
                        // re-checks the loop with current_action still None, which ends Process.
                        if (ImportFolderContext is null)
                        {
                            continue;
                        }

                        // A render failure is shown now, or queued for the report below when
                        // the import runs unattended.
                        if (!string.IsNullOrEmpty(import_folder_result.ErrorMessage))
                        {
                            NotifyUserAboutFolderImportFailure(ImportFolderContext, import_folder_options, import_folder_result.ErrorsFolder ?? string.Empty, import_folder_result.ErrorMessage, _logger);
                        }

                        // Errors queued during an unattended session are shown together in one
                        // report and then cleared, so they are never reported twice.
                        if (ImportFolderContext.UnreportedErrors.Count > 0)
                        {
                            new ImportFolderErrorReporter(
                                new WindowPositionFromSettings(_appContext.ConfigFile, owner_handle, _logger),
                                _logger).ReportErrors(ImportFolderContext.UnreportedErrors);
                            ImportFolderContext.UnreportedErrors.Clear();
                        }
                        // At the end of a folder session the processed document count is shown
                        // once and reset to 0.
                        if (JobConfiguration.DisplayOutputDocumentCountAtJobCompletion && ProfiledDocumentCount > 0)
                        {
                            LoggingNotification.LogInformationAndShowUser($"{ProfiledDocumentCount} Documents Processed", ApplicationInfo.ApplicationName);
                            ProfiledDocumentCount = 0;
                        }
                        // Only a session that ended without error cascades, and only when the job
                        // names a cascaded job other than "(none)".
                        if (import_folder_result.Success && JobUsesCascading(JobConfiguration))
                        {
                            current_action = JobFlowActions.CascadeToNextJob;
                        }
                        // Clearing the context means the next folder import, for this job or a
                        // cascaded one, starts a new session.
                        ImportFolderContext = null;
                    }

                    break;
                case JobFlowActions.CascadeToNextJob:
                    var current_job = JobConfiguration;
                    // Cascading looks the next job up by name, clears the folder context and shows
                    // a polling dialog on that job's expanded input directory; only when polling
                    // succeeds without cancellation does the flow import that folder with the
                    // cascaded job's configuration.
                    if (_appContext.AppConfig.Jobs.TryGetByName(current_job.CascadedJob.Name, out var jobConfiguration))
                    {
                        _logger.LogInformation("Switching to cascaded job '{CascadedJobName}'", jobConfiguration.Name);
                        ImportFolderContext = null;
                        var folder = new JobDefaultValues(_appContext).ExpandInputDirectoryOrDefault(jobConfiguration.DefInputDirectory);
                        using (var childForm = new Polling_Dialog(_appContext, jobConfiguration, folder, _logger))
                        {
                            var pollResult = childForm.ShowPollingDialog(SimpleNativeWindow.FromHandleOrNull(owner_handle));
                            // Any other poll result, including a failed one, ends the loop with
                            // nothing imported.
                            if (pollResult is not { Success: true, UserCancelled: false })
                            {
                                current_action = JobFlowActions.None;
                                continue;
                            }
                        }

                        import_folder_options = new ImportFolderOptions
                        {
                            JobConfiguration = jobConfiguration
                        };
                        current_action = JobFlowActions.ImportFolder;
                    }
                    else
                    {
                        // A cascaded job that no longer exists is reported, the current job's
                        // reference is set to the empty reference and the settings are saved;
                        // current_action stays None, so the loop ends.
                        LoggingNotification.LogWarningAndShowUser(
                            $"Warning: The job called {current_job.CascadedJob.Name} no longer exists (because its been deleted or hasn't been imported)\n\n" +
                            $"The existing job {current_job.Name} was using this job as its next cascaded job.\n" +
                            "Its cascaded job value has now been set to '(None)' until you specify which cascaded job to use",
                            ApplicationInfo.ApplicationName);
                        current_job.CascadedJob = NamedObjectReference<JobConfiguration>.EmptyReference;
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    }

                    break;

                case JobFlowActions.PromptForBatchOutputSettings:
                    // The answer is stored on the batch so DetermineNextAction stops asking for
                    // this batch; a null answer (cancel or error) leaves current_action as None,
                    // ends the loop, and the prompt comes back on the next Process call.
                    var batch_state = (BatchExtendedProperties)BatchContext!.Batch.ExtendedProperties!;
                    batch_state.UserPromptedJobOutputValues = PromptForOutputSettings();
                    if (batch_state.UserPromptedJobOutputValues != null)
                    {
                        // The chosen directory is collapsed back before saving, so a choice equal
                        // to the default is stored as the default rather than as a fixed path.
                        var collapsed_directory = new JobDefaultValues(_appContext).CollapseOutputDirectoryOrEmptyIfDefault(batch_state.UserPromptedJobOutputValues.OutputDirectory);
                        JobConfiguration.DefOutputDirectory = collapsed_directory.Value;
                        JobConfiguration.ImageBaseFilename = batch_state.UserPromptedJobOutputValues.ImageBaseFilename;
                        JobConfiguration.ImageBaseNumber = batch_state.UserPromptedJobOutputValues.ImageBaseNumber;
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                        current_action = DetermineNextAction();
                    }

                    break;

                case JobFlowActions.PromptForFixedPageCount:
                    var properties = (BatchExtendedProperties)BatchContext!.Batch.ExtendedProperties!;
                    // A new fixed page count is saved to the job and the batch is split again with
                    // it; a null answer ends the loop and the prompt returns next time.
                    properties.UserPromptedFixedPageCount = PromptForFixedPageCount();
                    if (properties.UserPromptedFixedPageCount != null)
                    {
                        JobConfiguration.FixedPageCount = properties.UserPromptedFixedPageCount.Value;
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                        current_action = JobFlowActions.ReDetectDocumentSeparations;
                    }

                    break;

                case JobFlowActions.ReDetectDocumentSeparations:
                    // On failure ReDetectDocumentSeparations has already rolled the batch back,
                    // and the loop ends without refreshing the viewer.
                    if (ReDetectDocumentSeparations())
                    {
                        await ViewManager.BatchChanged(BatchContext!.Batch);
                        current_action = DetermineNextAction();
                    }

                    break;

                case JobFlowActions.DetermineTargets:
                    // Assigns targets to each document that has none yet and stops at the first
                    // one that fails, whose error was already passed to the view manager;
                    // manager_count counts the documents that succeeded in this pass.
                    var manager_count = 0;
                    foreach (var document in BatchContext!.Batch.Documents.Where(document => (document.ExtendedProperties as DocumentExtendedProperties)?.OutputStates == null))
                    {
                        var extended_properties = (DocumentExtendedProperties)document.ExtendedProperties!;
                        extended_properties.OutputStates = DetermineTargets(document);
                        if (extended_properties.OutputStates == null)
                        {
                            break;
                        }

                        extended_properties.DocumentOutputManagers = new Dictionary<Guid, IOutputTarget>();
                        manager_count++;
                    }

                    // The && operators bind tighter than ||, so profiling starts either when every
                    // document received targets in this pass, there is at least one, and all flags
                    // in auto_start_profiling_types are set in AutoStartProfiling, or whenever the
                    // user explicitly asked to profile. Documents that already had targets are not
                    // counted, so the count only matches when none had targets before. With
                    // AutoStartProfiling holding ImportFileCompleted and ProfilingCompleted and
                    // the type ImportFileCompleted, the masked value equals the type and profiling
                    // starts.
                    if (manager_count == BatchContext.Batch.Documents.Count && manager_count > 0 && (JobConfiguration.AutoStartProfiling & auto_start_profiling_types) == auto_start_profiling_types ||
                        user_action?.Action == JobUserActions.ProfileDocument)
                    {
                        current_action = JobFlowActions.ProfileDocument;
                        if (user_action?.Action == JobUserActions.ProfileDocument)
                        {
                            // The user's profiling request is put back so the ProfileDocument
                            // step, on the next iteration, receives its ProfileDocument options.
                            UserAction = user_action;
                        }

                        auto_start_profiling_types = AutoStartProfilingTypes.Unknown;
                    }
                    else
                    {
                        // Otherwise the batch stays loaded and the flow returns, waiting for the
                        // user to start profiling.
                        return JobActionResult.AwaitingProfile;
                    }

                    break;
                case JobFlowActions.ProfileDocument:
                    // The original page count is recorded only while no document has been
                    // completed, so it reflects the batch as it stood when profiling first began.
                    if (BatchContext!.Batch.CompletedDocuments?.Any() != true)
                    {
                        BatchContext.Batch.OriginalPageCount = BatchContext.Batch.PageCount();
                    }
                    var first_document = BatchContext.Batch.FirstOutputDocument();
                    var first_extended_properties = (DocumentExtendedProperties)first_document.ExtendedProperties!;
                    // The ProfilingStarted flag makes OnDocumentStarted, which allocates the
                    // document's identifiers, run once per document even when this step is entered
                    // again for the same document.
                    if (!first_extended_properties.ProfilingStarted)
                    {
                        OnDocumentStarted(first_document);
                        first_extended_properties.ProfilingStarted = true;
                    }

                    var profile_options = user_action?.ProfileDocument ?? new JobProfileOptions();
                    var profile_result = await new JobProfileAction(_appContext, this, _globalVariables, _eventNotifier, ItemProgressFactory, SimpleNativeWindow.FromHandleOrNull(owner_handle), _memoryServices, _logger)
                        .Execute(profile_options, cancellation_token);

                    if (profile_result.Success)
                    {
                        // The completed document is the last entry in CompletedDocuments, the one
                        // the profile action just finished.
                        if (profile_result.CompletedDocument)
                        {
                            var completed_document = BatchContext.Batch.CompletedDocuments.Last().Document;
                            OnDocumentCompleted(completed_document);
                        }

                        // With no documents left the batch is closed; with auto profiling the next
                        // document is profiled straight away; otherwise the loop ends and waits
                        // for the user.
                        if (!BatchContext.Batch.Documents.Any())
                        {
                            current_action = JobFlowActions.CloseBatch;
                        }
                        else if (profile_result.CompletedDocument && JobConfiguration.UseAutoProfiling)
                        {
                            current_action = JobFlowActions.ProfileDocument;
                        }
                    }

                    break;

                case JobFlowActions.CloseBatch:
                    // The close-batch callback receives the operator's choice even when it is
                    // None, before the flow decides whether to continue.
                    var close_batch_choice = await CloseBatch();
                    var close_options = CloseBatchOptions.None;
                    if (user_action is CloseBatchUserAction close_batch_user_action)
                    {
                        close_options = close_batch_user_action.Options;
                        if (close_batch_user_action.Callback != null)
                        {
                            _logger.LogDebug("Invoking close batch callback. ReleaseChoice={close_batch_choice}", close_batch_choice);
                            close_batch_user_action.Callback?.Invoke(close_batch_choice);
                        }
                    }
                    // if user aborted, completed the batch
                    if (close_batch_choice == ReleaseChoices.None)
                    {
                        return JobActionResult.None;
                    }

                    // If the user re-imports a batch, they should be able to auto import the next folder (SUP-2066)
                    // The options for CloseBatchOptions.AbortFurtherProcessing prevents the loop from occurring when an exception is thrown from within the user provided callback.
                    if (ImportFolderContext != null
                        && close_options != CloseBatchOptions.AbortFurtherProcessing) //#PQM-1423
                    {
                        if (JobUsesCascading(JobConfiguration)
                            && JobConfiguration.CascadedJobImportDocLimit > 0
                            && ImportFolderContext.ImportedBatchCount >= JobConfiguration.CascadedJobImportDocLimit)
                        {
                            _logger.LogInformation("{ImportedBatchCount} documents have been found: Import Document Limit ({JobConfigurationCascadedJobImportDocLimit}) has been reached.", ImportFolderContext.ImportedBatchCount, JobConfiguration.CascadedJobImportDocLimit);
                            current_action = JobFlowActions.CascadeToNextJob;
                        }
                        else
                        {
                            current_action = JobFlowActions.ImportFolder;
                        }
                    }
                    else
                    {
                        // Outside a folder session, closing the batch ends the job flow after
                        // showing the processed count once, when the job asks for it.
                        if (JobConfiguration.DisplayOutputDocumentCountAtJobCompletion && ProfiledDocumentCount > 0)
                        {
                            LoggingNotification.LogInformationAndShowUser($"{ProfiledDocumentCount} Documents Processed", ApplicationInfo.ApplicationName);
                            ProfiledDocumentCount = 0;
                        }
                        return JobActionResult.None;
                    }

                    break;
                default:
                    break;
            }
        }

        return JobActionResult.None;
    }

    /// <summary>
    /// Builds the failure message as paragraphs separated by blank lines: the file count with
    /// "file" or "files" (3 paths give "Error whilst processing 3 files."), a restore note only
    /// when the job deletes files after importing, then the error description.
    /// </summary>
    private static void NotifyUserAboutImportFileFailure(JobConfiguration job_configuration, ImportFileOptions import_file_options, ImportFileResult import_result)
    {
        var file_text = import_file_options.Details.FilePaths.Length == 1 ? "file" : "files";
        var pre_error_text_messages = new List<string> { $"Error whilst processing {import_file_options.Details.FilePaths.Length} {file_text}." };
        if (job_configuration.DeleteFileAfterImporting)
        {
            pre_error_text_messages.Add("Any selected documents have been restored to their original location.");
        }
        pre_error_text_messages.Add("Error Description - " + import_result.ErrorMessage);
        LoggingNotification.LogWarningAndShowUser(string.Join("\n\n", pre_error_text_messages), "Import File Failed");
    }

    /// <summary>
    /// Explicit user requests take priority, and most map directly to a step; ProfileDocument is
    /// held back until the batch checks pass. With a batch loaded, the checks run in this order:
    /// output settings prompt, fixed page count prompt, target assignment, then the requested
    /// profiling. No batch or nothing pending returns None, which ends Process.
    /// </summary>
    private JobFlowActions DetermineNextAction()
    {
        var should_profile_document = false;

        switch (UserAction?.Action)
        {
            case JobUserActions.AcquirePages:
                return JobFlowActions.AcquirePages;
            case JobUserActions.ProfileDocument:
                should_profile_document = true;
                break;
            case JobUserActions.ScanBatch:
                return JobFlowActions.ScanBatch;
            case JobUserActions.SelectImportFile:
                return JobFlowActions.SelectImportFile;
            case JobUserActions.ImportFromFolder:
                //#PQM-1346 The import folder context must not be reused for the next batch.
                ImportFolderContext = null;
                return JobFlowActions.ImportFolder;
            case JobUserActions.ShowJobForm:
                return JobFlowActions.ShowJobForm;
            case JobUserActions.ReloadBatch:
                return JobFlowActions.ReloadBatch;
            case JobUserActions.CloseBatch:
                return JobFlowActions.CloseBatch;
        }

        if (BatchContext is not null)
        {
            var batchState = (BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!;
            if (JobConfiguration.PromptForJobOutputSettings && batchState.UserPromptedJobOutputValues == null)
            {
                return JobFlowActions.PromptForBatchOutputSettings;
            }

            // The fixed page count prompt needs all four conditions: the job asks for it, uses
            // fixed page count detection, uses batch scanning, and the batch has no answer yet.
            if (JobConfiguration.PromptForFixedPageCount &&
                JobConfiguration.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.FixedPageCount) &&
                JobConfiguration.UseBatchScanning &&
                batchState.UserPromptedFixedPageCount == null)
            {
                return JobFlowActions.PromptForFixedPageCount;
            }

            // Documents without output states are either new or were reset by
            // ResetDocumentOutputTargets after a job change, so targets must be assigned before
            // profiling.
            if (BatchContext.Batch.Documents.Any(document => (document.ExtendedProperties as DocumentExtendedProperties)?.OutputStates == null))
            {
                return JobFlowActions.DetermineTargets;
            }

            if (should_profile_document)
            {
                return JobFlowActions.ProfileDocument;
            }
        }

        return JobFlowActions.None;
    }

    /// <summary>
    /// Gives the users the options to Keep, Release or Delete the batch
    /// </summary>
    public async Task<ReleaseChoices> CloseBatch()
    {
        if (BatchContext is { } batch_context)
        {
            if (batch_context.Batch is { } batch)
            {
                // Can only allow 'keeping' a batch when there are completed documents and no pending documents
                // #OMG-58109 - Even a completed document could be sitting in the loaded batch, so get rid of it!
                //
                // If there are either completed documents or the batch was imported as a batch (TIF), then we can release it as either the original files or the
                // remaining as a TIF. This is because:
                // 1. if there are completed documents we know we didn't further scan anything as they first had to be 'CheckIn', which moved them into the completed
                //    documents folder and so they can never have been auto appended to with a job configured to do so.
                // 2. Batch imports (TIFs) we always know we can release as we can put the pages into a 'proper' document at release.
                //
                // If all documents were imported as single documents (images or PDFs for example) and there are pages that haven't been profiled into complete
                // documents, then there may have been further scanning undertaken as that scanning is permitted to be auto appended. In this case we can't allow
                // releasing as original documents and must only allow releasing the batch as a TIF to ensure we can preserve the batch with its pages as they
                // exist after the scanning and may or may not include auto appended pages.

                if (batch.Pages().Any(page => page.SourceDocument?.SourceFile?.ParentSourceFile?.CanRelease() == true) ||
                    batch is { InitialSource: BatchSources.Scanner } && batch.Pages().Any())
                {
                    // Keep is offered but disabled in embedded kiosk mode, with a tooltip giving
                    // the reason.
                    var keep_batch_button = new CustomMessageBoxButton<ReleaseChoices>("&Keep", ReleaseChoices.Keep, "Keep this batch", enabled: true);
                    if (_appContext.AppConfig.KioskMode == KioskModes.Embedded)
                    {
                        keep_batch_button.Enabled = false;
                        keep_batch_button.Tooltip = "Keep not allowed in embedded kiosk mode";
                    }

                    var release_orig_files_button = new CustomMessageBoxButton<ReleaseChoices>("&Release", ReleaseChoices.Release, "", enabled: true);

                    var files_to_release = FilesToRelease(batch);
                    // Releasing the original files requires releasable files, no partially
                    // profiled releasable source file, and no page from the scanner; otherwise
                    // only a TIF release is possible.
                    var enable_release_as_files = files_to_release.Length > 0
                                                  // make sure we don't show this option if the scanner was used to get any of the batch or for a remaining unprofiled file
                                                  && !BatchContext.Batch.PartiallyProfiledSourceFiles().Any(source_file => source_file.CanRelease())
                                                  && !BatchContext.Batch.Pages().Any(page => page.ScanSource != null);

                    // Scanner batches always release as a TIF, whatever enable_release_as_files
                    // was, so the release switch below takes the TIF-with-prompt path.
                    if (batch.InitialSource == BatchSources.Scanner)
                    {
                        // The batch originally came from the scanner, releasing the batch as the original files is not an option

                        // One could still release it as files if any scans were auto-appended - but that wasn't going to be entirely wise due to
                        // the situation mentioned above, therefore still only allow releasing as a TIF in this situation so no loss of data
                        // in any scans.

                        release_orig_files_button.Tooltip = "Release scanned pages to the import directory as a single TIF document";
                        release_orig_files_button.Text = "&Release as TIF";
                        release_orig_files_button.Enabled = true;

                        enable_release_as_files = false;
                    }
                    else if (enable_release_as_files)
                    {
                        release_orig_files_button.Tooltip = $"Release the {(files_to_release.Length > 1 ? $"{files_to_release.Length} original files" : "original file")} (discarding any changes)";
                    }
                    else
                    {
                        var partial_files_not_release_message = string.Empty;
                        var partial_source_files = BatchContext.Batch.PartiallyProfiledSourceFiles().Where(source_file => source_file.CanRelease()).ToList();
                        if (partial_source_files.Any())
                        {
                            // Lists the partially profiled files as quoted locations separated by
                            // commas, for the tooltip explaining why they cannot be released as
                            // files.
                            partial_files_not_release_message = string.Join(", ", partial_source_files.Select(source_file => "'" + source_file.SourceDetails.SourceLocation + "'"));
                        }
                        release_orig_files_button.Text = "&Release as TIF";
                        release_orig_files_button.Tooltip = $"Release the batch to the import directory as a single TIF document. (Unable to release the batch as it contains partially profiled documents\n\n{partial_files_not_release_message})";
                        // A job that outputs only original documents cannot release the batch as a
                        // TIF, so the button is disabled.
                        release_orig_files_button.Enabled = !JobConfiguration.OutputOriginalDocumentOnly;
                    }

                    // The four choices are Keep, Release, Delete (disabled when the job disables
                    // delete) and Cancel.
                    var options = new[]
                    {
                        keep_batch_button,
                        release_orig_files_button,
                        new CustomMessageBoxButton<ReleaseChoices>("&Delete", ReleaseChoices.Delete, "Delete this batch", !JobConfiguration.DisableDelete()),
                        new CustomMessageBoxButton<ReleaseChoices>("&Cancel", ReleaseChoices.Cancel),
                    };

                    var user_choice = CustomMessageBox_Dialog.Show(_appContext, MainWindowHandle,
                        "Do you want to keep this batch to work on later, or release it to another operator, or permanently delete the batch?",
                        options, CustomMessageBoxIcons.Question, -1, 3, string.Empty, _logger);

                    if (user_choice == ReleaseChoices.None)
                    {
                        // #PQM-1408 send 'none' so we don't loop forever
                        return user_choice;
                    }

                    _logger.LogInformation("User selected to {user_choice} the batch", user_choice);

                    var release_batch = new ReleaseBatch(_logger);

                    // If something goes wrong with releasing the batch (such as deleting files),
                    // a false return value will voluntarily cancel the release operation.
                    // Finish up the rest of this method as a delete operation.
                    switch (user_choice)
                    {
                        case ReleaseChoices.Delete:
                            break; //No need to do anything, job will tidy up below.

                        case ReleaseChoices.Release:
                            // If released as the remaining files,
                            // Put what we can back into their original locations. The rest of the batch will be left in exceptions folder.
                            if (enable_release_as_files)
                            {
                                // The result of putting the original files back is not checked, so
                                // the release continues to the completion and deletion steps
                                // below.
                                release_batch.AsRemainingOriginalDocuments(files_to_release, this, _appContext);
                            }
                            else if (batch.InitialSource == BatchSources.Scanner)
                            {
                                if (!release_batch.AsTifWithPromptForFileName(this, _appContext, _logger))
                                {
                                    return ReleaseChoices.Cancel;
                                }
                            }
                            else if (!release_batch.AsTifWithAnyCompanionFiles(this, _appContext, _logger))
                            {
                                return ReleaseChoices.Cancel;
                            }

                            break;

                        case ReleaseChoices.Keep:
                            // A successful keep clears BatchContext itself, so only the viewer is
                            // disposed here and the stored batch is not deleted; a failed keep
                            // returns Cancel with the batch still loaded.
                            if (KeepBatch())
                            {
                                await ViewManager.BatchDisposedAsync();
                                return user_choice; //no more processing needed
                            }

                            return ReleaseChoices.Cancel;
                    }
                }

                // This includes Release and Cancel and Keep w/could not disposition
                if (BatchContext.Batch.CompletedDocuments?.Any() is true)
                {
                    OnBatchCompleted();
                }
                else
                {
                    OnBatchAborted();
                }

                // With auditing enabled and licensed, batches from files or the exchange
                // repository remove the job's current-work rows using the "*" pattern and add each
                // import-folder source file to the deleted-work table; a failure only raises a
                // warning and closing continues.
                if (JobConfiguration.UpdateAuditDatabase && _appContext.License.LicensedForAudit)
                {
                    if (batch.InitialSource == BatchSources.File || batch.InitialSource == BatchSources.ExchangeRepository)
                    {
                        _logger.LogDebug("Removing PRO current work audit");
                        var result = _appContext.AuditDatabaseWriter.RemoveFileFromCurrentWorkAuditTable(JobConfiguration.Name, "*");
                        if (result.IsFailed)
                        {
                            _eventNotifier.NotifyWarning(
                                new NotificationEvent($"Failed to update Current_Work statistics - {string.Join(System.Environment.NewLine, result.Errors.Select(e => e.Message))}", ApplicationInfo.ApplicationName));
                        }
                        // Work out batch files that have been 'deleted'
                        foreach (var source_file in batch.SourceDocumentsInUse().Where(f => f.Source == FileSources.ImportFolder).ToList())
                        {
                            // A source file without a location is recorded with an empty string,
                            // and one without a creation date with the current time.
                            var deleted_result = _appContext.AuditDatabaseWriter.AddFileToDeletedWorkAuditTable(
                                JobConfiguration.Name, source_file.CurrentLocation ?? string.Empty, source_file.CreatedDate ?? DateTime.Now);
                            if (deleted_result.IsFailed)
                            {
                                _eventNotifier.NotifyWarning(
                                    new NotificationEvent($"Failed to update Deleted_Work statistics - {string.Join(System.Environment.NewLine, deleted_result.Errors.Select(e => e.Message))}",
                                        ApplicationInfo.ApplicationName));
                            }
                        }
                    }
                }

                // The viewer is disposed before the batch files are deleted from the repository.
                await ViewManager.BatchDisposedAsync();
                DeleteLoadedBatch();
            }
            else
            {
                await ViewManager.BatchDisposedAsync();
            }
            BatchContext = null;
        }
        return ReleaseChoices.Delete;
    }

    /// <summary>
    /// Each page whose parent source file can be released contributes its companion files and that
    /// parent file; Distinct collapses the repeats, so a three-page PDF with one companion file
    /// yields two entries.
    /// </summary>
    private static SourceFile[] FilesToRelease(Batch batch) =>
        batch.Pages()
            .Where(page => page.SourceDocument?.SourceFile?.ParentSourceFile?.CanRelease() == true)
            .SelectMany(page => (page.SourceDocument!.CompanionFiles ?? []).Append(page.SourceDocument!.SourceFile!.ParentSourceFile!))
            .Distinct().ToArray();

    /// <summary>
    /// Rebuilds the batch's documents from its own source documents using the current job's
    /// settings. Documents, the barcode summary, Kfi batch properties, user variable values and the
    /// extended properties are all cleared, so prompts and output targets are determined again
    /// afterwards. Errors are only logged; the finally block always refreshes the viewer and
    /// selects the previously viewed page when it still lies in the batch, or page 0 otherwise.
    /// </summary>
    private async Task ReloadBatch()
    {
        try
        {
            _logger.LogInformation("Reloading batch using job '{job_name:l}'", JobConfiguration.Name);

            var current_batch = BatchContext!.Batch;
            // The distinct source documents of the pages, taken in page order, are the input for
            // harvesting again.
            var input_documents = current_batch.Pages().Select(p => p.SourceDocument!).Distinct().ToList();

            if (current_batch.Documents != null)
            {
                current_batch.Documents.Clear();
            }

            current_batch.BarcodeSummary = null;
            BatchContext.BatchPropertiesForKfi.Clear();
            BatchContext.KfiUserVariables.ClearValues();
            current_batch.ExtendedProperties = new BatchExtendedProperties();
            ImportFolderContext = null;

            // The enhancement profile follows how the batch was first acquired: the import-file
            // profile for exchange repository batches, the import-folder profile for file batches
            // and the scanning profile otherwise, with a no-enhancement profile when the job has
            // none.
            var enhancement_profile = current_batch.InitialSource switch
            {
                BatchSources.ExchangeRepository => JobConfiguration.CurrentImportFileEnhancementProfile(),
                BatchSources.File => JobConfiguration.CurrentImportFolderEnhancementProfile(),
                _ => JobConfiguration.CurrentScanningEnhancementProfile()
            } ?? NoEnhanceProfileConfiguration.Create();
            // The barcode exception flag is picked from the initial source in the same way and
            // decides, in GetJobProcessAcquiredPagesOptions, whether missing-barcode checks apply.
            var route_barcode_exceptions_compare_flag = current_batch.InitialSource switch
            {
                BatchSources.ExchangeRepository => BarcodeExceptionFlags.ImportFileFolder,
                BatchSources.File => BarcodeExceptionFlags.IntegrationFolder,
                _ => BarcodeExceptionFlags.InputFolder
            };
            DisableResizingForLiteLicenses(enhancement_profile);

            var renderer = ImportRendererFactory.Create(JobConfiguration, _appContext.License, _logger);

            var document_pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(
                                 BatchContext.BatchRepository!, current_batch, ItemProgressFactory, input_documents, renderer,
                                 CombineFileActions.CopyToNewLocation, CancellationToken.None);

            var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
            var process_options = GetJobProcessAcquiredPagesOptions(enhancement_profile, route_barcode_exceptions_compare_flag, pattern_redaction_result_filter_factory);
            var page_action_options = new PageRangeActionOptions
            {
                BatchPageAction = BatchPageActions.Append
            };

            // The rebuilt pages are appended to the now empty document list, so they are split
            // into documents as on a first import.
            DocumentImportManager.ProcessAcquiredPages(process_options, document_pages, page_action_options,
                _appContext, _eventNotifier, CancellationToken.None, _memoryServices, _logger,
                ((BatchExtendedProperties)current_batch.ExtendedProperties!).ImageDensityDetails);

            // A snapshot named "Reloaded Batch" is added at page 0, then LockUndoHistory is called
            // on the batch.
            current_batch.AddSnapshot("Reloaded Batch", 0);
            current_batch.LockUndoHistory();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            await ViewManager.BatchChanged(BatchContext!.Batch);
            ViewManager.FocusOnMainImageIfDocumentLoadedWithoutKfi();
            if (ViewManager.ViewedPageIndex.IsBetweenMinMax(0, BatchContext.Batch.PageCount() - 1))
            {
                ProfileViewManager.SelectPageByIndex(ViewManager.ViewedPageIndex);
            }
            else
            {
                ProfileViewManager.SelectPageByIndex(0);
            }
        }
    }

    /// <summary>
    /// Insert and Replace always show the import form. For any other page action the form is shown
    /// only when importing from Edrms is enabled and the batch already has pages; otherwise the
    /// form is skipped and selection options are returned directly with Initiator None. For
    /// example, Append with Edrms disabled opens file selection at once.
    /// </summary>
    private ShowImportFileFormResult ShowImportFileForm(ShowImportFileFormOptions import_options)
    {
        var batch_pages_count = BatchContext?.Batch?.PageCount() ?? 0;
        bool return_result;
        bool can_import_from_edrms = false;
        switch (import_options.PageAction)
        {
            // Inserting or replacing pages always shows the import form
            case BatchPageActions.Insert:
            case BatchPageActions.Replace:
                return_result = true;
                break;

            default:
                can_import_from_edrms = JobUtil.ImportFromEdrmsEnabled(import_options.JobConfiguration, _appContext, _logger);
                return_result = can_import_from_edrms && batch_pages_count > 0;
                break;
        }

        if (!return_result)
        {
            // Because this result has Initiator None, a cancelled selection or failed import that
            // follows takes the default branch in Process and reports ImportFileFormCancelled.
            return new ShowImportFileFormResult
            {
                SelectImportFileOptions = new SelectImportFileOptions
                {
                    InitiatorOptions = new InitiatorOptions
                    {
                        Initiator = JobInitiators.None
                    },
                    JobConfiguration = import_options.JobConfiguration,
                    ImportFromEdrms = can_import_from_edrms,
                    PagesActionOptions = new PageRangeActionOptions
                    {
                        BatchPageAction = import_options.PageAction,
                        FirstPageNumber = import_options.StartingPageNumber
                    }
                }
            };
        }

        using var form = new Import_Form(_appContext, _logger);
        var form_params = new ImportFormParams
        {
            BatchPageCount = batch_pages_count,
            ImportPageAction = import_options.PageAction,
            JobConfiguration = import_options.JobConfiguration,
            Owner = MainWindowHandle,
            StartingPageNumber = import_options.StartingPageNumber
        };

        _logger.LogInformation("Showing Import Form");
        var result = form.ShowDialog(form_params);

        if (result.UserCancelled)
        {
            // A cancelled form carries no selection options; Process returns
            // ImportFileFormCancelled.
            return new ShowImportFileFormResult { UserCancelled = true };
        }

        // The clone of the form options lets a failed selection or import reopen the import form
        // with the same settings.
        return new ShowImportFileFormResult
        {
            SelectImportFileOptions = new SelectImportFileOptions
            {
                InitiatorOptions = new InitiatorOptions
                {
                    Initiator = JobInitiators.ImportFileForm,
                    ShowImportFileFormOptions = import_options.Clone()
                },
                JobConfiguration = import_options.JobConfiguration,
                ImportFromEdrms = result.ImportFromEdrms,
                PagesActionOptions = result.PageActionOptions
            }
        };
    }

    /// <summary>
    /// Makes the chosen job current, lets the user pick files, and on success creates a new
    /// exchange repository batch when none is loaded, recording that in IsNewBatch. A cancelled or
    /// failed selection returns false with a null out value and creates nothing.
    /// </summary>
    private bool SelectImportFile(SelectImportFileOptions import_options, [NotNullWhen(true)] out ImportFileOptions? import_file_options)
    {
        EnsureCorrectJob(import_options.JobConfiguration);

        var start_new_batch = false;

        var selected_job = import_options.JobConfiguration;

        //Get location for user to browse for a new batch (file/folder/url) appropriate to the input type selected.
        var job_default_values = new JobDefaultValues(_appContext);

        // EnsureCorrectJob has just run, so JobConfiguration here is the selected job.
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(JobConfiguration, _appContext, _logger);
        // The page count of the first document, or 0 with no batch or documents, feeds the page
        // count placeholder; the processed-date placeholder uses the current time.
        var existing_page_count = BatchContext?.Batch?.Documents?.FirstOrDefault()?.Pages?.Count ?? 0;
        placeholder_replacer
            .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(existing_page_count))
            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

        // The job's input directory, or the default one, becomes the new batch's source location
        // after placeholder expansion, but only when a batch is created below.
        var existing_folder = job_default_values.ExpandInputDirectoryOrDefault(selected_job.DefInputDirectory);
        var selection_result = ImportFileManager.SelectFileToImport(
            selected_job, _appContext, placeholder_replacer,
            import_options.ImportFromEdrms, MainWindowHandle, _logger);

        if (selection_result is { Succeeded: true, UserCancelled: false })
        {
            if (BatchContext == null)
            {
                start_new_batch = true;
                var expanded_source_location = placeholder_replacer.Replace(existing_folder);
                CreateBatchContext(Batch.CreateNew(BatchSources.ExchangeRepository, expanded_source_location, () => new BatchExtendedProperties()));
                OnBatchStart();
            }

            import_file_options = new ImportFileOptions
            {
                InitiatorOptions = import_options.InitiatorOptions,
                JobConfiguration = import_options.JobConfiguration,
                IsNewBatch = start_new_batch,
                Details = selection_result.ImportFileDetails,
                PagesActionOptions = import_options.PagesActionOptions
            };

            return true;
        }

        import_file_options = null;
        return false;
    }

    /// <summary>
    /// Adds the selected files to the batch and processes their pages at the requested position.
    /// Files imported from Edrms, or by a job that deletes files after importing, are marked as
    /// FileSources.ImportFolder, the source that CloseBatch's audit recording and folder error
    /// handling select; the others are FileSources.ImportFile.
    /// </summary>
    private async Task<ImportFileResult> ImportFile(ImportFileOptions import_file_options)
    {
        var source_action = import_file_options.Details.ImportingFromEdrms || import_file_options.JobConfiguration.DeleteFileAfterImporting
            ? FileSources.ImportFolder
            : FileSources.ImportFile;

        var input_documents = new List<InputDocument>();
        foreach (var path in import_file_options.Details.FilePaths)
        {
            ISourceDetails source_details;
            // Edrms imports keep their document references, the file name and the path; plain file
            // imports record only the original location.
            if (import_file_options.Details.ImportingFromEdrms)
            {
                source_details = new SourceDetailsIntegration
                {
                    DocumentReferences = import_file_options.Details.DocumentReferences,
                    OriginalFileName = Path.GetFileName(path),
                    SourceLocation = path
                };
            }
            else
            {
                source_details = new SourceDetailsFileSystem
                {
                    OriginalLocation = path
                };
            }
            input_documents.Add(new InputDocument
            {
                SourceFile = SourceFile.CreateNew(source_details, source_action, FileUtil.GetFileSize(path), FileUtil.GetCreationDateTime(path), null!)
            });
        }

        // The files are stored into the batch first; any result other than Ok throws an
        // IOException, which ImportFile does not catch.
        var store_result = BatchContext!.BatchRepository.StoreDocuments(BatchContext.Batch, input_documents);
        if (store_result.FileSystemResult != FileSystemResult.Ok)
        {
            //FAILED, LOG, NOTIFY USER
            throw new IOException(store_result.ErrorMessage);
        }

        var renderer = ImportRendererFactory.Create(JobConfiguration, _appContext.License, _logger);
        var document_pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(
                             BatchContext.BatchRepository!, BatchContext.Batch, ItemProgressFactory, input_documents,
                             renderer, CombineFileActions.CopyToNewLocation, CancellationToken.None);

        // Do not re-use scanning enhancements when importing, if importing pdf or mtif
        // Use manual enhancements from DTWAIN to recreate acts as if importing were a manual scanning operation
        var enhancement_profile = new EnhanceProfileConfiguration();
        var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
        var process_options = GetJobProcessAcquiredPagesOptions(enhancement_profile, BarcodeExceptionFlags.None, pattern_redaction_result_filter_factory);
        process_options.RedactionOptions = null;

        // Replace swaps one page at the first page number; other actions replace none.
        var page_action_options = new PageRangeActionOptions
        {
            FirstPageNumber = import_file_options.PagesActionOptions.FirstPageNumber,
            BatchPageAction = import_file_options.PagesActionOptions.BatchPageAction,
            ReplacePageCount = import_file_options.PagesActionOptions.BatchPageAction == BatchPageActions.Replace ? 1 : 0
        };

        DocumentImportManager.ProcessAcquiredPages(process_options, document_pages, page_action_options,
            _appContext, _eventNotifier, CancellationToken.None, _memoryServices, _logger,
            ((BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!).ImageDensityDetails);

        SaveBatch();//Update the recorded start point
        return new ImportFileResult { Succeeded = true };
    }

    /// <summary>
    /// Rolls back a file import whose rendering failed: import-file sources and their companions
    /// are put back where they came from, a batch created for this import is aborted and deleted,
    /// and an existing batch has its last change undone with redo cleared. A cancellation gives an
    /// empty error message, which Process treats as a user cancellation and shows no dialog for.
    /// </summary>
    private ImportFileResult OnDocumentRenderError(ImportFileOptions import_file_options, List<InputDocument> input_documents, Exception ex)
    {
        var source_files =
            input_documents.Where(d => d.SourceFile?.Source == FileSources.ImportFile)
                .SelectMany(d => (d.CompanionFiles ?? []).Append(d.SourceFile!))
                .Distinct()
                .ToArray();
        if (source_files.Any())
        {
            var release_batch = new ReleaseBatch(_logger);
            release_batch.AsRemainingOriginalDocuments(source_files!, this, _appContext);
        }
        if (import_file_options.IsNewBatch)
        {
            OnBatchAborted();
            DeleteLoadedBatch();
        }
        else
        {
            BatchContext!.Batch.Undo();
            BatchContext.Batch.ClearRedo();
        }

        //A null 'error_message' value here is treated as a cancellation, We need to throw for cancel
        var error_message = ex is not OperationCanceledException ? new DocumentRenderErrorMessageFormatter().Format(ex) : null;
        return new ImportFileResult { Succeeded = false, ErrorMessage = error_message ?? string.Empty };
    }

    /// <summary>
    /// Reads the folder through the import folder form and adds what it returns to the batch. The
    /// loop body ends with break, so it runs once unless it returns earlier: an unsuccessful form
    /// or an empty document list is returned as it is. A cancellation restores the source files,
    /// aborts the batch and tells the user; any other exception returns an error message built by
    /// HandleImportFolderDocumentRenderError; either way Success is false.
    /// </summary>
    private async Task<ImportFolderResult> ImportFolder(ImportFolderOptions import_folder_options, CancellationToken cancellation_token)
    {
        ImportFolderResult? result = null;
        try
        {
            while (true)
            {
                // ShowImportFolderForm is started through TaskManager.RunAsync and its result
                // awaited before anything is stored.
                result = await TaskManager.RunAsync(() => ShowImportFolderForm(import_folder_options));
                if (!result.Success)
                {
                    return result;
                }

                var input_documents = result.SourceDocuments?.ToList();
                if (!(input_documents?.Any() ?? false))
                {
                    return result;
                }

                if (BatchContext == null)
                {
                    _logger.LogDebug("Creating new batch context");
                    var folder = result.InputFolder!;
                    // A folder batch takes the folder the form returned as its source location.
                    CreateBatchContext(Batch.CreateNew(BatchSources.File, folder, () => new BatchExtendedProperties()));
                    OnBatchStart();
                }

                // The folder's files are moved into the batch (as a file import stores its files), so the
                // next read of the folder finds only new ones.
                var store_result = BatchContext.BatchRepository!.StoreDocuments(BatchContext.Batch, input_documents);
                // A store failure throws here and is turned into an error result by the general
                // catch below.
                if (store_result.FileSystemResult != FileSystemResult.Ok)
                {
                    throw new IOException(store_result.ErrorMessage);
                }

                var renderer = ImportRendererFactory.Create(JobConfiguration, _appContext.License, _logger);
                var document_pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(
                                     BatchContext.BatchRepository!, BatchContext.Batch, ItemProgressFactory, input_documents,
                                     renderer, CombineFileActions.CopyToNewLocation, cancellation_token);

                var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
                // The folder form supplies the enhancement profile, and IntegrationFolder is the
                // flag checked against the job's barcode routing settings.
                var process_options = GetJobProcessAcquiredPagesOptions(result.EnhancementProfile!, BarcodeExceptionFlags.IntegrationFolder, pattern_redaction_result_filter_factory);
                var page_action_options = new PageRangeActionOptions
                {
                    BatchPageAction = BatchPageActions.Append
                };

                DocumentImportManager.ProcessAcquiredPages(process_options, document_pages, page_action_options,
                    _appContext, _eventNotifier, CancellationToken.None, _memoryServices, _logger,
                    ((BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!).ImageDensityDetails);

                break;
            }
        }
        catch (OperationCanceledException)
        {
            OnImportFolderDocumentRenderCancellation(result?.SourceDocuments ?? []);
            NotifyUserAboutFolderImportCancellation();
            return result with { Success = false };
        }
        catch (Exception ex)
        {
            return result with { Success = false, ErrorMessage = HandleImportFolderDocumentRenderError(import_folder_options, result?.SourceDocuments ?? [], result!.ErrorsFolder!, ex) };
        }

        SaveBatch();//Update the recorded start point
        return result;
    }

    /// <summary>
    /// True for the three file system results that mean a file was in use or absent.
    /// </summary>
    private static bool FileWasInUseOrMissing(FileSystemResult result) =>
        result == FileSystemResult.FileInUse ||
        result == FileSystemResult.FileNotExists ||
        result == FileSystemResult.NoFilesExist;

    /// <summary>
    /// Puts import-folder source files and their companions back where they came from, then runs
    /// the batch abort hook; the batch itself is not deleted here.
    /// </summary>
    private void OnImportFolderDocumentRenderCancellation(List<InputDocument> input_documents)
    {
        var source_files =
            input_documents.Where(d => d.SourceFile?.Source == FileSources.ImportFolder)
                .SelectMany(d => (d.CompanionFiles ?? []).Append(d.SourceFile!))
                .Distinct()
                .ToArray();
        if (source_files.Any())
        {
            var release_batch = new ReleaseBatch(_logger);
            release_batch.AsRemainingOriginalDocuments(source_files!, this, _appContext);
        }
        OnBatchAborted();
    }

    private static void NotifyUserAboutFolderImportCancellation()
    {
        // Two paragraphs: the cancellation, then that documents went back to the import folder.
        var message = new List<string> { "Import from folder was cancelled." };
        message.Add("Any documents have been restored to the Job's import folder");

        LoggingNotification.LogInformationAndShowUser(string.Join("\n\n", message), "Import Folder Cancelled");
    }

    /// <summary>
    /// Disposes of the files from a failed folder import and returns the formatted error message.
    /// When the form prompts for each file, the user is present, so files are restored to their
    /// origin; otherwise all of them are copied to the errors folder, the returned sequence is
    /// enumerated with ToArray and discarded, and the batch abort hook runs in both cases.
    /// </summary>
    private string HandleImportFolderDocumentRenderError(ImportFolderOptions import_options, List<InputDocument> input_documents, string errors_folder, Exception ex)
    {
        var source_files =
            input_documents.Where(d => d.SourceFile?.Source == FileSources.ImportFolder)
                .SelectMany(d => (d.CompanionFiles ?? []).Append(d.SourceFile!))
                .Distinct()
                .ToArray();
        if (source_files.Any())
        {
            if (import_options.PromptForNextFile)
            {
                // Context is fully interactive so restore what we can, and leave unsupported files in exceptions folder.
                var release_batch = new ReleaseBatch(_logger);
                release_batch.AsRemainingOriginalDocuments(source_files!, this, _appContext);
            }
            else
            {
                // Context is automation driven, all we can do is move everything to exceptions folder and allow user to deal with them.
                _ = DocumentOutputManager.CopyDocumentsToExceptionsFolder(errors_folder, source_files!, _logger).ToArray();
            }
        }
        OnBatchAborted();

        return new DocumentRenderErrorMessageFormatter().Format(ex);
    }

    /// <summary>
    /// Builds the failure message with a restore sentence or an errors-folder sentence to match how
    /// the files were handled. It is shown at once when the form prompts for files or sub folders;
    /// otherwise it is logged and queued in the folder context with its time, for Process to report
    /// together after the session.
    /// </summary>
    private static void NotifyUserAboutFolderImportFailure(ImportFolderContext import_folder_context, ImportFolderOptions import_options, string errors_folder, string error_message, ILogger logger)
    {
        var pre_error_text_messages = new List<string> { "Error whilst importing from folder." };
        if (import_options.PromptForNextFile)
        {
            pre_error_text_messages.Add("Any selected documents have been restored to their original location.");
        }
        else
        {
            pre_error_text_messages.Add($"Any selected documents have been move to the errors folder '{errors_folder}'");
        }
        pre_error_text_messages.Add("Error Description - " + error_message);
        //CI 360527: Don't notify the user if they explicitly chose not to handle errors themselves.
        var notification = string.Join("\n\n", pre_error_text_messages);
        if (import_options.PromptForNextFile || import_options.PromptForSubFolder)
        {
            LoggingNotification.LogWarningAndShowUser(notification, "Import Folder Failed");
        }
        else
        {
            logger.LogWarning("{NOTIFICATION}", notification);
            import_folder_context.UnreportedErrors.Add(new ImportFolderError { Description = notification, Occurred = DateTimeOffset.Now });
        }
    }

    /// <summary>
    /// Scans with the given profile and adds the result to the batch. A scanner failure without an
    /// image shows the scanner problem message; a cancelled scan returns quietly. A new scanner
    /// batch is only created after a usable scan. The scan image becomes the pages' TIFF source,
    /// while a copy passed through footer removal is kept as each document's overlaid image. Any
    /// exception is logged and its message shown, and the result reports Success false.
    /// </summary>
    private async Task<ScanDocumentsResult> ScanDocuments(ScanBatchOptions scan_params)
    {
        string? failure_reason = null;

        try
        {
            EnsureCorrectJob(scan_params.JobConfiguration);

            var start_new_batch = false;

            var job_configuration = JobConfiguration;
            var scan_profile = scan_params.ScanProfile;
            var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_configuration, _appContext, _logger);

            //Check if AutoSharpness is allowed on this scan
            var ean13_flag_set = (job_configuration.BarcodeTypes & BarcodeTypeFlags.Ean13) != 0;
            var auto_sharpness_allowed = !ean13_flag_set;

            // #OMG-136357: A previous commit chose to split the call of first/next page from twain start,
            // but this causes issues with automation (automation sets twain modality to disabled).
            // Tracked in OMG-136441, #OMG-140081.
            var scan_result =
                await TaskManager.RunAsync(() => Platform.FileScanManager.StartScanning(
                    SimpleNativeWindow.FromHandleOrNull(scan_params.OwnerHandle), scan_profile, job_configuration, scan_params.PagesToScan,
                    placeholder_replacer, _appContext, auto_sharpness_allowed, _logger));

            // If the scan returned no success, no cancel, no image. Then DTWAIN, Scanner is broken...
            if (scan_result is { Success: false, ScanCancelled: false, ResultImage: null })
            {
                Display_DtwainProblem();
                return new ScanDocumentsResult { Success = false };
            }

            // Cancel expected, move on.
            if (scan_result is { Success: true, ScanCancelled: true })
            {
                return new ScanDocumentsResult { Success = false };
            }

            // A scan into an empty viewer starts its batch here, as a file selection does; a failed
            // or cancelled scan never leaves an empty batch behind.
            if (BatchContext == null)
            {
                start_new_batch = true;
                var scan_input_folder = placeholder_replacer.Replace(new JobDefaultValues(_appContext).ExpandInputDirectoryOrDefault(job_configuration.DefInputDirectory));
                CreateBatchContext(Batch.CreateNew(BatchSources.Scanner, scan_input_folder, () => new BatchExtendedProperties()));
                OnBatchStart();
            }

            IPlaceholderReplacer replacePlaceholder;
            // Form fields from a demarcation sheet feed the placeholder replacer used during page
            // processing; without a sheet a replacer that changes nothing is used.
            if (scan_result.DemarcationSheetInfo != null)
            {
                placeholder_replacer.SetFormFieldsDictionary(scan_result.DemarcationSheetInfo!);
                replacePlaceholder = placeholder_replacer;
            }
            else
            {
                replacePlaceholder = new NoOpPlaceholderReplacer();
            }

            // Transform event texts are expanded with the job placeholders and returned to the
            // caller.
            var transform_events = scan_result.TransformEvents.Select(text => placeholder_replacer.Replace(text)).ToList();

            var enhancement_profile = job_configuration.CurrentScanningEnhancementProfile() ?? new NoEnhanceProfileConfiguration();
            DisableResizingForLiteLicenses(enhancement_profile);

            var footersProfile = job_configuration.FootersProfile ?? new NoProfileConfiguration();
            // The Footers flag is added only for a header/footer profile that both uses zone
            // exceptions and fails when a header or footer is missing.
            var header_exception_flag = footersProfile is HeaderFootersProfileConfiguration header_footers_profile && header_footers_profile.UseZoneExceptions && header_footers_profile.FailIfMissingHeaderFooter ?
                BarcodeExceptionFlags.Footers :
                BarcodeExceptionFlags.None;
            // Scans with a demarcation sheet are compared as DemarcationSheet, others as
            // InputFolder, and the footer flag is combined with that.
            var scan_barcode_exceptions_compare_flag = scan_result.DemarcationSheetInfo == null ?
                BarcodeExceptionFlags.InputFolder :
                BarcodeExceptionFlags.DemarcationSheet;
            var route_barcode_exceptions_compare_flag = scan_barcode_exceptions_compare_flag
                | header_exception_flag;

            //Get the scanned MultiFrame image back from the scanning process
            var image_with_overlay = (Bitmap)scan_result.ResultImage!.Clone(new Rectangle(0, 0, scan_result.ResultImage.Width, scan_result.ResultImage.Height), scan_result.ResultImage.PixelFormat);
            using var image_without_overlay = (Image)image_with_overlay.Clone();
            // The TIFF stream written from this copy is the input harvested into pages below.
            var image_as_mem_stream = ImageToolkit.WriteImageAsMemoryStream(image_without_overlay, ImageFormat.Tiff);
            var encoded_image_with_overlay = Footer.RemoveFooterFromBitmapRefactored(image_with_overlay);

            var input_document = new InputDocument { MemoryStream = image_as_mem_stream, ScannedPageInfos = scan_result.PageInfos };
            var renderer = ImportRendererFactory.CreateForMemoryStreamTif(job_configuration, _appContext.License, _logger);
            var document_pages = await PageHarvester.HarvestPagesFromInputDocument(
                                 BatchContext!.BatchRepository!, BatchContext.Batch, ItemProgressFactory, input_document,
                                 renderer);

            // Update the page scan source information.
            var input_document_mappings = input_document.InputDocumentToDocumentPageMappings;
            // Each harvested page gets the scan information recorded for its source document and
            // the scan source; CloseBatch checks ScanSource to refuse releasing such batches as
            // the original files.
            document_pages.ForEach(page =>
            {
                page.ScannedPageInfo = input_document_mappings[page.SourceDocument!];
                page.ScanSource = scan_result.ScanSource;
            });

            var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
            // Processing factories are applied to the pages before ProcessAcquiredPages runs on
            // them.
            DocumentImportManager.ApplyProcessingFactories(document_pages);
            // The scan options differ from GetJobProcessAcquiredPagesOptions: each new document's
            // extended properties carry the overlaid image, detection methods come from the scan
            // result, and output is TIFF. Both missing-barcode failures apply when the route flags
            // contain InputFolder and not Barcodes, without consulting the job's barcode routing
            // settings.
            var process_options = new ProcessAcquiredPagesOptions
            {
                BatchContext = BatchContext,
                DocumentDetectionMethods = scan_result.DocumentDetectionMethods,
                FixedPageCount = job_configuration.FixedPageCount,
                ExtendedPropertiesCreator = () => new DocumentExtendedProperties { OverlaidImage = encoded_image_with_overlay },
                SeparatorPageSearchAreaPercent = job_configuration.SeparatorPageSearchArea,
                SeparatorPageWhitePercentLimit = Convert.ToDouble(job_configuration.SeparatorPageWhitePercent) / 100.0,
                GetBatchBarcodeSearchOptions = image_area => GetJobBatchBarcodeSearchOptions(job_configuration, image_area, _logger),
                BatchHeaderMasks = BarcodeMasksFactory.CreateBatchHeaderBarcodeMasks(job_configuration),
                DocumentBarcodeMasks = BarcodeMasksFactory.CreateDocumentBarcodeMasks(job_configuration),
                DemarcationSheetCancel = scan_result.DemarcationSheetCancel,
                DemarcationSheetReScan = scan_result.DemarcationSheetReScan,
                FailIfFirstPageIsMissingBatchHeaderBarcode = scan_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None && !route_barcode_exceptions_compare_flag.HasFlag(BarcodeExceptionFlags.Barcodes) && route_barcode_exceptions_compare_flag.HasFlag(BarcodeExceptionFlags.InputFolder),
                FailIfMissingExpectedDocumentBarcode = scan_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None && !route_barcode_exceptions_compare_flag.HasFlag(BarcodeExceptionFlags.Barcodes) && route_barcode_exceptions_compare_flag.HasFlag(BarcodeExceptionFlags.InputFolder),
                EnhancementProfile = enhancement_profile,
                BitmapRenderSaveOptions = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job_configuration, ImageXFormat.Tiff),
                ItemProgressFactory = ItemProgressFactory,
                RedactionOptions = CreateImportRedactionOptions(job_configuration),
                PatternRedactionResultFilterFactory = pattern_redaction_result_filter_factory,
                UseImageCleanupForOcr = job_configuration.UseImageCleanupForOcr
            };

            // The pages go in at the requested position; Replace swaps one page, other actions
            // replace none.
            var page_range_action_options = new PageRangeActionOptions
            {
                FirstPageNumber = scan_params.PagesActionOptions.FirstPageNumber,
                BatchPageAction = scan_params.PagesActionOptions.BatchPageAction,
                ReplacePageCount = scan_params.PagesActionOptions.BatchPageAction == BatchPageActions.Replace ? 1 : 0
            };
            var build = DocumentImportManager.ProcessAcquiredPages(
                process_options, document_pages, page_range_action_options, _appContext, _eventNotifier,
                CancellationToken.None, _memoryServices, _logger,
                ((BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!).ImageDensityDetails,
                replacePlaceholder);

            SaveBatch();//Update the recorded start point

            return new ScanDocumentsResult
            {
                Success = true,
                PagesInsertedAtIndex = build.InsertedAtIndex,
                TransformEvents = transform_events
            };
        }
        catch (Exception ex)
        {
            failure_reason = ex.Message; //This may be set by validation of some file upload/url stuff
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            // The finally block shows the scanner problem with the exception's message only when
            // the catch recorded one; successful returns and the early returns above leave it
            // null.
            if (failure_reason != null)
            {
                Display_DtwainProblem(failure_reason);
            }
        }

        return new ScanDocumentsResult { Success = false };
    }

    /// <summary>
    /// Shows the output settings dialog prefilled with the job's output directory (the default
    /// directory when it is empty, then placeholders expanded), base filename and base number, and
    /// returns what the dialog returns. Any exception is logged and gives null, which Process
    /// treats as no answer.
    /// </summary>
    private UserPromptedJobOutputValues? PromptForOutputSettings()
    {
        var job_configuration = JobConfiguration;
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_configuration, _appContext, _logger);
        try
        {
            using var form = new JobOutputSettings_Form(_appContext, _logger);
            _logger.LogInformation("Showing Job Output Settings Form");
            try
            {
                var unparsed_output_directory = job_configuration.DefOutputDirectory;
                var job_default_values = new JobDefaultValues(_appContext);
                unparsed_output_directory = job_default_values.ExpandOutputDirectoryOrDefault(unparsed_output_directory);

                var directory = placeholder_replacer.Replace(unparsed_output_directory);
                var base_filename = job_configuration.ImageBaseFilename;
                var base_number = job_configuration.ImageBaseNumber;
                return form.ShowDialog(job_configuration, MainWindowHandle, directory, base_filename, base_number);
            }
            finally
            {
                _logger.LogInformation("Job Output Settings Form Closed");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null;
        }
    }

    /// <summary>
    /// Asks repeatedly for the pages per document, starting from the job's current value. Text that
    /// int.TryParse accepts is returned at once with no range check, empty text returns null, and
    /// anything else shows a warning and asks again; "abc" warns, "4" returns 4, "" returns null.
    /// </summary>
    private int? PromptForFixedPageCount()
    {
        try
        {
            while (true)
            {
                var text = $"{JobConfiguration.FixedPageCount}";
                InputBox_Dialog.InputBox("How many pages per document?", "Fixed Page Count", ref text, MainWindowHandle);
                if (int.TryParse(text, out var one_based_fixed_page_count))
                {
                    return one_based_fixed_page_count;
                }

                if (string.IsNullOrEmpty(text))
                {
                    break;
                }

                LoggingNotification.LogWarningAndShowUser("Please enter a whole numeric value only", "Invalid value");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return null;
    }

    /// <summary>
    /// Builds the output state list for one document, or returns null after reporting an error
    /// through the view manager. The first state gets a new Guid, the original import file, and the
    /// index and zone exception files of the likely input document or else the batch's primary one.
    /// CombineDocuments wins over the integration type; otherwise the type name is compared
    /// case-insensitively in the current culture with the built-in names, then looked up among
    /// connectors and plugins.
    /// </summary>
    private List<DocumentOutputState>? DetermineTargets(BatchDocument document)
    {
        var likely_input_document = document.LikelyInputDocumentOrNull() ?? BatchContext!.Batch.PrimaryInputDocument;
        var document_output_state = new DocumentOutputState
        {
            Guid = Guid.NewGuid(),
            OriginalSourceDocument = document.GetOriginalImportFileOrNull(),
            SourceIndexFile = likely_input_document?.IndexFile,
            ZoneExceptionsFile = likely_input_document?.ZoneExceptionsFile,
        };

        var document_output_states = new List<DocumentOutputState> { document_output_state };

        if (JobConfiguration.CombineDocuments)
        {
            // "None", "Append" and "Prepend" all write to a folder and differ only in the file
            // mode: create, append or prepend.
            document_output_state.Target = DocumentOutputTargets.DocumentCombine;
        }
        else if (string.Equals(JobConfiguration.IntegrationType, "None", StringComparison.CurrentCultureIgnoreCase))
        {
            document_output_state.Target = DocumentOutputTargets.Folder;
            document_output_state.FileMode = OutputFileMode.Create;
        }
        else if (string.Equals(JobConfiguration.IntegrationType, "Append", StringComparison.CurrentCultureIgnoreCase))
        {
            document_output_state.Target = DocumentOutputTargets.Folder;
            document_output_state.FileMode = OutputFileMode.Append;
        }
        else if (string.Equals(JobConfiguration.IntegrationType, "Prepend", StringComparison.CurrentCultureIgnoreCase))
        {
            document_output_state.Target = DocumentOutputTargets.Folder;
            document_output_state.FileMode = OutputFileMode.Prepend;
        }
        else if (string.Equals(JobConfiguration.IntegrationType, "Email", StringComparison.CurrentCultureIgnoreCase))
        {
            document_output_state.Target = DocumentOutputTargets.Email;
        }
        else if (string.Equals(JobConfiguration.IntegrationType, "Forms Recognition", StringComparison.CurrentCultureIgnoreCase))
        {
            document_output_state.Target = DocumentOutputTargets.ImageNow;
        }
        // Default KfiConfiguration backwards compatibility check
        else if (string.Equals(JobConfiguration.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase))
        {
            // Default KFI specified means send output to named KFI using the (default) KfiFilePath property.
            document_output_state.Target = DocumentOutputTargets.Kfi;
            // The configured Kfi is looked up by Uid; if it is absent the document gets no
            // targets, and DetermineTargets stops assigning targets to the remaining documents.
            var target_kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(JobConfiguration.Kfi.Uid);
            if (target_kfi == null)
            {
                ViewManager.DetermineTargetError($"Could not find target KFI '{JobConfiguration.Kfi.Name}'.");
                return null;
            }

            ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(_appContext.AppConfig, target_kfi, _logger);
            document_output_state.DiscardDocument = target_kfi.DiscardKfiOutputImage;
            if (JobConfiguration.SaveImageTwice)
            {
                // Saving the image twice adds a second Kfi state with KfiOutputFileNumber 2, whose
                // discard flag comes from the second Kfi and defaults to false; that Kfi also has
                // to exist in the configuration.
                var target_kfi2 = KfiProfileCore.DetermineSecondKfiTarget(target_kfi);
                if (!_appContext.AppConfig.Kfis.ContainsUid(target_kfi2.Uid))
                {
                    ViewManager.DetermineTargetError($"Could not find target KFI '{target_kfi2.Name}' for second output.");
                    return null;
                }

                var document_output_state_second = new DocumentOutputState
                {
                    Guid = Guid.NewGuid(),
                    Target = DocumentOutputTargets.Kfi,
                    KfiOutputFileNumber = 2,
                    DiscardDocument = _appContext.AppConfig.Kfis.ItemOrNullByUid(target_kfi2.Uid)?.DiscardKfiOutputImage ?? false
                };
                document_output_states.Add(document_output_state_second);
            }
        }
        else if (_appContext.Integrations.Connectors.ContainsId(JobConfiguration.IntegrationType))
        {
            var value = _appContext.Integrations.Connectors[JobConfiguration.IntegrationType];
            // A connector or plugin is only accepted when it supports job output; otherwise the
            // same null result stops target assignment.
            if (!value.SupportsOutputDocument)
            {
                ViewManager.DetermineTargetError($"Connector '{value.DisplayName}' does not support Job output document action.");
                return null;
            }

            document_output_state.Target = DocumentOutputTargets.Connector;
        }
        else if (_appContext.Integrations.Plugins.ContainsId(JobConfiguration.IntegrationType))
        {
            var value = _appContext.Integrations.Plugins[JobConfiguration.IntegrationType];
            if (!value.SupportsJobOutput)
            {
                ViewManager.DetermineTargetError($"Plugin '{value.DisplayName}' does not support Job output document action.");
                return null;
            }

            document_output_state.Target = DocumentOutputTargets.Plugin;
        }
        else
        {
            ViewManager.DetermineTargetError($"Could not find integration type '{JobConfiguration.IntegrationType}'");
            return null;
        }

        return document_output_states;
    }

    /// <summary>
    /// The same instance changes nothing. The same Uid while a batch is loaded counts as an edit of
    /// the active job: the new object is adopted and only the title and reference checks are
    /// refreshed. Anything else, including the same Uid with no batch, starts a new job, which
    /// drops the folder context and runs OnJobStart.
    /// </summary>
    private void EnsureCorrectJob(JobConfiguration selected_job)
    {
        if (ReferenceEquals(selected_job, JobConfiguration))
        {
            return;
        }

        if (string.Equals(selected_job.Meta.Uid, JobConfiguration?.Meta.Uid) && BatchContext is not null)
        {
            JobConfiguration = selected_job;
            OnActiveJobModified();
            return;
        }

        JobConfiguration = selected_job;
        ImportFolderContext = null;
        OnJobStart();
    }

    /// <summary>
    /// Prepares state for a newly chosen job: title, reference validation, a zero processed count,
    /// the default Kfi when it resets per job, and cleared job-level reuse values. Documents
    /// already loaded lose their output states so DetermineNextAction assigns targets again under
    /// the new job.
    /// </summary>
    private void OnJobStart()
    {
        _logger.LogInformation("On Job Start");
        ViewManager.SetMainWindowTitleSuffix(JobConfiguration.Name);

        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, JobConfiguration, _logger);

        ProfiledDocumentCount = 0;
        if (JobConfiguration.ResetDefaultKfiWhen == ResetDefaultKfiEvents.Job)
        {
            JobQueries.ResetJobToDefaultKfi(JobConfiguration, _logger);
        }

        KfiSessions.ClearReuseValues(JobEvents.Job);
        KfiSessions.ResetOdbcLookupWasRebuilt();

        if (BatchContext?.Batch?.Documents?.Any() == true)
        {
            _logger.LogInformation("Resetting output targets on documents");
            // Need to re-write output target states as they may point to buttons that no
            // longer exist after changing job.
            ResetDocumentOutputTargets();
        }
    }

    /// <summary>
    /// Clearing OutputStates is what makes DetermineNextAction return DetermineTargets for these
    /// documents.
    /// </summary>
    private void ResetDocumentOutputTargets()
    {
        foreach (var doc in BatchContext!.Batch.Documents)
        {
            if (doc.ExtendedProperties is DocumentExtendedProperties extended_properties)
            {
                extended_properties.OutputStates = null;
                extended_properties.DocumentOutputManagers = null;
            }
        }
    }

    private void OnActiveJobModified()
    {
        _logger.LogInformation("Active Job was modified");
        ViewManager.SetMainWindowTitleSuffix(JobConfiguration.Name);
        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, JobConfiguration, _logger);
    }

    /// <summary>
    /// Every batch is stored under the Batches folder of the common data folder, and the repository
    /// is initialised for the batch before any files are stored into it.
    /// </summary>
    private void CreateBatchContext(Batch batch)
    {
        BatchContext = new BatchContext
        {
            Batch = batch,
            BatchRepository = new LocalBatchRepository(PathUtil.Combine(_appContext.CommonDataFolder, "Batches"), _logger)
        };
        BatchContext.BatchRepository.Initialise(BatchContext.Batch);
    }

    /// <summary>
    /// Runs right after CreateBatchContext, since it reads the new batch's Guid. It sets the title,
    /// resets the job's batch document IDs, resets the default Kfi when configured per batch and
    /// clears batch-level reuse values. Local and server identifiers are then combined: a server ID
    /// with no local identifiers creates an identifier with an empty prefix and no suffix, and a
    /// batch with neither gets a null Id.
    /// </summary>
    private void OnBatchStart()
    {
        _logger.LogInformation("On Batch Start: Guid={batch_guid}", BatchContext!.Batch.Guid);
        ViewManager.SetMainWindowTitleSuffix(JobConfiguration.Name);
        JobUtil.ResetJobBatchDocIDs(JobConfiguration, _logger); //#GH-1759 Reset Doc ID too

        if (JobConfiguration.ResetDefaultKfiWhen == ResetDefaultKfiEvents.Batch)
        {
            JobQueries.ResetJobToDefaultKfi(JobConfiguration, _logger);
        }

        KfiSessions.ClearReuseValues(JobEvents.Batch);

        // If using a batch value from job (at start of batch), or server generated batch counter then get it
        var batch_identifiers = GetNextLocalBatchIdentifierOrNull();
        var serverGeneratedBatchIdentifiersOrNull = GetServerGeneratedBatchIdentifiersOrNull();
        if (!string.IsNullOrEmpty(serverGeneratedBatchIdentifiersOrNull))
        {
            batch_identifiers ??= new BatchIdentifiers { IncrementingSuffix = null, Prefix = string.Empty };
            batch_identifiers.ServerAllocatedId = serverGeneratedBatchIdentifiersOrNull;
        }
        BatchContext.Batch.Id = batch_identifiers;
    }

    /// <summary>
    /// The job's own setting is checked first; the application-wide Job setting is used only when
    /// the job itself does not use Job identifiers, so a job-level source that gives no suffix
    /// returns null without falling back. The application path expands its prefix with session
    /// placeholders instead of the job's.
    /// </summary>
    private BatchIdentifiers? GetNextLocalBatchIdentifierOrNull()
    {
        var job_configuration = JobConfiguration;
        // Set IDs related to batch start. DocumentId is done on document start
        // NOTE: Setting Job ID means reEF and OTP Server jobs will have doc title based on Local ID not the server generated ID
        if (job_configuration.BatchIdentifierSource == BatchIdentifierSources.Job)
        {
            var incrementing_suffix = IdentifiersManager.GetNextBatchIdentifier(new JobOrRoute(job_configuration), _appContext, _globalCounters, _logger);

            if (incrementing_suffix != null)
            {
                var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_configuration, _appContext, _logger);
                placeholder_replacer.RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

                return new BatchIdentifiers
                {
                    Prefix = placeholder_replacer.Replace(job_configuration.BatchPrefix),
                    IncrementingSuffix = incrementing_suffix
                };
            }
        }
        else if (_appContext.AppConfig.BatchIdentifierSource == BatchIdentifierSources.Job)
        {
            var incrementing_suffix = IdentifiersManager.GetNextBatchIdentifier(new JobOrRoute(job_configuration), _appContext, _globalCounters, _logger);

            if (incrementing_suffix != null)
            {
                var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext),
                    ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger);
                placeholder_replacer.RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));
                return new BatchIdentifiers
                {
                    Prefix = placeholder_replacer.Replace(_appContext.AppConfig.BatchPrefix),
                    IncrementingSuffix = incrementing_suffix
                };
            }
        }

        return null;
    }

    /// <summary>
    /// Like the local identifier, the server counter comes from the job's setting first and the
    /// application setting second, and yields null when neither uses the server.
    /// </summary>
    private string? GetServerGeneratedBatchIdentifiersOrNull()
    {
        var job_configuration = JobConfiguration;
        // Server Counter required?
        if (job_configuration.BatchIdentifierSource == BatchIdentifierSources.Server)
        {
            return GetBatchIdentifierFromCounterOrNull(job_configuration.ServerBatchIdCounterName);
        }

        if (_appContext.AppConfig.BatchIdentifierSource == BatchIdentifierSources.Server)
        {
            return GetBatchIdentifierFromCounterOrNull(_appContext.AppConfig.ServerBatchIdCounterName);
        }

        return null;
    }

    /// <summary>
    /// An empty counter name logs a warning and gives null; otherwise the counter service is asked
    /// for a value tied to the batch's Guid.
    /// </summary>
    private string? GetBatchIdentifierFromCounterOrNull(string counter_name)
    {
        if (string.IsNullOrEmpty(counter_name))
        {
            _logger.LogWarning("Can't get the batch ID counter value for job '{job_configuration.Name:l}' because no counters are specified", JobConfiguration.Name);
            return null;
        }

        return _appContext.IdCounterService.GetIDCounterValue(counter_name, BatchContext!.Batch.Guid);
    }

    /// <summary>
    /// Logs the cancelled batch and clears the window title suffix.
    /// </summary>
    private void OnBatchCancelled()
    {
        _logger.LogInformation("On Batch Cancelled: Guid={batch_guid}", BatchContext!.Batch.Guid);
        ViewManager.SetMainWindowTitleSuffix(string.Empty);
    }

    /// <summary>
    /// Collects the distinct Kfi Uids, compared ignoring case, that completed documents actually
    /// wrote to, increments each Kfi's batch-completion settings once, warns about Uids no longer
    /// configured, then clears document references.
    /// </summary>
    private void OnBatchCompleted()
    {
        _logger.LogInformation("On Batch Completed: Guid={batch_guid}", BatchContext!.Batch.Guid);
        ViewManager.SetMainWindowTitleSuffix(string.Empty);

        var all_kfis_used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var result in BatchContext.Batch.CompletedDocuments)
        {
            if (result.Document.ExtendedProperties is DocumentExtendedProperties extended_properties)
            {
                foreach (var output_states in extended_properties.OutputStates)
                {
                    if (output_states.Target == DocumentOutputTargets.Kfi && output_states.OutputResult?.KfiReference != null)
                    {
                        all_kfis_used.Add(output_states.OutputResult.KfiReference.Uid);
                    }
                }
            }
        }

        foreach (var uid in all_kfis_used)
        {
            var kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(uid);
            if (kfi is not null)
            {
                KfiManager.IncrementSettingsOnBatchCompletion(kfi);
            }
            else
            {
                _logger.LogWarning("Cannot increment settings after batch completion, KFI uid '{uid}' not found", uid);
            }
        }

        _appContext.ClearDocumentReferences();
    }

    /// <summary>
    /// The counterpart of OnBatchStart for a batch that ends without completed documents: it
    /// decrements the job's batch identifiers, resets its batch document IDs and clears document
    /// references.
    /// </summary>
    private void OnBatchAborted()
    {
        _logger.LogInformation("On Batch Aborted: Guid={batch_guid}", BatchContext!.Batch.Guid);
        ViewManager.SetMainWindowTitleSuffix(string.Empty);

        _logger.LogInformation("Decrementing batch identifiers");
        IdentifiersManager.DecrementBatchIdentifiers(new JobOrRoute(JobConfiguration), _appContext, _logger);
        JobUtil.ResetJobBatchDocIDs(JobConfiguration, _logger);

        _appContext.ClearDocumentReferences();
    }

    /// <summary>
    /// Called once per document, when profiling of it first starts: it zeroes the keystroke counter
    /// and resets the default Kfi when configured per document. The identifiers are allocated here,
    /// so every document started consumes global and daily document numbers and a server ID.
    /// </summary>
    private void OnDocumentStarted(BatchDocument document)
    {
        _logger.LogInformation("On Document Started: Guid={doc_guid}", document.Guid);
        _appContext.KeystrokesCounter = 0;

        if (JobConfiguration.ResetDefaultKfiWhen == ResetDefaultKfiEvents.Document)
        {
            JobQueries.ResetJobToDefaultKfi(JobConfiguration, _logger);
        }

        // Reset the base filename if required
        // #PQM-293 - Reset base file name when required
        if (JobConfiguration.UseDateAsBaseFileName)
        {
            // With date-based filenames the base filename is today's "yyyyMMdd_" string; when it
            // differs from the stored one, the day has changed, so the filename is replaced and
            // the base number restarts at 1, while documents on the same day keep counting.
            string job_base_file_name = JobConfiguration.ImageBaseFilename;
            string current_date = DateTime.Now.ToString("yyyyMMdd") + "_";
            if (!string.Equals(job_base_file_name, current_date))
            {
                _logger.LogDebug("Base file name date has changed, resetting base number to 1");
                JobConfiguration.ImageBaseNumber = 1;
                JobConfiguration.ImageBaseFilename = current_date;
            }
        }

        document.Id = new DocumentIdentifiers
        {
            BatchDocumentId = DocumentIdentifierValueOnly.FromStringOrNull(JobConfiguration.BatchHeaderLastBatchDocId),
            GlobalDocumentId = IdentifiersManager.GetNextDocumentIdentifier(_appContext, _globalCounters),
            GlobalDocumentIdForDay = IdentifiersManager.GetNextDailyDocumentIdentifier(_appContext, _globalCounters),
            ServerAllocatedId = _appContext.IdCounterService.GetDocIDCounterValue(_appContext.AppConfig, JobConfiguration, document.Guid)
        };
    }

    /// <summary>
    /// Counts the document, increments the image base number and advances the batch header document
    /// ID, then increments each distinct Kfi this document wrote to and copies the session values
    /// into the Kfis.
    /// </summary>
    private void OnDocumentCompleted(BatchDocument document)
    {
        _logger.LogInformation("On Document Completed: Guid={doc_guid}", document.Guid);

        ProfiledDocumentCount++;
        JobUtil.IncrementImageBaseNumber(JobConfiguration, _logger);

        // Increment DocBatchHeader settings and put into job config
        var digit_count = JobConfiguration.BatchHeaderLastBatchDocId?.Length ?? 0;
        if (int.TryParse(JobConfiguration.BatchHeaderLastBatchDocId, out var batch_header_id))
        {
            batch_header_id++;
        }
        else
        {
            batch_header_id = 1;
        }
        JobConfiguration.BatchHeaderLastBatchDocId = batch_header_id.ToString(new string('0', digit_count));

        // Notify the target KFIs that the document is complete.
        var all_kfis_used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Update Kfi Statistics on Document completion
        var extended_properties = (DocumentExtendedProperties)document.ExtendedProperties!;
        foreach (var output_states in extended_properties.OutputStates)
        {
            // Record the document count for each KFI used
            if (output_states.Target == DocumentOutputTargets.Kfi && output_states.OutputResult?.KfiReference != null)
            {
                all_kfis_used.Add(output_states.OutputResult.KfiReference.Uid);
            }
        }

        foreach (var uid in all_kfis_used)
        {
            var kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(uid);
            if (kfi is not null)
            {
                KfiManager.IncrementSettingsOnDocumentCompletion(kfi);
            }
            else
            {
                _logger.LogWarning("Cannot update KFI settings after document completion, uid '{uid}' not found", uid);
            }
        }

        KfiManager.CopySessionValuesToKfis(_appContext, KfiSessions, _appContext.AppConfig.Kfis, _logger);
    }

    /// <summary>
    /// A job cascades when its cascaded job name is neither empty nor "(none)", compared ignoring
    /// case.
    /// </summary>
    private static bool JobUsesCascading(JobConfiguration job_configuration)
    {
        return !string.IsNullOrEmpty(job_configuration.CascadedJob.Name) && !string.Equals(job_configuration.CascadedJob.Name, "(none)", StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Splits the batch into documents again using the current job settings. A snapshot at the
    /// viewed page is taken first; every page's separator is reset to NotSeparator, the documents
    /// are cleared and all pages are appended again with a no-op enhancement profile and no barcode
    /// exception flag. Any exception undoes the batch to the snapshot and returns false, as does a
    /// missing batch.
    /// </summary>
    private bool ReDetectDocumentSeparations()
    {
        var batch = BatchContext?.Batch;
        if (batch != null)
        {
            var snapshot = batch.AddSnapshot("Re-detecting document separations", ViewManager.ViewedPageIndex);
            try
            {
                var dummy_enhancement_profile = new EnhanceProfileConfiguration { Name = "(no-op)" };
                var document_pages = BatchContext.Batch.Pages().ToList();
                document_pages.ForEach(page =>
                                           page.SetAutoSelectedSeparatorType(DocumentSeparators.NotSeparator));

                BatchContext.Batch.Documents.Clear();

                var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
                var process_options = GetJobProcessAcquiredPagesOptions(dummy_enhancement_profile, BarcodeExceptionFlags.None, pattern_redaction_result_filter_factory);
                var page_action_options = new PageRangeActionOptions
                {
                    BatchPageAction = BatchPageActions.Append
                };

                DocumentImportManager.ProcessAcquiredPages(process_options, document_pages, page_action_options,
                    _appContext, _eventNotifier, CancellationToken.None, _memoryServices, _logger,
                    ((BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!).ImageDensityDetails);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                batch.UndoTo(snapshot);
            }
        }

        return false;
    }

    /// <summary>
    /// Deletes the stored batch by its Guid and clears BatchContext; CloseBatch disposes the viewer
    /// before calling it.
    /// </summary>
    private void DeleteLoadedBatch()
    {
        BatchContext!.BatchRepository!.Delete(BatchContext.Batch.Guid);
        BatchContext = null;
    }

    /// <summary>
    /// Changes the given profile in place: with a Lite license, a profile whose resize settings are
    /// enabled has DPI rescaling turned off and its resize mode set to Percent.
    /// </summary>
    private void DisableResizingForLiteLicenses(EnhanceProfileConfiguration enhancement_profile)
    {
        //CI 316663: Disable resizing for Lite Licenses
        if (_appContext.License.LicenseLevel == LicenseLevels.LiteLicense &&
            enhancement_profile.Resize)
        {
            var profile_settings = enhancement_profile.CurrentResizeSettings();
            if (Images.Enhancements.Drarivan.ResizeEnhancement.ResizeEnabled(profile_settings))
            {
                _logger.LogWarning("Resizing images is not available when using a Lite license");
                enhancement_profile.RescaleDPI = false;
                enhancement_profile.ResizeImageMode = ResizeUnits.Percent;
            }
        }
    }

    /// <summary>
    /// Inserts a separator page from a file at a zero-based position, or replaces the page there,
    /// using the same store, harvest and process steps as a file import. The index becomes a
    /// one-based page number, so 2 gives page 3. A batch must be loaded, and a store failure throws
    /// an IOException.
    /// </summary>
    public async Task<ImportFileResult> ImportSeparator(string separator_file_path, int insert_at_index, bool replace_existing_page)
    {
        var source_action = FileSources.ImportFile;
        var input_documents = new List<InputDocument>
        {
            new()
            {
                SourceFile = SourceFile.CreateNew(new SourceDetailsInsertedSeparator{ SourceLocation = separator_file_path }, source_action, FileUtil.GetFileSize(separator_file_path), FileUtil.GetCreationDateTime(separator_file_path), null!)
            }
        };
        var store_result = BatchContext!.BatchRepository!.StoreDocuments(BatchContext.Batch, input_documents);
        if (store_result.FileSystemResult != FileSystemResult.Ok)
        {
            //FAILED, LOG, NOTIFY USER
            throw new IOException(store_result.ErrorMessage);
        }

        var renderer = ImportRendererFactory.Create(JobConfiguration, _appContext.License, _logger);
        var document_pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(
                             BatchContext.BatchRepository!, BatchContext.Batch, ItemProgressFactory, input_documents,
                             renderer, CombineFileActions.CopyToNewLocation, CancellationToken.None);

        // Do not re-use scanning enhancements when importing, if importing pdf or mtif
        // Use manual enhancements from DTWAIN to recreate acts as if importing were a manual scanning operation
        var enhancement_profile = new EnhanceProfileConfiguration();
        var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory();
        var process_options = GetJobProcessAcquiredPagesOptions(enhancement_profile, BarcodeExceptionFlags.None, pattern_redaction_result_filter_factory);
        process_options.RedactionOptions = null;

        var page_action_options = new PageRangeActionOptions
        {
            FirstPageNumber = insert_at_index + 1,
            BatchPageAction = replace_existing_page ? BatchPageActions.Replace : BatchPageActions.Insert,
            ReplacePageCount = replace_existing_page ? 1 : 0
        };

        DocumentImportManager.ProcessAcquiredPages(process_options, document_pages, page_action_options,
            _appContext, _eventNotifier, CancellationToken.None, _memoryServices, _logger,
            ((BatchExtendedProperties)BatchContext.Batch.ExtendedProperties!).ImageDensityDetails);

        SaveBatch();//Update the recorded start point
        return new ImportFileResult { Succeeded = true };
    }

    /// <summary>
    /// Builds the page processing options shared by reload, file and folder import, re-detection
    /// and separator insertion. Each missing-barcode failure needs route exceptions on, a non-blank
    /// exceptions directory, a compare flag other than None, SuppressBarcodesOutput off and the
    /// job's flags containing that compare flag, so passing None turns both off.
    /// </summary>
    private ProcessAcquiredPagesOptions GetJobProcessAcquiredPagesOptions(
        EnhanceProfileConfiguration enhancement_profile,
        BarcodeExceptionFlags route_barcode_exceptions_compare_flag,
        IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory)
    {
        var job_configuration = JobConfiguration;

        // Determine what code to use for DocumentDetectionMethods
        var document_detection_methods = job_configuration.DocumentDetectionMethods;

        // SUP-1701, Barcode detection with Fixed Page count 1
        var use_barcode = job_configuration.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.Barcodes);
        // With barcode detection on, no document barcode types and a positive barcode fixed count,
        // that count replaces the job's fixed page count; for example a barcode fixed count of 1
        // splits the batch into one page per document.
        var barcode_page_count_is_1 = job_configuration.BarcodeTypes == BarcodeTypeFlags.None
                                      && job_configuration.BarcodeFixedPageCount > 0;
        var use_barcode_page_count = use_barcode && barcode_page_count_is_1;

        return new ProcessAcquiredPagesOptions
        {
            BatchContext = BatchContext,
            DocumentDetectionMethods = document_detection_methods,
            FixedPageCount = use_barcode_page_count ? job_configuration.BarcodeFixedPageCount : job_configuration.FixedPageCount,
            ExtendedPropertiesCreator = () => new DocumentExtendedProperties(),
            SeparatorPageSearchAreaPercent = job_configuration.SeparatorPageSearchArea,
            SeparatorPageWhitePercentLimit = Convert.ToDouble(job_configuration.SeparatorPageWhitePercent) / 100.0,
            GetBatchBarcodeSearchOptions = image_area => GetJobBatchBarcodeSearchOptions(job_configuration, image_area, _logger),
            BatchHeaderMasks = BarcodeMasksFactory.CreateBatchHeaderBarcodeMasks(job_configuration),
            DocumentBarcodeMasks = BarcodeMasksFactory.CreateDocumentBarcodeMasks(job_configuration),
            FailIfFirstPageIsMissingBatchHeaderBarcode = job_configuration.BarcodeRouteExceptions &&
                                                         !string.IsNullOrWhiteSpace(job_configuration.BarcodeRouteExceptionsDirectory) &&
                                                         route_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None &&
                                                         !job_configuration.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.SuppressBarcodesOutput) &&
                                                         job_configuration.BarcodeRouteExceptionFlags.HasFlag(route_barcode_exceptions_compare_flag),
            FailIfMissingExpectedDocumentBarcode = job_configuration.BarcodeRouteExceptions &&
                                                   !string.IsNullOrWhiteSpace(job_configuration.BarcodeRouteExceptionsDirectory) &&
                                                   route_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None &&
                                                   !job_configuration.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.SuppressBarcodesOutput) &&
                                                   job_configuration.BarcodeRouteExceptionFlags.HasFlag(route_barcode_exceptions_compare_flag),
            EnhancementProfile = enhancement_profile,
            // #SUP-37
            BitmapRenderSaveOptions = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job_configuration, ImageXFormat.Multifile),
            ItemProgressFactory = ItemProgressFactory,
            RedactionOptions = CreateImportRedactionOptions(job_configuration),
            PatternRedactionResultFilterFactory = pattern_redaction_result_filter_factory,
            UseImageCleanupForOcr = job_configuration.UseImageCleanupForOcr
        };
    }

    /// <summary>
    /// Builds the redaction result filter with a UI context covering all pages, owned by the main
    /// window, and a fresh job placeholder replacer on every call.
    /// </summary>
    private IPatternRedactionResultFilterFactory CreatePatternRedactionResultFilterFactory()
    {
        var ui_context = new ConnectorUIContext
        {
            DialogFilter = DialogFilter.AllPages,
            OwnerWindow = new WrappedWindowReference(MainWindowHandle),
            ItemProgressFactory = ItemProgressFactory
        };
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(JobConfiguration, _appContext, _logger);
        return new PatternRedactionResultFilterFactory(_appContext.ConnectorServices.CreateConnectorActionExecutorFactory(), placeholder_replacer, ui_context, _logger);
    }

    /// <summary>
    /// Import redaction runs only the job's searches triggered on import, with branding switched
    /// off; a job without searches gives null RedactionSearches.
    /// </summary>
    private static AutoRedactWordsOptions CreateImportRedactionOptions(JobConfiguration job_configuration)
    {
        return new AutoRedactWordsOptions
        {
            AllowBrandingInColour = false,
            BrandAnnotations = false,
            ExtractPdfTextMode = job_configuration.ExtractPdfText,
            ForceOpaqueBackground = job_configuration.BrandAnnotationsAsOpaque,
            RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(job_configuration.OcrLanguage),
            RedactionSearches = job_configuration.RedactWordSearches?.Where(s => s.Trigger == RedactTriggers.Import).ToList()
        };
    }

    /// <summary>
    /// Each search option set is built only when its barcode types are a real selection, not All,
    /// Maxicode or None. Only-exception routing needs SuppressBarcodesOutput and a barcode fixed
    /// count of exactly 1. The fixed page count is copied unless the document types are All or
    /// Maxicode, so None still copies it.
    /// </summary>
    private static BatchBarcodeSearchOptions GetJobBatchBarcodeSearchOptions(
        JobConfiguration job_configuration, Rectangle image_area, ILogger logger)
    {
        // job_configuration.DocumentDetectionMethods.HasFlag(DocumentDetectionMethods.Barcodes) an implicit check

        var batch_barcode_search_options = new BatchBarcodeSearchOptions { MaxPageSize = job_configuration.BcrMaxPageSize };
        var non_barcode_types = new[] { BarcodeTypeFlags.All, BarcodeTypeFlags.MaxicodeFlag, BarcodeTypeFlags.None };
        if (!non_barcode_types.Contains(job_configuration.BatchHeaderBarcodeTypes))
        {
            var batch_header_barcode_search_options = new BarcodeSearchOptionsBuilder(
                job_configuration.BatchHeaderBarcode, image_area.Size, logger);
            batch_barcode_search_options.BatchHeaderBarcodeSearchOptions = batch_header_barcode_search_options.Build();
        }

        if (!non_barcode_types.Contains(job_configuration.BarcodeTypes))
        {
            var document_barcode1_search_options = new BarcodeSearchOptionsBuilder(
                job_configuration.Barcode1, image_area.Size, logger);
            batch_barcode_search_options.DocumentBarcode1SearchOptions = document_barcode1_search_options.Build();
            batch_barcode_search_options.RouteOnlyExceptionDocuments = job_configuration.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.SuppressBarcodesOutput)
            // With the zonal exceptions cause you just want to throw everything away to the root exceptions folder and
            // notify the OPs by email at the very least as its going to have the wrong number of pages in it to be safely delivered.
                && job_configuration.BarcodeFixedPageCount == 1;
        }

        if (job_configuration.BarcodeTypes != BarcodeTypeFlags.All &&
            job_configuration.BarcodeTypes != BarcodeTypeFlags.MaxicodeFlag)
        {
            batch_barcode_search_options.FixedPageCount = job_configuration.BarcodeFixedPageCount;
        }

        if (!non_barcode_types.Contains(job_configuration.Barcode2Types))
        {
            var document_barcode2_search_options = new BarcodeSearchOptionsBuilder(
                job_configuration.Barcode2, image_area.Size, logger);
            batch_barcode_search_options.DocumentBarcode2SearchOptions = document_barcode2_search_options.Build();
        }

        return batch_barcode_search_options;
    }

    // # Local keep method, heavily modified version of BatchClean. #
    public bool KeepBatch()
    {
        var keep_reason = string.Empty;

        if (InputBox_Dialog.InputBox("Please enter the reason this batch is being kept:", ApplicationInfo.ApplicationName + " - Enter Reason", ref keep_reason, MainWindowHandle) != DialogResult.OK)
        {
            return false;
        }

        var batch = JobContextStorageModelSerialiser.Serialise(this);
        batch.HistoryRecord.Kept = true;
        batch.HistoryRecord.KeptReason = keep_reason;

        var success = BatchContext!.BatchRepository!.SaveState(batch);
        if (success)
        {
            //HACK!  IN ORDER TO RELOAD THE BATCH CORRECTLY, REMOVE REFERENCE TO THE BATCH CONTEXT
            BatchContext = null;
        }

        return success;
    }

    /// <summary>
    /// Brings a restored batch back into the job: title, reference validation, a zero processed
    /// count and cleared job-level reuse values, without resetting output targets or the default
    /// Kfi. A batch must be loaded; when its first output document already has identifiers, the
    /// missing parts are filled in.
    /// </summary>
    public void OnJobRestore()
    {
        _logger.LogInformation("On Job Restore");
        ViewManager.SetMainWindowTitleSuffix(JobConfiguration.Name);

        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(_appContext.AppConfig, JobConfiguration, _logger);

        ProfiledDocumentCount = 0; //Just in case we return here while this is > 0.
        KfiSessions.ClearReuseValues(JobEvents.Job);
        KfiSessions.ResetOdbcLookupWasRebuilt();

        // Restore document ID CI #361889
        var first_document = BatchContext!.Batch.FirstOutputDocument();
        if (first_document.Id != null)
        {
            RestoreDocumentIdentifiers(first_document);
        }
    }

    /// <summary>
    /// Keeps every identifier the document already has and allocates only the null parts, so a
    /// restored document with a server ID but no daily ID receives only a new daily number.
    /// </summary>
    private void RestoreDocumentIdentifiers(BatchDocument document)
    {
        document.Id = new DocumentIdentifiers
        {
            BatchDocumentId = document.Id!.BatchDocumentId
                              ?? DocumentIdentifierValueOnly.FromStringOrNull(JobConfiguration.BatchHeaderLastBatchDocId),
            GlobalDocumentId = document.Id.GlobalDocumentId
                               ?? IdentifiersManager.GetNextDocumentIdentifier(_appContext, _globalCounters),
            GlobalDocumentIdForDay = document.Id.GlobalDocumentIdForDay
                                     ?? IdentifiersManager.GetNextDailyDocumentIdentifier(_appContext, _globalCounters),
            ServerAllocatedId = document.Id.ServerAllocatedId
                                ?? _appContext.IdCounterService.GetDocIDCounterValue(_appContext.AppConfig, JobConfiguration, document.Guid)
        };
    }
}
