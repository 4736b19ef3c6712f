/*
 * Drives a job's batch through its stages as a state machine: Process repeatedly picks a
 * JobFlowActions step, runs it, and lets that step choose the next one. The loop stops when no
 * step is left or when a step returns a JobActionResult. The steps acquire pages by scan, file
 * import or folder import. They also prompt for output settings or a fixed page count, assign
 * output targets to documents, hand documents to JobProfileManager for profiling, and close the
 * batch. All state travels on the shared JobContext: the current job, its BatchContext, an
 * optional ImportFolderContext and a one-shot UserAction. The lifecycle hooks further down keep
 * identifiers, counters and KFI settings in step with job, batch and document start, completion
 * and abort.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;
using PriraTor.Core.Documents.Serialisers;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Rendering;
using PriraTor.Desktop.Jobs.Rendering.Images;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Views;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.Models.Extensions;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Documents;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Licensing.Models;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using static PriraTor.Desktop.Dialogs.CustomMessageBox_Dialog;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Managers;

internal static partial class JobManager
{
    /// <summary>
    /// Runs the job flow for one request and reports how it ended. DetermineNextAction reads
    /// job_context.UserAction to choose the first step. Each pass then takes that action off the
    /// context, so a step gets its options from the local variables filled by an earlier step or,
    /// failing that, from the user action it started with. The loop ends on None or on an early
    /// return from a step. Falling out of the loop returns Completed.
    /// </summary>
    public static async Task<JobActionResult> Process(AppContext app_context, JobContext job_context, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IntPtr owner_handle,
        CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
    {
        // The first step is chosen before the loop so that it still sees the caller's UserAction.
        // Later passes call DetermineNextAction only after the batch has changed.
        var next_state_action = DetermineNextAction(job_context);

        // These option variables carry data from one step to the next across passes. Because the
        // ??= assignments below prefer them, options set by a previous step win over the options
        // on the user action.
        ImportFileOptions? import_file_options = null;
        ScanBatchOptions? scan_batch_options = null;
        ImportFolderOptions? import_folder_options = null;
        SelectImportFileOptions? select_import_file_options = null;
        ShowImportFileFormOptions? show_import_form_options = null;
        ShowJobFormOptions? show_job_form_options = null;
        // Records how the current batch was acquired, so that PromptProfiling can test it against
        // the job's AutoStartProfiling flags. It goes back to None once profiling starts.
        var import_type = AutoStartProfilingTypes.None;

        while (next_state_action != JobFlowActions.None)
        {
            // The step to run is copied out and next_state_action is reset. A step that sets
            // nothing therefore ends the loop after it runs.
            var state_action = next_state_action;
            next_state_action = JobFlowActions.None;
            // The user action is taken off the context on every pass, so DetermineNextAction,
            // called later in the same run, does not replay it. Only PromptProfiling puts an
            // action back, and only a ReleaseBatch action.
            var user_action = job_context.UserAction;
            job_context.UserAction = null;
            
            switch (state_action)
            {
                case JobFlowActions.ShowJobForm:

                    // Options set by AcquirePages, a failed scan or a failed import take priority.
                    // Otherwise the user action has to supply them, and the step throws when it
                    // does not.
                    show_job_form_options ??= user_action.ShowJobForm ?? throw new InvalidOperationException("ShowJobFormOptions is required to perform this operation");

                    try
                    {
                        // The restricted scan tab opens without an access check. Any other job
                        // form needs UserSession to grant Jobs access, and a refusal returns None
                        // through the return after this block.
                        if (show_job_form_options.OnlyShowRestrictedScanTab || UserSession.Instance.ApplyForAccess(AccessTypes.Jobs, app_context, job_context.MainWindowHandle, out _, logger))
                        {
                            var document_batch = job_context.ViewManager.DocumentBatch;
                            // A view with no batch counts as zero pages. Zero also decides below
                            // whether a file import may come from Edrms.
                            var batch_page_count = document_batch?.PageCount() ?? 0;

                            var show_dialog_params = new JobEditorPresenter.JobFormParams
                            {
                                AllowChangingJobs = true,
                                BatchPageAction = show_job_form_options.BatchPageAction,
                                CurrentBatch = document_batch,
                                BatchPageCount = batch_page_count,
                                AppContext = app_context,
                                JobContext = job_context,
                                OnlyShowRestrictedScanTab = show_job_form_options.OnlyShowRestrictedScanTab,
                                ScanStartingPage = show_job_form_options.ScanStartingPage,
                                SelectJobName = show_job_form_options.SelectJobName
                            };
                            
                            var presenter = new JobEditorPresenter(app_context, show_dialog_params, memory_services, logger);

                            // Shows the job editor modally. The presenter's Result and the
                            // settings' current job are read only after the dialog has closed.
                            WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<JobEditorView>(app_context.ConfigFile, presenter, show_job_form_options.AlternateTitle,
                                job_context.MainWindowHandle, logger);

                            var result = presenter.Result;
                            // The user may have picked another job in the editor, so the job is
                            // read from settings rather than from job_context.
                            var job = SettingsUtil.CurrentJob(app_context);

                            // If the job changed, it is swapped onto the context. That either
                            // marks the active job as modified or starts a new job, which clears
                            // document output targets.
                            EnsureJobOnJobContext(app_context, job_context, job, logger);
                            
                            switch (result.Action)
                            {
                                case JobEditorActions.None:
                                    // The editor closed without any action being chosen, so the
                                    // run ends with nothing done.
                                    return JobActionResult.None;

                                case JobEditorActions.ImportFile:
                                    // Perform Import File action - notifying any catches via instance of SelectImportFileOptions
                                    next_state_action = JobFlowActions.SelectImportFile;
                                    // The job form's options are cloned into the initiator, so a
                                    // failed selection or import can reopen the same form with its
                                    // page range restored. Edrms import is offered only when the
                                    // view's batch has no pages and the job enables it.
                                    select_import_file_options =
                                        new SelectImportFileOptions
                                        {
                                            InitiatorOptions = new InitiatorOptions
                                            {
                                                Initiator = JobInitiators.JobForm,
                                                ShowJobFormOptions = show_job_form_options.Clone()
                                            },
                                            Job = job,
                                            ImportFromEdrms = batch_page_count == 0 && JobUtil.ImportFromEdrmsEnabled(job, app_context, logger),
                                            PagesActionOptions = result.PageRangeAction
                                        };
                                    break;

                                case JobEditorActions.Scan:
                                    // Perform Scan action - notifying any catches via instance of ScanBatchOptions
                                    next_state_action = JobFlowActions.ScanBatch;
                                    // As with a file import, the cloned form options let a failed
                                    // scan go back to the job form. The scan profile is the job's
                                    // current one, and its AutoAppend flag later decides whether
                                    // the restricted form reopens after a successful scan.
                                    scan_batch_options =
                                        new ScanBatchOptions
                                        {
                                            InitiatorOptions = new InitiatorOptions
                                            {
                                                Initiator = JobInitiators.JobForm,
                                                ShowJobFormOptions = show_job_form_options.Clone()
                                            },
                                            Job = job,
                                            ScanProfile = job.CurrentScanProfile(),
                                            PagesToScan = result.PagesToScan,
                                            PagesActionOptions = result.PageRangeAction
                                        };
                                    break;

                                case JobEditorActions.ImportFolder:
                                    // Perform Import Folder action - notifying any catches via instance of ImportFolderOptions
                                    next_state_action = JobFlowActions.SelectImportFolder;
                                    // A folder import gets no initiator. The ImportFolderContext
                                    // is dropped on the next line so SelectImportFolder starts a
                                    // new folder run instead of continuing an earlier one.
                                    import_folder_options =
                                        new ImportFolderOptions
                                        {
                                            Job = job
                                        };
                                    job_context.ImportFolderContext = null;
                                    break;

                                case JobEditorActions.Reload:

                                    // A batch opened outside any job has no BatchContext. One is
                                    // built around the view's batch and batch manager so that
                                    // ReloadBatch can reprocess it under the chosen job.
                                    if (job_context.BatchContext == null)
                                    {
                                        job_context.BatchContext = CreateBatchContextForNonJobBatch(job_context.ViewManager.DocumentBatch!, job_context.ViewManager.BatchManager, job,
                                            app_context, logger);
                                    }

                                    next_state_action = JobFlowActions.ReloadBatch;
                                    break;
                            }

                            // Leaves the outer switch with the chosen next step. The finally block
                            // below still runs and clears show_job_form_options.
                            break;
                        }

                        // Reached only when Jobs access was refused.
                        return JobActionResult.None;
                    }
                    finally
                    {
                        // Cleared on every exit from this step. A later ShowJobForm must therefore
                        // get fresh options from another step or from the user action; these are
                        // not reused.
                        show_job_form_options = null;
                    }

                case JobFlowActions.AcquirePages:

                    // This step always takes its options from the user action, because no earlier
                    // step carries them over.
                    var acquire_pages = user_action.AcquirePages ?? throw new InvalidOperationException("AcquirePagesOptions is required to perform this operation");

#pragma warning disable CS0612 // Obsolete
#pragma warning disable CS0618 // Obsolete
                    // A job that allows import file processing but not scanning goes straight to
                    // the import form. Every other combination opens the job form restricted to
                    // its scan tab, starting at the target page with the requested page action.
                    if (job_context.Job.EnableImportFileProcessing && !job_context.Job.EnableScannerProcessing)
#pragma warning restore CS0618 // Obsolete
#pragma warning restore CS0612 // Obsolete
                    {
                        next_state_action = JobFlowActions.ShowImportFileForm;
                        show_import_form_options = new ShowImportFileFormOptions
                        {
                            Job = job_context.Job,
                            PageAction = acquire_pages.BatchPageAction,
                            StartingPageNumber = acquire_pages.TargetPageNumber
                        };
                    }
                    else
                    {
                        next_state_action = JobFlowActions.ShowJobForm;
                        show_job_form_options = new ShowJobFormOptions
                        {
                            AlternateTitle = "Operator Action",
                            BatchPageAction = acquire_pages.BatchPageAction,
                            OnlyShowRestrictedScanTab = true,
                            ScanStartingPage = acquire_pages.TargetPageNumber
                        };
                    }

                    break;

                case JobFlowActions.ReloadBatch:

                    // ReloadBatch reports failures only through the log. No next step is set, so
                    // after a reload the run ends with Completed.
                    await ReloadBatch(app_context, job_context, memory_services, logger, event_notifier);
                    break;

                case JobFlowActions.ScanBatch:

                    // Scan options from the job form win; otherwise the user action's ScanPages
                    // options are required.
                    scan_batch_options ??= user_action.ScanPages ?? throw new InvalidOperationException("ScanBatchOptions is required to perform this operation");

                    var scan_result = await ScanDocuments(app_context, job_context, scan_batch_options, event_notifier, memory_services, logger);

                    if (scan_result.Success)
                    {
                        // The view is told that the batch changed before any page is selected.
                        await job_context.ViewManager.BatchChanged(job_context.BatchContext!.Batch);

                        // An index of -1 means there is nothing to select. A page is selected only
                        // when the index is below the last page index. For example, with 10 pages
                        // an insertion at index 3 selects index 3, while an insertion at index 9
                        // selects nothing.
                        if (scan_result.PagesInsertedAtIndex > -1 && scan_result.PagesInsertedAtIndex < job_context.BatchContext!.Batch.PageCount() - 1)
                        {
                            job_context.ProfileViewManager.SelectPageByIndex(scan_result.PagesInsertedAtIndex);
                        }

                        // AutoAppend keeps the operator scanning. The restricted job form reopens
                        // with the same page action, starting page and job, instead of the flow
                        // moving on to prompts and profiling.
                        if (scan_batch_options.ScanProfile.AutoAppend)
                        {
                            logger.LogInformation("Scan profile uses auto append, showing restricted Job Form");

                            next_state_action = JobFlowActions.ShowJobForm;

                            show_job_form_options = new ShowJobFormOptions
                            {
                                AlternateTitle = ApplicationInfo.ApplicationName + " - Operator Action",
                                BatchPageAction = scan_batch_options.PagesActionOptions.BatchPageAction,
                                OnlyShowRestrictedScanTab = true,
                                ScanStartingPage = scan_batch_options.PagesActionOptions.FirstPageNumber,
                                SelectJobName = scan_batch_options.Job.Name
                            };
                        }
                        else
                        {
                            // ScannedBatch is later tested against the job's AutoStartProfiling
                            // flags to decide whether profiling starts by itself.
                            import_type = AutoStartProfilingTypes.ScannedBatch;
                            next_state_action = DetermineNextAction(job_context);
                        }
                    }
                    else
                    {
                        // After a failed scan the initiator decides where to go. If the job form
                        // started the scan, it reopens with its cloned options, updated with the
                        // scan's page action, first page and job name. A scan started from the
                        // main window ends with Error, and any other initiator ends with
                        // ScanFailed.
                        switch (scan_batch_options.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.JobForm:
                                next_state_action = JobFlowActions.ShowJobForm;
                                show_job_form_options = scan_batch_options.InitiatorOptions.ShowJobFormOptions;
                                show_job_form_options.BatchPageAction = scan_batch_options.PagesActionOptions.BatchPageAction;
                                show_job_form_options.ScanStartingPage = scan_batch_options.PagesActionOptions.FirstPageNumber;
                                show_job_form_options.SelectJobName = scan_batch_options.Job.Name;
                                break;

                            case JobInitiators.Main:
                                return JobActionResult.Error;

                            default:
                                return JobActionResult.ScanFailed;
                        }
                    }

                    break;

                case JobFlowActions.ShowImportFileForm:

                    // AcquirePages or an import failure path sets show_import_form_options before
                    // this step runs. Even when the form is skipped, the result still carries
                    // selection options.
                    var show_result = ShowImportFileForm(app_context, job_context, show_import_form_options!, logger);

                    if (show_result.UserCancelled)
                    {
                        return JobActionResult.UserCancelled;
                    }

                    next_state_action = JobFlowActions.SelectImportFile;
                    // When the form was shown, these options carry an ImportFile initiator, so a
                    // later failure can return to the form.
                    select_import_file_options = show_result.SelectImportFileOptions;

                    break;

                case JobFlowActions.SelectImportFile:

                    // Options from the job form or the import form take priority; otherwise the
                    // user action must provide them.
                    select_import_file_options ??= user_action.SelectImportFile ?? throw new InvalidOperationException("SelectImportFileOptions is required to perform this operation");

                    // On success SelectImportFile has made sure a BatchContext exists and has
                    // filled import_file_options for the ImportFile step.
                    if (SelectImportFile(app_context, job_context, select_import_file_options, logger, out import_file_options))
                    {
                        next_state_action = JobFlowActions.ImportFile;
                    }
                    else
                    {
                        // No file was chosen, so the flow goes back to whatever started the
                        // selection, restoring its page action and starting page, or stops. An
                        // initiator that is none of import form, main window or job form ends the
                        // run as UserCancelled.
                        switch (select_import_file_options.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.ImportFile:
                                next_state_action = JobFlowActions.ShowImportFileForm;
                                show_import_form_options = select_import_file_options.InitiatorOptions.ShowImportFileFormOptions;
                                show_import_form_options.PageAction = select_import_file_options.PagesActionOptions.BatchPageAction;
                                show_import_form_options.StartingPageNumber = select_import_file_options.PagesActionOptions.FirstPageNumber;
                                break;

                            case JobInitiators.Main:
                                return JobActionResult.Error;

                            case JobInitiators.JobForm:
                                next_state_action = JobFlowActions.ShowJobForm;
                                show_job_form_options = select_import_file_options.InitiatorOptions.ShowJobFormOptions;
                                show_job_form_options.BatchPageAction = select_import_file_options.PagesActionOptions.BatchPageAction;
                                show_job_form_options.ScanStartingPage = select_import_file_options.PagesActionOptions.FirstPageNumber;
                                show_job_form_options.SelectJobName = select_import_file_options.Job.Name;
                                break;

                            default:
                                return JobActionResult.UserCancelled;
                        }
                    }

                    break;

                case JobFlowActions.ImportFile:

                    // ImportFile is reached only after a successful SelectImportFile, which is the
                    // step that fills import_file_options.
                    var import_result = await ImportFile(app_context, job_context, import_file_options!, event_notifier, memory_services, logger);

                    if (import_result.Succeeded)
                    {
                        await job_context.ViewManager.BatchChanged(job_context.BatchContext!.Batch);

                        if (import_result.PagesInsertedAtIndex > -1 && import_result.PagesInsertedAtIndex < job_context.BatchContext!.Batch.PageCount() - 1)
                        {
                            job_context.ProfileViewManager.SelectPageByIndex(import_result.PagesInsertedAtIndex);
                        }

                        // ImportedBatch is matched against AutoStartProfiling in PromptProfiling.
                        // DetermineNextAction then looks for pending prompts or documents without
                        // targets.
                        import_type = AutoStartProfilingTypes.ImportedBatch;
                        next_state_action = DetermineNextAction(job_context);
                    }
                    else
                    {
                        // OnDocumentRenderError leaves the message null when the render was
                        // cancelled, so that case shows no failure dialog.
                        if (!String.IsNullOrEmpty(import_result.ErrorMessage)) NotifyUserAboutImportFileFailure(job_context.Job, import_file_options!, import_result);

                        // The failure route mirrors SelectImportFile. It goes back to the import
                        // form or the job form with the page range restored, returns Error for the
                        // main window, and returns UserCancelled for anything else.
                        switch (import_file_options!.InitiatorOptions.Initiator)
                        {
                            case JobInitiators.ImportFile:
                                next_state_action = JobFlowActions.ShowImportFileForm;
                                show_import_form_options = import_file_options.InitiatorOptions.ShowImportFileFormOptions;
                                show_import_form_options.PageAction = import_file_options.PagesActionOptions.BatchPageAction;
                                show_import_form_options.StartingPageNumber = import_file_options.PagesActionOptions.FirstPageNumber;
                                break;

                            case JobInitiators.Main:
                                return JobActionResult.Error;

                            case JobInitiators.JobForm:
                                next_state_action = JobFlowActions.ShowJobForm;
                                show_job_form_options = import_file_options.InitiatorOptions.ShowJobFormOptions;
                                show_job_form_options.BatchPageAction = import_file_options.PagesActionOptions.BatchPageAction;
                                show_job_form_options.ScanStartingPage = import_file_options.PagesActionOptions.FirstPageNumber;
                                show_job_form_options.SelectJobName = import_file_options.Job.Name;
                                break;

                            default:
                                return JobActionResult.UserCancelled;
                        }
                    }

                    break;

                case JobFlowActions.SelectImportFolder:

                    // Without options from the job form or a cascade switch, the user action's
                    // folder options are used, or failing those a default for the current job.
                    import_folder_options ??= user_action?.ImportFolder ?? new ImportFolderOptions { Job = job_context.Job };

                    // ImportFolder receives the run's cancellation token.
                    // job_context.ImportFolderContext, checked below and again in CloseBatch, is
                    // what keeps a folder run going from one batch to the next.
                    var import_folder_result = await ImportFolder(app_context, job_context, import_folder_options, event_notifier, cancellation_token, memory_services, logger);

                    // Only a success that produced source documents moves on toward profiling. A
                    // failure, or a success with nothing imported, falls through to the end-of-run
                    // handling below.
                    if (import_folder_result.Success && import_folder_result.SourceDocuments?.Any() == true)
                    {
                        await job_context.ViewManager.BatchChanged(job_context.BatchContext!.Batch);

                        import_type = AutoStartProfilingTypes.ImportFolderBatch;

                        next_state_action = DetermineNextAction(job_context);
                        break;
                    }

                    // While a folder run is active, a failed or empty import ends it. Queued
                    // errors are shown once, the processed count is shown if the job asks for it,
                    // and the context is cleared.
                    if (job_context.ImportFolderContext != null)
                    {
                        if (job_context.ImportFolderContext.UnreportedErrors.Count > 0)
                        {
                            var window_position_behaviour = new WindowPositionFromSettings(app_context.ConfigFile, owner_handle, logger);
                            var error_reporter = new ImportFolderErrorReporter(window_position_behaviour, logger);
                            error_reporter.ReportErrors(job_context.ImportFolderContext.UnreportedErrors);
                            // Emptied after reporting so the same errors are never shown twice.
                            job_context.ImportFolderContext.UnreportedErrors.Clear();
                        }

                        if (job_context.Job.DisplayOutputDocumentCountAtJobCompletion && job_context.ProfiledDocumentCount > 0)
                        {
                            LoggingNotification.LogInformationAndShowUser($"{job_context.ProfiledDocumentCount} Documents Processed", ApplicationInfo.ApplicationName);
                            // Reset so the count covers only documents processed since it was last
                            // shown.
                            job_context.ProfiledDocumentCount = 0;
                        }

                        // Only a successful but empty import moves on to the cascaded job; a
                        // failed import stops here.
                        if (import_folder_result.Success && JobUsesCascading(job_context.Job))
                        {
                            next_state_action = JobFlowActions.SwitchToCascadedJob;
                        }

                        job_context.ImportFolderContext = null;
                    }

                    break;

                case JobFlowActions.SwitchToCascadedJob:

                    var current_job = job_context.Job;
                    
                    // The cascaded job is looked up by name. If it is missing, the user is warned,
                    // the reference is cleared, settings are saved, and no next step is set.
                    if (app_context.AppConfig.Jobs.TryGetByName(current_job.CascadedJob.Name, out var cascaded_job))
                    {
                        logger.LogInformation($"Switching to cascaded job '{cascaded_job.Name}'");
                        job_context.ImportFolderContext = null;

                        // The polling dialog asks before the cascaded job continues. A failed or
                        // cancelled dialog ends the run.
                        using var polling_dialog = new Polling_Dialog(app_context, logger);
                        var default_input_directory = cascaded_job.GetDefInputDirectoryOrDefault(app_context);
                        var period = polling_dialog.ShowPollingDialog(SimpleNativeWindow.FromHandleOrNull(owner_handle), cascaded_job, default_input_directory);

                        if (!period.Success || period.UserCancelled)
                        {
                            next_state_action = JobFlowActions.None;
                        }
                        else
                        {
                            // New folder options for the cascaded job are set here, and
                            // ImportFolderContext was cleared above, so the next
                            // SelectImportFolder starts a fresh folder run under that job.
                            import_folder_options = new ImportFolderOptions
                            {
                                Job = cascaded_job
                            };

                            // Start next for cascaded job
                            next_state_action = JobFlowActions.SelectImportFolder;
                        }
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Warning: The job called " + current_job.CascadedJob.Name +
                                                                  " no longer exists (because its been deleted or hasn't been imported)\n\nThe existing job " +
                                                                  current_job.Name + " was using this job as its next cascaded job.\n" +
                                                                  "Its cascaded job value has now been set to '(None)' until you specify which cascaded job to use",
                            ApplicationInfo.ApplicationName);

                        // The empty reference makes JobUsesCascading return false for this job
                        // until another cascaded job is chosen.
                        current_job.CascadedJob = NamedObjectReference<JobConfiguration>.EmptyReference;

                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
                    }
                    
                    break;
                
                case JobFlowActions.PromptOutputSettings:

                    // The batch's extended properties are expected to be BatchExtendedProperties.
                    // The entered values are stored on the batch so DetermineNextAction does not
                    // ask again for this batch.
                    var properties0 = job_context.BatchContext!.Batch.ExtendedProperties as BatchExtendedProperties;

                    properties0!.UserPromptedJobOutputValues = PromptOutputSettings(job_context.Job, app_context, JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger), job_context.MainWindowHandle, logger);

                    // A null result, from a cancel or from an error while showing the form, sets
                    // no next step and ends the run.
                    if (properties0.UserPromptedJobOutputValues != null)
                    {
                        // The entered values are also written back to the job and saved, so they
                        // become its defaults for later batches.
                        job_context.Job.SetDefOutputDirectoryOrEmptyIfDefault(app_context, properties0.UserPromptedJobOutputValues.OutputDirectory);
                        job_context.Job.ImageBaseFilename = properties0.UserPromptedJobOutputValues.ImageBaseFilename;
                        job_context.Job.ImageBaseNumber = properties0.UserPromptedJobOutputValues.ImageBaseNumber;
                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);

                        next_state_action = DetermineNextAction(job_context);
                    }

                    break;

                case JobFlowActions.PromptFixedPageCount:

                    var properties1 = job_context.BatchContext!.Batch.ExtendedProperties as BatchExtendedProperties;

                    // The prompt starts from the job's current fixed page count. A null answer
                    // leaves the batch value unset and ends the run, so the prompt comes back on
                    // the next request.
                    properties1!.UserPromptedFixedPageCount = PromptForFixedPageCount(job_context.Job.FixedPageCount, job_context.MainWindowHandle, logger);

                    if (properties1.UserPromptedFixedPageCount != null)
                    {
                        job_context.Job.FixedPageCount = properties1.UserPromptedFixedPageCount.Value;

                        SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);

                        // A new page count moves where documents split, so the existing pages are
                        // separated again before anything else happens.
                        next_state_action = JobFlowActions.ReDetectDocumentSeparations;
                    }

                    break;

                case JobFlowActions.ReDetectDocumentSeparations:

                    // A failed re-detection has already been undone to its snapshot, and the run
                    // ends without a next step.
                    if (ReDetectDocumentSeparations(app_context, job_context, event_notifier, memory_services, logger))
                    {
                        await job_context.ViewManager.BatchChanged(job_context.BatchContext!.Batch);

                        next_state_action = DetermineNextAction(job_context);
                    }

                    break;

                case JobFlowActions.PromptProfiling:

                    // Counts the documents that get targets in this pass. The count is compared
                    // below with the total to see whether every document is ready.
                    var outputs_set = 0;

                    // Only documents without output states are visited, so targets set in an
                    // earlier pass are kept.
                    foreach (var output_document in job_context.BatchContext!.Batch.Documents.Where(document => (document.ExtendedProperties as DocumentExtendedProperties)!.OutputStates == null))
                    {
                        var properties = (output_document.ExtendedProperties as DocumentExtendedProperties)!;
                        properties.OutputStates = DetermineTargets(app_context, job_context, output_document, logger);

                        if (properties.OutputStates == null)
                        {
                            // The first document whose targets cannot be determined stops the
                            // loop. DetermineTargets has already reported the error to the view,
                            // and outputs_set then falls short of the document count.
                            break;
                        }

                        // A new, empty map of output managers goes with the new output states.
                        properties.DocumentOutputManagers = new Dictionary<Guid, IOutputManager>();
                        outputs_set++;
                    }

                    // The test groups as (every document got targets in this pass, there is at
                    // least one, and all of import_type's flags are in AutoStartProfiling) or a
                    // release request. With import_type None the flag test always passes, since x
                    // & 0 equals 0. Documents that already had targets are not counted, so such a
                    // batch auto-starts only on release.
                    if (outputs_set == job_context.BatchContext.Batch.Documents.Count && outputs_set > 0 && (job_context.Job.AutoStartProfiling & import_type) == import_type ||
                        user_action?.Action == JobUserActions.ReleaseBatch)
                    {
                        next_state_action = JobFlowActions.ProfileBatch;

                        if (user_action?.Action == JobUserActions.ReleaseBatch)
                        {
                            // keep the release request for the profiling step
                            job_context.UserAction = user_action;
                        }

                        // Cleared so that a later pass in this run does not auto-start profiling
                        // again for the same acquisition.
                        import_type = AutoStartProfilingTypes.None;
                        break;
                    }

                    // Either targets are set but profiling waits for the user, or some document's
                    // targets failed.
                    return JobActionResult.ProfilingPending;

                case JobFlowActions.ProfileBatch:

                    // OriginalPageCount is recorded only while no document has been completed, so
                    // it keeps the batch's size from before profiling began.
                    if (job_context.BatchContext!.Batch.CompletedDocuments == null || !job_context.BatchContext.Batch.CompletedDocuments.Any())
                    {
                        job_context.BatchContext.Batch.OriginalPageCount = job_context.BatchContext.Batch.PageCount();
                    }

                    // Profiling always works on the first output document. The next step then
                    // depends on whether Batch.Documents still holds any document.
                    var document = job_context.BatchContext.Batch.FirstOutputDocument();
                    var document_properties = (document.ExtendedProperties as DocumentExtendedProperties)!;

                    // call DocumentStarted here if its the first Job Form for this document
                    if (!document_properties.ProfilingStarted)
                    {
                        // ProfilingStarted makes OnDocumentStarted run once per document, even
                        // when the job form is shown for that document several times.
                        OnDocumentStarted(app_context, job_context, document, logger);
                        document_properties.ProfilingStarted = true;
                    }

                    // A ReleaseBatch action kept by PromptProfiling arrives here with its
                    // ProfileDocument options; without any, default options are used.
                    var profile_options = user_action?.ProfileDocument ?? new JobProfileOptions();

                    var document_profile_result = await JobProfileManager.Process(app_context, job_context, profile_options, global_variables, event_notifier,
                        SimpleNativeWindow.FromHandleOrNull(owner_handle), cancellation_token, memory_services, logger);

                    if (document_profile_result.Success)
                    {
                        if (document_profile_result.CompletedDocument)
                        {
                            // The document that was just completed is taken as the last entry in
                            // CompletedDocuments.
                            var completed_document = job_context.BatchContext.Batch.CompletedDocuments!.Last().Document;

                            OnDocumentCompleted(app_context, job_context, completed_document, logger);
                        }

                        // There are no remaining pages/documents
                        if (!job_context.BatchContext.Batch.Documents.Any())
                        {
                            next_state_action = JobFlowActions.CloseBatch;
                        }

                        // keep profiling each remaining document when the job uses auto profiling
                        else if (document_profile_result.CompletedDocument && job_context.Job.UseAutoProfiling)
                        {
                            // With auto profiling, the flow goes straight on to the next document.
                            // Otherwise the run ends, and profiling continues on a later request.
                            next_state_action = JobFlowActions.ProfileBatch;
                        }
                    }

                    break;

                case JobFlowActions.CloseBatch:

                    // CloseBatch may show the keep, release or delete dialog, and it returns the
                    // user's choice.
                    var release_batch_choice = await CloseBatch(job_context, app_context, event_notifier, logger);

                    var close_options = CloseBatchOptions.None;

                    // check if its a CloseBatchUserAction instance and raise a delegate if needed with the release choice made
                    if (user_action is CloseBatchUserAction close_action)
                    {
                        // Only a CloseBatchUserAction carries close options and a callback. The
                        // callback receives the release choice before the flow decides its next
                        // step.
                        close_options = close_action.Options;

                        if (close_action.Callback != null)
                        {
                            logger.LogDebug("Invoking close batch callback. ReleaseChoice={choice}", release_batch_choice);
                            close_action.Callback?.Invoke(release_batch_choice);
                        }
                    }

                    // A cancelled close still ends the run, and the batch stays open.
                    if (release_batch_choice == ReleaseChoices.Cancelled)
                    {
                        return JobActionResult.Completed;
                    }

                    // another import over folder is being processed and user hasnt chosen to finish the job
                    if (job_context.ImportFolderContext != null && close_options != CloseBatchOptions.FinishJob)
                    {
                        // While a folder run is active, closing a batch moves on to the next
                        // folder batch unless the close asked to finish the job. If the job
                        // cascades with a limit above zero and ImportedBatchCount has reached it,
                        // the flow switches to the cascaded job instead; for example, a limit of 5
                        // with 5 batches imported switches.
                        if (JobUsesCascading(job_context.Job) && job_context.Job.CascadedJobImportDocLimit > 0 &&
                            job_context.ImportFolderContext.ImportedBatchCount >= job_context.Job.CascadedJobImportDocLimit)
                        {
                            logger.LogInformation($"{job_context.ImportFolderContext.ImportedBatchCount} documents have been found: Import Document Limit ({job_context.Job.CascadedJobImportDocLimit}) has been reached.");
                            next_state_action = JobFlowActions.SwitchToCascadedJob;
                        }
                        else
                        {
                            next_state_action = JobFlowActions.SelectImportFolder;
                        }
                    }
                    else
                    {
                        // With no folder run, closing the batch ends the run, showing the
                        // processed document count first if the job asks for it.
                        if (job_context.Job.DisplayOutputDocumentCountAtJobCompletion && job_context.ProfiledDocumentCount > 0)
                        {
                            LoggingNotification.LogInformationAndShowUser($"{job_context.ProfiledDocumentCount} Documents Processed", ApplicationInfo.ApplicationName);
                            job_context.ProfiledDocumentCount = 0;
                        }

                        return JobActionResult.Completed;
                    }

                    break;
            }
        }

        return JobActionResult.Completed;
    }

    #region Helpers

    /// <summary>
    /// Builds the text of the failure dialog. The word file or files follows the number of selected
    /// paths, and the restore note is added only when the job deletes files after importing.
    /// </summary>
    private static void NotifyUserAboutImportFileFailure(JobConfiguration job, ImportFileOptions import_file_options, ImportFileResult import_result)
    {
        var files = import_file_options.Details.FilePaths!.Length == 1 ? "file" : "files";

        var messages = new List<string> {$"Error whilst processing {import_file_options.Details.FilePaths.Length} {files}."};

        if (job.DeleteFileAfterImporting)
        {
            messages.Add("Any selected documents have been restored to their original location.");
        }

        messages.Add("Error Description - " + import_result.ErrorMessage);

        LoggingNotification.LogWarningAndShowUser(String.Join("\n\n", messages), "Import File Failed");
    }

    /// <summary>
    /// Maps the pending user action, and then the batch's state, to the first step to run. A user
    /// action wins, except ReleaseBatch, which takes effect only when no prompt or target
    /// assignment is pending. With no deciding action but a batch, the checks run in order: output
    /// settings, fixed page count, documents missing targets. With no batch and no deciding action,
    /// the result is None.
    /// </summary>
    private static JobFlowActions DetermineNextAction(JobContext job_context)
    {
        var release_batch = false;
        
        if (job_context.UserAction != null)
        {
            if (job_context.UserAction.Action == JobUserActions.AcquirePages)
            {
                return JobFlowActions.AcquirePages;
            }

            if (job_context.UserAction.Action == JobUserActions.ReleaseBatch)
            {
                release_batch = true;
            }

            if (job_context.UserAction.Action == JobUserActions.ScanPages)
            {
                return JobFlowActions.ScanBatch;
            }

            if (job_context.UserAction.Action == JobUserActions.SelectImportFile)
            {
                return JobFlowActions.SelectImportFile;
            }

            if (job_context.UserAction.Action == JobUserActions.ImportFolder)
            {
                // A new folder import request drops any earlier folder run.
                job_context.ImportFolderContext = null;
                return JobFlowActions.SelectImportFolder;
            }

            if (job_context.UserAction.Action == JobUserActions.ShowJobForm)
            {
                return JobFlowActions.ShowJobForm;
            }

            if (job_context.UserAction.Action == JobUserActions.Reload)
            {
                return JobFlowActions.ReloadBatch;
            }

            if (job_context.UserAction.Action == JobUserActions.CloseBatch)
            {
                return JobFlowActions.CloseBatch;
            }
        }

        if (job_context.BatchContext != null)
        {
            // The batch's extended properties are expected to be BatchExtendedProperties here.
            var properties = job_context.BatchContext.Batch.ExtendedProperties as BatchExtendedProperties;

            if (job_context.Job.PromptForJobOutputSettings && properties!.UserPromptedJobOutputValues == null)
            {
                return JobFlowActions.PromptOutputSettings;
            }

            // The fixed page count prompt needs all three job settings: the prompt enabled,
            // FixedPageCount among the detection methods, and batch scanning. It is asked once per
            // batch, because the answer is kept on the batch.
            if (job_context.Job.PromptForFixedPageCount && job_context.Job.DocumentDetectionMethods().HasFlag(DocumentDetectionMethods.FixedPageCount) && job_context.Job.UseBatchScanning)
            {
                if (properties!.UserPromptedFixedPageCount == null)
                {
                    return JobFlowActions.PromptFixedPageCount;
                }
            }

            // if any document doesnt have Output Targets set then prompt profiling
            if (job_context.BatchContext.Batch.Documents.Any(document => (document.ExtendedProperties as DocumentExtendedProperties)!.OutputStates == null))
            {
                return JobFlowActions.PromptProfiling;
            }

            // Reached only when every document already has targets, so a release goes straight to
            // profiling.
            if (release_batch)
            {
                return JobFlowActions.ProfileBatch;
            }
        }

        return JobFlowActions.None;
    }

    /// <summary>
    /// Asks what to do with the batch when it holds releasable imported files or scanned pages,
    /// then completes or aborts it, updates the audit tables, and deletes its storage. Keep saves
    /// the batch and returns early. Cancelled, including a failed release or keep, leaves the batch
    /// open. Every other path that reaches the end returns DeleteBatch, including after a release
    /// or when no dialog was shown.
    /// </summary>
    public static async Task<ReleaseChoices> CloseBatch(JobContext job_context, AppContext app_context, IEventNotifier event_notifier, ILogger logger)
    {
        if (job_context.BatchContext != null)
        {
            var batch = job_context.BatchContext.Batch;

            if (batch != null)
            {
                // The dialog is shown when any page's parent source file can be released, or when
                // the batch was scanned and has pages. Any other batch is closed without asking.
                if (batch.Pages().Any(page => page.SourceDocument?.SourceFile?.ParentSourceFile.CanRelease() == true) ||
                    batch.InitialSource == BatchSources.Scan && batch.Pages().Any())
                {
                    var keep_button = new CustomMessageBoxButton<ReleaseChoices>("&Keep", ReleaseChoices.KeepBatch, "Keep this batch", true);

                    // Keep stays visible but is disabled when the kiosk mode is WithKiosk.
                    if (app_context.AppConfig.KioskMode == KioskModes.WithKiosk)
                    {
                        keep_button.Enabled = false;
                        keep_button.Tooltip = "Keep not allowed in embedded kiosk mode";
                    }

                    var release_button = new CustomMessageBoxButton<ReleaseChoices>("&Release", ReleaseChoices.Release, String.Empty, true);

                    // Holds the parent source files and their companions for every releasable
                    // page, without duplicates.
                    var files_to_release = FilesToRelease(batch);

                    // Originals can be released unchanged only when there are files to release, no
                    // releasable source file is partially profiled, and no page came from a
                    // scanner.
                    var release_original_files = files_to_release.Length != 0 &&
                                                 !job_context.BatchContext.Batch.PartiallyProfiledSourceFiles().Any(source_file => source_file.CanRelease()) &&
                                                 !job_context.BatchContext.Batch.Pages().Any(page => page.ScanSource != null);

                    // A scanned batch always releases as a TIF and never as originals.
                    if (batch.InitialSource == BatchSources.Scan)
                    {
                        release_button.Tooltip = "Release scanned pages to the import directory as a single TIF document";
                        release_button.Text = "&Release as TIF";
                        release_button.Enabled = true;
                        release_original_files = false;
                    }
                    else if (release_original_files)
                    {
                        release_button.Tooltip =
                            $"Release the {(files_to_release.Length > 1 ? $"{files_to_release.Length} original files" : "original file")} (discarding any changes)";
                    }
                    else
                    {
                        // Lists the releasable, partially profiled source files by location, so
                        // the tooltip can explain why the originals cannot be released.
                        var partially_profiled_source_files =
                            String.Join(", ",
                                job_context.BatchContext.Batch.PartiallyProfiledSourceFiles().Where(source_file => source_file.CanRelease())
                                    .Select(source_file => $"'{source_file.SourceDetails.SourceLocation}'"));

                        release_button.Text = "&Release as TIF";
                        release_button.Tooltip =
                            $"Release the batch to the import directory as a single TIF document. (Unable to release the batch as it contains partially profiled documents\n\n{partially_profiled_source_files})";
                        // A job that outputs only the original document cannot release the batch
                        // as a TIF.
                        release_button.Enabled = !job_context.Job.OutputOriginalDocumentOnly;
                    }

                    var buttons = new[]
                    {
                        keep_button,
                        release_button,
                        new CustomMessageBoxButton<ReleaseChoices>("&Delete", ReleaseChoices.DeleteBatch, "Delete this batch", !job_context.Job.DisableDelete()),
                        new CustomMessageBoxButton<ReleaseChoices>("&Cancel", ReleaseChoices.Cancelled, String.Empty, true)
                    };

                    // The dialog returns the ReleaseChoices value of the button the user pressed.
                    var user_choice = CustomMessageBox_Dialog.Show(app_context, job_context.MainWindowHandle,
                        "Do you want to keep this batch to work on later, or release it to another operator, or permanently delete the batch?", buttons,
                        CustomMessageBoxIcons.Question, -1, 3, String.Empty, logger);

                    if (user_choice == ReleaseChoices.Cancelled)
                    {
                        return user_choice;
                    }

                    logger.LogInformation($"User selected to {user_choice} the batch");

                    var release_batch = new ReleaseBatch(logger);

                    switch (user_choice)
                    {
                        // Delete needs no extra work here; the batch is completed or aborted and
                        // then deleted after this switch.
                        case ReleaseChoices.DeleteBatch:
                            break;

                        case ReleaseChoices.Release:

                            // Originals are restored to where they came from. A scanned batch is
                            // released as a TIF after prompting for a file name, and any other
                            // batch as a TIF with its companion files. A false result from either
                            // TIF release becomes Cancelled, and the batch stays open.
                            if (release_original_files)
                            {
                                release_batch.AsRemainingOriginalDocuments(files_to_release, job_context, app_context);
                            }
                            else if (batch.InitialSource == BatchSources.Scan)
                            {
                                if (!release_batch.AsTifWithPromptForFileName(job_context, app_context, logger))
                                {
                                    return ReleaseChoices.Cancelled;
                                }
                            }
                            else if (!release_batch.AsTifWithAnyCompanionFiles(job_context, app_context, logger))
                            {
                                return ReleaseChoices.Cancelled;
                            }

                            break;

                        case ReleaseChoices.KeepBatch:

                            // KeepBatch saves the batch and clears BatchContext itself. The view
                            // is then disposed and the method returns before the completion, audit
                            // and delete steps run.
                            if (KeepBatch(job_context))
                            {
                                await job_context.ViewManager.BatchDisposedAsync();
                                return user_choice;
                            }

                            return ReleaseChoices.Cancelled;
                    }
                }

                // A batch with at least one completed document counts as completed. Otherwise it
                // is aborted, which also gives back the batch identifiers.
                if (job_context.BatchContext.Batch.CompletedDocuments?.Any() == true)
                {
                    OnBatchCompleted(app_context, job_context, logger);
                }
                else
                {
                    OnBatchAborted(app_context, job_context, logger);
                }

                // Audit updates need both the job setting and an audit licence, and they apply
                // only to file or folder imports.
                if (job_context.Job.UpdateAuditDatabase && app_context.License.LicensedForAudit)
                {
                    if (batch.InitialSource == BatchSources.ImportFile ||
                        batch.InitialSource == BatchSources.ImportFolder)
                    {
                        logger.LogDebug("Removing PRO current work audit");

                        // Every current-work entry for the job is removed with the * pattern. Each
                        // input file still in use is then recorded as deleted work, with its
                        // creation date, or the current time when that date is missing.
                        AuditEvents.RemoveFileFromCurrentWorkAuditTable(app_context, job_context.Job.Name, "*", event_notifier, logger);

                        foreach (var input_file in batch.SourceDocumentsInUse().Where(file => file.Source == FileSources.InputFile).ToList())
                        {
                            AuditEvents.AddFileToDeletedWorkAuditTable(app_context, job_context.Job.Name, input_file.CurrentLocation,
                                input_file.CreatedDate ?? DateTime.Now, event_notifier, logger);
                        }
                    }
                }

                // The view lets go of the batch before its storage is deleted.
                await job_context.ViewManager.BatchDisposedAsync();
                DeleteLoadedBatch(job_context);
            }
            else
            {
                await job_context.ViewManager.BatchDisposedAsync();
            }

            // Also reached when the batch is null, so BatchContext is always cleared once a batch
            // context was present.
            job_context.BatchContext = null;
        }

        return ReleaseChoices.DeleteBatch;
    }

    /// <summary>
    /// Collects what a release of originals must hand back. For each page whose parent source file
    /// can be released, it takes the page's companion files followed by that parent, and it removes
    /// duplicates across pages.
    /// </summary>
    private static SourceFile[] FilesToRelease(Batch batch)
    {
        return batch
            .Pages()
            .Where(page => page.SourceDocument?.SourceFile?.ParentSourceFile?.CanRelease() == true)
            .SelectMany(page => (page.SourceDocument.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(page.SourceDocument.SourceFile.ParentSourceFile))
            .Distinct()
            .ToArray();
    }

    /// <summary>
    /// Builds barcode search options for a given page area. A barcode whose types are All, None or
    /// Skip gets no search options.
    /// </summary>
    private static BatchBarcodeSearchOptions GetJobBatchBarcodeSearchOptions(JobConfiguration job, Rectangle image_area, ILogger logger)
    {
        var options = new BatchBarcodeSearchOptions
        {
            MaxPageSize = job.BcrMaxPageSize
        };

        BarcodeTypeFlags[] types = [BarcodeTypeFlags.All, BarcodeTypeFlags.None, BarcodeTypeFlags.Skip];

        if (!types.Contains(job.BatchHeaderBarcodeTypes))
        {
            var builder = new BarcodeSearchOptionsBuilder(job.BatchHeaderBarcode, image_area.Size, logger);
            options.BatchHeaderBarcodeSearchOptions = builder.Build();
        }

        if (!types.Contains(job.BarcodeTypes))
        {
            var builder = new BarcodeSearchOptionsBuilder(job.Barcode1, image_area.Size, logger);
            options.DocumentBarcode1SearchOptions = builder.Build();
            // Only exception documents are routed when the no-routing exception flag is set and
            // each barcode starts exactly one page.
            options.RouteOnlyExceptionDocuments = job.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.ExceptionDirBarcodeOpNoRouting) && job.BarcodeFixedPageCount == 1;
        }

        // A fixed page count is also applied when the barcode types are None; only All and Skip
        // leave it unset.
        if (job.BarcodeTypes is not BarcodeTypeFlags.All and not BarcodeTypeFlags.Skip)
        {
            options.FixedPageCount = job.BarcodeFixedPageCount;
        }

        if (!types.Contains(job.Barcode2Types))
        {
            var builder = new BarcodeSearchOptionsBuilder(job.Barcode2, image_area.Size, logger);
            options.DocumentBarcode2SearchOptions = builder.Build();
        }

        return options;
    }

    /// <summary>
    /// Reprocesses the batch's pages from their source documents under the current job, as if they
    /// had just been acquired. Errors are only logged. Either way the view is refreshed and a page
    /// is selected.
    /// </summary>
    private static async Task ReloadBatch(AppContext app_context, JobContext job_context, IMemoryServices memory_services, ILogger logger, IEventNotifier event_notifier)
    {
        try
        {
            logger.LogInformation("Reloading batch using job '{job_name}'", job_context.Job.Name);

            // The distinct source documents are captured before the documents are cleared, because
            // the pages are rebuilt from them.
            var input_files = job_context.BatchContext!.Batch.Pages().Select(p => p.SourceDocument).Distinct().ToList();

            job_context.BatchContext.Batch.Documents?.Clear();
            job_context.BatchContext.Batch.BarcodeSummary = null;
            job_context.BatchContext.BatchPropertiesForKfi.Clear();
            job_context.BatchContext.KfiUserVariables.ClearValues();
            // New extended properties drop the user's output settings and fixed page count
            // answers, so DetermineNextAction asks for them again.
            job_context.BatchContext.Batch.ExtendedProperties = BatchExtendedProperties.CreateEmpty();
            job_context.ImportFolderContext = null;

            EnhanceProfileConfiguration enhancement_profile;
            BarcodeExceptionFlags route_barcode_exceptions_compare_flag;

            // The enhancement profile and the barcode exception flag follow how the batch was
            // first acquired. Any source other than a file or folder import is treated as
            // scanning.
            switch (job_context.BatchContext.Batch.InitialSource)
            {
                case BatchSources.ImportFile:
                    enhancement_profile = job_context.Job.CurrentImportFileEnhancementProfile();
                    route_barcode_exceptions_compare_flag = BarcodeExceptionFlags.ImportFile;
                    break;

                case BatchSources.ImportFolder:
                    enhancement_profile = job_context.Job.CurrentImportFolderEnhancementProfile();
                    route_barcode_exceptions_compare_flag = BarcodeExceptionFlags.ImportFolder;
                    break;

                default:
                    enhancement_profile = job_context.Job.CurrentScanningEnhancementProfile();
                    route_barcode_exceptions_compare_flag = BarcodeExceptionFlags.Scanner;
                    break;
            }
            
            // May switch resizing off in the chosen profile before it is used.
            DisableResizingForLiteLicenses(app_context, enhancement_profile, logger);

            var import_renderer = ImportRendererFactory.Create(job_context.Job, app_context.License, logger);
            var pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(job_context.BatchContext.BatchManager, job_context.BatchContext.Batch, job_context.ItemProgressFactory,
                input_files, import_renderer);

            var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory(app_context, job_context, logger);
            
            var process_acquired_pages_options = GetJobProcessAcquiredPagesOptions(job_context, enhancement_profile, route_barcode_exceptions_compare_flag,
                pattern_redaction_result_filter_factory, logger);
            
            // The harvested pages are appended to the emptied batch.
            var page_range_options = new PageRangeActionOptions { BatchPageAction = BatchPageActions.Append };

            DocumentImportManager.ProcessAcquiredPages(process_acquired_pages_options, pages, page_range_options, app_context, event_notifier, CancellationToken.None,
                memory_services, logger, ((BatchExtendedProperties)job_context.BatchContext.Batch.ExtendedProperties).ImageDensityDetails);

            job_context.BatchContext.Batch.AddSnapshot("Reloaded Batch", 0);
            job_context.BatchContext.Batch.LockUndoHistory();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.ToString());
        }
        finally
        {
            await job_context.ViewManager.BatchChanged(job_context.BatchContext!.Batch);

            // Keeps the page the user was viewing if it still exists after the reload. Otherwise
            // the first page is selected; for example, index 7 in a 5-page batch falls back to
            // index 0.
            if (job_context.ViewManager.ViewedPageIndex.IsBetweenMinMax(0, job_context.BatchContext.Batch.PageCount() - 1))
            {
                job_context.ProfileViewManager.SelectPageByIndex(job_context.ViewManager.ViewedPageIndex);
            }
            else
            {
                job_context.ProfileViewManager.SelectPageByIndex(0);
            }
        }
    }

    /// <summary>
    /// Decides whether the import form is needed and returns either the options for
    /// SelectImportFile or UserCancelled. InsertAt and Replace always show the form. Other page
    /// actions show it only when Edrms import is enabled and the batch already has pages.
    /// </summary>
    private static ShowImportFileFormResult ShowImportFileForm(AppContext app_context, JobContext job_context, ShowImportFileFormOptions import_options, ILogger logger)
    {
        // determine if user should be shown import form if target page is an existing page or they're looking to open from edrms
        var batch_page_count = job_context.BatchContext?.Batch?.PageCount() ?? 0;
        var batch_has_pages = batch_page_count > 0;
        var use_edrms = false;

        bool show_import_form;
        if (import_options.PageAction is BatchPageActions.InsertAt or BatchPageActions.Replace)
        {
            show_import_form = true;
        }
        else
        {
            use_edrms = JobUtil.ImportFromEdrmsEnabled(import_options.Job, app_context, logger);
            // With Edrms enabled and an empty batch, no form is shown, but the file selection
            // still uses Edrms through use_edrms.
            show_import_form = use_edrms && batch_has_pages;
        }

        if (show_import_form)
        {
            using var import_form = new Import_Form(app_context, logger);

            var params0 = new ImportFormParams
            {
                BatchPageCount = batch_page_count,
                AppContext = app_context,
                ImportPageAction = import_options.PageAction,
                Job = import_options.Job,
                Owner = job_context.MainWindowHandle,
                StartingPageNumber = import_options.StartingPageNumber
            };

            logger.LogInformation("Showing Import Form");
            
            var result = import_form.ShowDialog(params0);

            // A cancel on the form makes Process end the run as UserCancelled.
            if (result.UserCancelled) return new ShowImportFileFormResult { UserCancelled = true };

            // The options are cloned into the initiator so that a failed selection or import can
            // reopen the form.
            return new ShowImportFileFormResult
            {
                SelectImportFileOptions = new SelectImportFileOptions
                {
                    InitiatorOptions = new InitiatorOptions
                    {
                        Initiator = JobInitiators.ImportFile,
                        ShowImportFileFormOptions = import_options.Clone()
                    },
                    Job = import_options.Job,
                    ImportFromEdrms = result.ImportFromEdrms,
                    PagesActionOptions = result.PageActionOptions
                }
            };
        }

        // Without the form, the initiator is a new InitiatorOptions with no form to return to. The
        // page action and starting page pass through unchanged.
        return new ShowImportFileFormResult
        {
            SelectImportFileOptions = new SelectImportFileOptions
            {
                InitiatorOptions = new InitiatorOptions(),
                Job = import_options.Job,
                ImportFromEdrms = use_edrms,
                PagesActionOptions = new PageRangeActionOptions
                {
                    BatchPageAction = import_options.PageAction,
                    FirstPageNumber = import_options.StartingPageNumber
                }
            }
        };
    }

    /// <summary>
    /// Lets the user pick files to import. On success it makes sure a batch exists for them, fills
    /// import_file_options and returns true. On failure or cancel it returns false and sets
    /// import_file_options to null.
    /// </summary>
    private static bool SelectImportFile(AppContext app_context, JobContext job_context, SelectImportFileOptions import_options, ILogger logger,
        out ImportFileOptions? import_file_options)
    {
        // make sure JobContext has the correct job (the user may have chosen a different job in the Job Form)
        EnsureJobOnJobContext(app_context, job_context, import_options.Job, logger);
        
        var create_new_batch_context = false;
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger);

        // The placeholder replacer is given the first document's page count, which is 0 when there
        // is no batch or document, and the current time.
        placeholder_replacer
            .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(job_context.BatchContext?.Batch.Documents.FirstOrDefault()?.Pages.Count ?? 0))
            .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

        var import_file_selection_result = ImportFileManager.SelectFileToImport(job_context.Job, app_context, placeholder_replacer, import_options.ImportFromEdrms, job_context.MainWindowHandle, logger);

        if (import_file_selection_result.Succeeded && !import_file_selection_result.UserCancelled)
        {
            // Only the first import starts a batch. IsNewBatch records this so that a failed
            // render deletes the whole batch instead of undoing appended pages.
            if (job_context.BatchContext == null)
            {
                // start new batch
                create_new_batch_context = true;
                // The new batch's base import folder is the job's input directory with its
                // placeholders replaced.
                var target = placeholder_replacer.Replace(job_context.Job.GetDefInputDirectoryOrDefault(app_context));
                CreateBatchContext(app_context, job_context, Batch.CreateNew(BatchSources.ImportFile, target, BatchExtendedProperties.CreateEmpty), logger);
                // OnBatchStart runs after CreateBatchContext because it reads the batch's Guid and
                // sets its identifiers.
                OnBatchStart(app_context, job_context, logger);
            }

            import_file_options = new ImportFileOptions
            {
                InitiatorOptions = import_options.InitiatorOptions,
                Job = import_options.Job,
                IsNewBatch = create_new_batch_context,
                Details = import_file_selection_result.ImportFileDetails!,
                PagesActionOptions = import_options.PagesActionOptions
            };

            return true;
        }

        import_file_options = null;
        return false;
    }

    /// <summary>
    /// Deletes the batch's stored state by its Guid and detaches it from the context. A
    /// BatchContext is required.
    /// </summary>
    private static void DeleteLoadedBatch(JobContext job_context)
    {
        job_context.BatchContext!.BatchManager.Delete(job_context.BatchContext.Batch.Guid);
        job_context.BatchContext = null;
    }

    /// <summary>
    /// Builds the factory for pattern redaction result filters. Its UI context is owned by the main
    /// window, allows every dialog, and uses the job's progress factory.
    /// </summary>
    private static IPatternRedactionResultFilterFactory CreatePatternRedactionResultFilterFactory(AppContext app_context, JobContext job_context, ILogger logger)
    {
        var ui_context = new ConnectorUIContext
        {
            DialogFilter = DialogFilter.All,
            OwnerWindow = new WrappedWindowReference(job_context.MainWindowHandle),
            ItemProgressFactory = job_context.ItemProgressFactory
        };

        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job_context.Job, app_context, logger);

        return new PatternRedactionResultFilterFactory(
            app_context.ConnectorServices.CreateConnectorActionExecutorFactory(),
            placeholder_replacer,
            ui_context,
            logger
        );
    }

    /// <summary>
    /// Rolls back a failed or cancelled render of imported files and builds the result. Input files
    /// and their companions go back to their original location. A new batch is aborted and deleted,
    /// while an existing batch undoes the appended pages.
    /// </summary>
    private static ImportFileResult OnDocumentRenderError(AppContext app_context, JobContext job_context, ImportFileOptions import_file_options,
        List<InputDocument>? input_documents, Exception ex, ILogger logger)
    {
        var source_files = input_documents!
            .Where(d => d.SourceFile?.Source == FileSources.InputFile)
            .SelectMany(d => (d.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(d.SourceFile))
            .Distinct()
            .ToArray();

        if (source_files.Any())
        {
            // restore the files to their original location
            var release_batch = new ReleaseBatch(logger);
            release_batch.AsRemainingOriginalDocuments(source_files, job_context, app_context);
        }

        if (import_file_options.IsNewBatch)
        {
            OnBatchAborted(app_context, job_context, logger);
            DeleteLoadedBatch(job_context);
        }
        else
        {
            // undo the appended pages
            job_context.BatchContext!.Batch.Undo();
            
            // Clear the redo buffer, in case the aborted pages were on the redo stack.
            job_context.BatchContext.Batch.ClearRedo();
        }

        // Cancellation gives a null message, which Process treats as needing no dialog.
        var message = (ex is OperationCanceledException)
            ? null
            : new DocumentRenderErrorMessageFormatter().Format(ex);

        return new ImportFileResult
        {
            Succeeded = false,
            ErrorMessage = message
        };
    }

    #endregion

    #region Import Separator

    /// <summary>
    /// Inserts a separator page file at a zero-based index, or replaces the page there, and then
    /// saves the batch. A storage failure throws an IOException; otherwise the result reports
    /// success.
    /// </summary>
    public static async Task<ImportFileResult> ImportSeparator(AppContext app_context, JobContext job_context, string separator_file_path, int insert_at_index,
        bool replace_existing_page, IMemoryServices memory_services, ILogger logger, IEventNotifier event_notifier)
    {
        // The separator is stored as an inserted file, not an input file, so the rollback helpers
        // in this class, which restore only InputFile sources, leave it alone.
        var source_action = FileSources.InsertedFile;

        var input_documents = new List<InputDocument>
        {
            new()
            {
                SourceFile = SourceFile.CreateNew(
                    new SourceDetailsInsertedSeparator
                    {
                        SourceLocation = separator_file_path
                    }, source_action,
                    FileUtil.GetFileSize(separator_file_path), FileUtil.GetCreationDateTime(separator_file_path))
            }
        };

        var store_result = job_context.BatchContext!.BatchManager.StoreDocuments(job_context.BatchContext.Batch, input_documents);

        if (store_result.FileSystemResult != FileSystemResult.Success)
        {
            throw new IOException(store_result.ErrorMessage);
        }

        var import_renderer = ImportRendererFactory.Create(job_context.Job, app_context.License, logger);
        var pages = await PageHarvester.HarvestPagesFromSourceFilesAsync(job_context.BatchContext.BatchManager, job_context.BatchContext.Batch, job_context.ItemProgressFactory, input_documents, import_renderer);

        // An empty enhancement profile and BarcodeExceptionFlags.None leave the separator page
        // unenhanced and turn off both barcode failure checks.
        var enhancement_profile = new EnhanceProfileConfiguration();
            
        var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory(app_context, job_context, logger);
        var process_acquired_pages_options = GetJobProcessAcquiredPagesOptions(job_context, enhancement_profile, BarcodeExceptionFlags.None, pattern_redaction_result_filter_factory,
            logger);
        // No import redaction runs on a separator page.
        process_acquired_pages_options.RedactionOptions = null;

        // The index is zero-based but FirstPageNumber is one-based, so insert_at_index 4 becomes
        // page 5. One page is replaced there when replacing; otherwise none is.
        var page_range_options = new PageRangeActionOptions
        {
            FirstPageNumber = insert_at_index + 1,
            BatchPageAction = replace_existing_page ? BatchPageActions.Replace : BatchPageActions.InsertAt,
            ReplacePageCount = replace_existing_page ? 1 : 0
        };

        DocumentImportManager.ProcessAcquiredPages(process_acquired_pages_options, pages, page_range_options, app_context, event_notifier, CancellationToken.None, memory_services,
            logger, ((BatchExtendedProperties)job_context.BatchContext.Batch.ExtendedProperties).ImageDensityDetails);

        SaveBatch(job_context);

        return new ImportFileResult
        {
            Succeeded = true
        };
    }

    #endregion

    /// <summary>
    /// With a Lite licence, resizing is switched off when the profile resizes and its settings
    /// enable it. The change is made on the profile object the caller passes in and then uses for
    /// the import.
    /// </summary>
    private static void DisableResizingForLiteLicenses(AppContext app_context, EnhanceProfileConfiguration enhancement_profile, ILogger logger)
    {
        if (app_context.License.LicenseLevel == LicenseLevels.Lite && enhancement_profile.Resize &&
            ResizeEnhancement.ResizeEnabled(enhancement_profile.CurrentResizeSettings()))
        {
            logger.LogWarning("Resizing images is not available when using a Lite license");
            enhancement_profile.RescaleDPI = false;
            enhancement_profile.ResizeImageMode = ResizeUnits.None;
        }
    }
        
    #region Import Folder

    /// <summary>
    /// True for the three results that mean a valid file could not be opened, no longer exists, or
    /// is missing.
    /// </summary>
    private static bool FileWasInUseOrMissing(FileSystemResult result)
    {
        return result is FileSystemResult.ValidLogicFileButCannotOpen or FileSystemResult.ValidLogicFileNoLongerExists or FileSystemResult.ValidLogicFileMissing;
    }

    /// <summary>
    /// When a folder import render is cancelled, the input files and their companions are restored
    /// and the batch is aborted. Unlike OnDocumentRenderError, this does not delete the batch.
    /// </summary>
    private static void OnImportFolderDocumentRenderCancellation(AppContext app_context, JobContext job_context, List<InputDocument> input_documents, ILogger logger)
    {
        var source_files = input_documents
            .Where(d => d.SourceFile?.Source == FileSources.InputFile)
            .SelectMany(d => (d.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(d.SourceFile))
            .Distinct()
            .ToArray();

        if (source_files.Any())
        {
            // restore the documents to their original location
            var release_batch = new ReleaseBatch(logger);
            release_batch.AsRemainingOriginalDocuments(source_files, job_context, app_context);
        }

        OnBatchAborted(app_context, job_context, logger);
    }

    /// <summary>
    /// Shows a fixed notice made of two paragraphs.
    /// </summary>
    private static void NotifyUserAboutFolderImportCancellation()
    {
        var messages = new List<string>
        {
            "Import from folder was cancelled."
        };

        messages.Add("Any documents have been restored to the Job's import folder");

        LoggingNotification.LogInformationAndShowUser(String.Join("\n\n", messages), "Import Folder Cancelled");
    }

    /// <summary>
    /// Handles a render error during a folder import. When the user picks files one at a time, the
    /// files go back where they came from; otherwise copies go to the errors folder. The batch is
    /// aborted and the formatted error text is returned.
    /// </summary>
    private static string HandleImportFolderDocumentRenderError(AppContext app_context, JobContext job_context, ImportFolderOptions import_options,
        List<InputDocument> input_documents, string errors_folder, Exception ex, ILogger logger)
    {
        var source_files = input_documents
            .Where(d => d.SourceFile?.Source == FileSources.InputFile)
            .SelectMany(d => (d.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(d.SourceFile))
            .Distinct()
            .ToArray();

        if (source_files.Any())
        {
            if (import_options.PromptForNextFile)
            {
                // restore the documents to their original locations
                var release_batch = new ReleaseBatch(logger);
                release_batch.AsRemainingOriginalDocuments(source_files, job_context, app_context);
            }
            else
            {
                // ToArray enumerates the returned sequence so that any deferred copying runs now.
                // The array itself is discarded.
                _ = DocumentOutputManager.CopyDocumentsToExceptionsFolder(errors_folder, source_files, logger).ToArray();
            }
        }

        OnBatchAborted(app_context, job_context, logger);

        return new DocumentRenderErrorMessageFormatter().Format(ex);
    }

    /// <summary>
    /// Interactive folder imports, which prompt for the next file or a sub folder, show the error
    /// at once. Unattended ones log it and queue it in UnreportedErrors, which Process reports when
    /// the folder run stops.
    /// </summary>
    private static void NotifyUserAboutFolderImportFailure(ImportFolderContext import_folder_context, ImportFolderOptions import_options, string errors_folder,
        string error_message, ILogger logger)
    {
        var messages = new List<string>
        {
            "Error whilst importing from folder."
        };

        if (import_options.PromptForNextFile)
        {
            messages.Add("Any selected documents have been restored to their original location.");
        }
        else
        {
            messages.Add($"Any selected documents have been move to the errors folder '{errors_folder}'");
        }

        messages.Add("Error Description - " + error_message);

        var string_message = String.Join("\n\n", messages);

        if (import_options is { PromptForNextFile: true } or { PromptForSubFolder: true })
        {
            LoggingNotification.LogWarningAndShowUser(string_message, "Import Folder Failed");
        }
        else
        {
            logger.LogWarning(string_message);
            
            import_folder_context.UnreportedErrors.Add(new ImportFolderError
            {
                Description = string_message,
                Occurred = DateTimeOffset.Now
            });
        }
    }

    #endregion

    /// <summary>
    /// Gathers the job settings that page processing needs for separation, barcodes, enhancement,
    /// rendering and redaction. route_barcode_exceptions_compare_flag names the acquisition source,
    /// and None turns off both barcode failure checks.
    /// </summary>
    private static ProcessAcquiredPagesOptions GetJobProcessAcquiredPagesOptions(JobContext job_context, EnhanceProfileConfiguration enhancement_profile,
        BarcodeExceptionFlags route_barcode_exceptions_compare_flag, IPatternRedactionResultFilterFactory pattern_redaction_result_filter_factory, ILogger logger)
    {
        var job = job_context.Job;

        var document_detection_methods = job.DocumentDetectionMethods();

        // Cover page detection with no document barcode and a barcode page count above zero uses
        // BarcodeFixedPageCount in place of FixedPageCount.
        var cover_page = document_detection_methods.HasFlag(DocumentDetectionMethods.CoverPage) && job.BarcodeTypes == BarcodeTypeFlags.None && job.BarcodeFixedPageCount > 0;

        // Barcode search options are built on demand for each image area through a delegate. The
        // white percent becomes a fraction, so 10 becomes 0.1. Both barcode failure checks need
        // exception routing with a directory, a source flag other than None, no no-routing flag,
        // and the source's flag set.
        return new ProcessAcquiredPagesOptions
        {
            BatchContext = job_context.BatchContext!,
            DocumentDetectionMethods = document_detection_methods,
            FixedPageCount = cover_page ? job.BarcodeFixedPageCount : job.FixedPageCount,
            ExtendedPropertiesCreator = () => new DocumentExtendedProperties(),
            SeparatorPageSearchAreaPercent = job.SeparatorPageSearchArea,
            SeparatorPageWhitePercentLimit = Convert.ToDouble(job.SeparatorPageWhitePercent) / 100, // 10 = 10%
            GetBatchBarcodeSearchOptions = image_area => GetJobBatchBarcodeSearchOptions(job, image_area, logger),
            BatchHeaderMasks = GetBatchHeaderBarcodeMasks(job),
            DocumentBarcodeMasks = GetDocumentBarcodeMasks(job),
            FailIfFirstPageIsMissingBatchHeaderBarcode = job.BarcodeRouteExceptions &&
                                                         !String.IsNullOrWhiteSpace(job.BarcodeRouteExceptionsDirectory) &&
                                                         route_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None &&
                                                         !job.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.ExceptionDirBarcodeOpNoRouting) &&
                                                         job.BarcodeRouteExceptionFlags.HasFlag(route_barcode_exceptions_compare_flag),
            FailIfMissingExpectedDocumentBarcode = job.BarcodeRouteExceptions &&
                                                   !String.IsNullOrWhiteSpace(job.BarcodeRouteExceptionsDirectory) &&
                                                   route_barcode_exceptions_compare_flag != BarcodeExceptionFlags.None &&
                                                   !job.BarcodeRouteExceptionFlags.HasFlag(BarcodeExceptionFlags.ExceptionDirBarcodeOpNoRouting) &&
                                                   job.BarcodeRouteExceptionFlags.HasFlag(route_barcode_exceptions_compare_flag),
            EnhancementProfile = enhancement_profile,

            BitmapRenderSaveOptions = ImageDocumentRenderUtil.ImageSaveOptionsFromJob(job, ImageXFormat.Tiff),
            ItemProgressFactory = job_context.ItemProgressFactory,
            RedactionOptions = GetImportRedactionOptions(job),
            PatternRedactionResultFilterFactory = pattern_redaction_result_filter_factory,
            UseImageCleanupForOcr = job.UseImageCleanupForOcr
        };
    }

    /// <summary>
    /// Import-time redaction options. Branding is off, while PDF text extraction, opaque
    /// backgrounds and the OCR language come from the job. Only searches triggered OnImport are
    /// kept, and RedactionSearches is null when the job has no searches.
    /// </summary>
    public static AutoRedactWordsOptions GetImportRedactionOptions(JobConfiguration job)
    {
        var options = new AutoRedactWordsOptions
        {
            AllowBrandingInColour = false,
            BrandAnnotations = false,
            ExtractPdfTextMode = job.ExtractPdfText,
            ForceOpaqueBackground = job.BrandAnnotationsAsOpaque,
            RecognitionOptions = SearchAndRedactUtil.CreateRecognitionOptions(job.OcrLanguage)
        };

        options.RedactionSearches = job.RedactWordSearches?.Where(search => search.Trigger == RedactTriggers.OnImport).ToList();

        return options;
    }

    /// <summary>
    /// Each mask uses its start and end columns only when it is enabled; otherwise it is
    /// BarcodeValueMask.None.
    /// </summary>
    public static BatchHeaderBarcodeValueMasks GetBatchHeaderBarcodeMasks(JobConfiguration job)
    {
        return new BatchHeaderBarcodeValueMasks
        {
            BarcodeMask1 = job.BatchHeaderUseBarcodeMask
                ? new BarcodeValueMask(job.BatchHeaderBarcodeMaskStartingColumn, job.BatchHeaderBarcodeMaskEndingColumn)
                : BarcodeValueMask.None,
            BarcodeMask2 = job.BatchHeaderUseBarcodeMask2
                ? new BarcodeValueMask(job.BatchHeaderBarcodeMaskStartingColumn2, job.BatchHeaderBarcodeMaskEndingColumn2)
                : BarcodeValueMask.None
        };
    }

    /// <summary>
    /// Four masks, two for each document barcode. Each one uses its columns only when enabled,
    /// otherwise BarcodeValueMask.None.
    /// </summary>
    public static DocumentBarcodeValueMasks GetDocumentBarcodeMasks(JobConfiguration job)
    {
        return new DocumentBarcodeValueMasks
        {
            BarcodeMask1 = job.UseBarcodeMask
                ? new BarcodeValueMask(job.BarcodeMaskStartingColumn, job.BarcodeMaskEndingColumn)
                : BarcodeValueMask.None,
            BarcodeMask2 = job.UseBarcodeMask2
                ? new BarcodeValueMask(job.BarcodeMaskStartingColumn2, job.BarcodeMaskEndingColumn2)
                : BarcodeValueMask.None,
            Barcode2Mask1 = job.UseBarcode2Mask
                ? new BarcodeValueMask(job.Barcode2MaskStartingColumn, job.Barcode2MaskEndingColumn)
                : BarcodeValueMask.None,
            Barcode2Mask2 = job.UseBarcode2Mask2
                ? new BarcodeValueMask(job.Barcode2MaskStartingColumn2, job.Barcode2MaskEndingColumn2)
                : BarcodeValueMask.None
        };
    }

    /// <summary>
    /// Asks for a reason and saves the batch state marked as kept. Returns false on cancel or on a
    /// failed save. On success BatchContext is cleared, so callers must not use it afterwards.
    /// </summary>
    public static bool KeepBatch(JobContext job_context)
    {
        var reason = String.Empty;

        // get a reason from the user
        if (InputBox_Dialog.InputBox("Please enter the reason this batch is being kept:",
                $"{ApplicationInfo.ApplicationName} - Enter Reason", ref reason, job_context.MainWindowHandle) !=
            DialogResult.OK)
        {
            return false;
        }

        // The whole job context is serialised, so the saved state reflects the batch exactly as it
        // stands now.
        var models = StorageModelSerialiser.Serialise(job_context);
        models.HistoryRecord.Kept = true;
        models.HistoryRecord.KeptReason = reason;

        var success = job_context.BatchContext!.BatchManager.SaveState(models);

        if (success) job_context.BatchContext = null;

        return success;
    }

    /// <summary>
    /// Saves the batch state without marking it kept, and leaves BatchContext in place.
    /// </summary>
    public static bool SaveBatch(JobContext job_context)
    {
        var models = StorageModelSerialiser.Serialise(job_context);
        return job_context.BatchContext!.BatchManager.SaveState(models);
    }

    #region Popups and Prompts

    /// <summary>
    /// Shows the output settings form, starting from the job's output directory with placeholders
    /// replaced. Returns the user's values, or null on cancel or on any error, which is logged.
    /// </summary>
    private static UserPromptedJobOutputValues? PromptOutputSettings(JobConfiguration job, AppContext app_context, PlaceholderReplacer placeholder_replacer, IWin32Window owner,
        ILogger logger)
    {
        try
        {
            using var form = new JobOutputSettings_Form(app_context, logger);

            logger.LogInformation("Showing Job Output Settings Form");

            try
            {
                var text = placeholder_replacer.Replace(job.GetDefOutputDirectoryOrDefault(app_context));
                
                return form.ShowDialog(job, owner, text, job.ImageBaseFilename, job.ImageBaseNumber);
            }
            finally
            {
                logger.LogInformation("Job Output Settings Form Closed");
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.ToString());
            return null;
        }
    }

    /// <summary>
    /// Asks for pages per document until a whole number is entered or the text is left empty.
    /// Int32.TryParse accepts zero and negative numbers, and they are returned as entered. For
    /// example, 4 returns 4, four shows a warning and asks again, and empty text returns null.
    /// </summary>
    private static int? PromptForFixedPageCount(int default_value, IWin32Window owner, ILogger logger)
    {
        try
        {
            while (true)
            {
                var value = $"{default_value}";

                // The box starts from default_value on every attempt, discarding any invalid text.
                // The dialog result is not read, so a cancel is recognised only by empty text.
                InputBox_Dialog.InputBox("How many pages per document?", "Fixed Page Count", ref value, owner);

                if (Int32.TryParse(value, out var int_value))
                {
                    return int_value;
                }

                if (String.IsNullOrEmpty(value))
                {
                    // user cancelled
                    break;
                }

                LoggingNotification.LogWarningAndShowUser("Please enter a whole numeric value only", "Invalid value");
            }
            
            return null;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.ToString());
            return null;
        }
    }

    #endregion

    #region Output Targets

    /// <summary>
    /// Builds the output states for one document from the job's output type, or reports an error to
    /// the view and returns null. There is normally one state; a KFI job that saves the image twice
    /// gets a second state for the second KFI output file.
    /// </summary>
    private static List<DocumentOutputState>? DetermineTargets(AppContext app_context, JobContext job_context, BatchDocument document, ILogger logger)
    {
        // Index and zone exception files come from the document's likely input document, or from
        // the batch's primary input document when none is found.
        var input_document_to_begin_with = document.LikelyInputDocumentOrNull() ?? job_context.BatchContext!.Batch.PrimaryInputDocument;

        var output_state = new DocumentOutputState
        {
            Guid = Guid.NewGuid(),
            OriginalSourceDocument = document.GetOriginalImportFileOrNull(failIfNone: false),
            SourceIndexFile = input_document_to_begin_with?.IndexFile,
            ZoneExceptionsFile = input_document_to_begin_with?.ZoneExceptionsFile
        };

        var all_output_states = new List<DocumentOutputState> { output_state };

        // CombineDocuments takes precedence over the integration type. Type names are compared
        // ignoring case in the current culture, and any unlisted value must be a connector or
        // plugin id.
        if (job_context.Job.CombineDocuments)
        {
            output_state.Target = DocumentOutputTargets.UnidirectionalOutput;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "None", StringComparison.CurrentCultureIgnoreCase))
        {
            // None, Append and Prepend all export; they differ only in the file mode: replace all,
            // append to end, or append to beginning.
            output_state.Target = DocumentOutputTargets.Export;
            output_state.FileMode = OutputFileMode.ReplaceAll;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "Append", StringComparison.CurrentCultureIgnoreCase))
        {
            output_state.Target = DocumentOutputTargets.Export;
            output_state.FileMode = OutputFileMode.AppendToEnd;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "Prepend", StringComparison.CurrentCultureIgnoreCase))
        {
            output_state.Target = DocumentOutputTargets.Export;
            output_state.FileMode = OutputFileMode.AppendToBeginning;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "Email", StringComparison.CurrentCultureIgnoreCase))
        {
            output_state.Target = DocumentOutputTargets.Email;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "Forms Recognition", StringComparison.CurrentCultureIgnoreCase))
        {
            output_state.Target = DocumentOutputTargets.FormsRecognition;
        }
        else if (String.Equals(job_context.Job.IntegrationType, "KFI", StringComparison.CurrentCultureIgnoreCase))
        {
            output_state.Target = DocumentOutputTargets.Kfi;

            // The KFI is looked up by uid; its name is used only in the error message.
            var kfi = app_context.AppConfig.Kfis.ItemOrNullByUid(job_context.Job.Kfi.Uid);

            if (kfi == null)
            {
                job_context.ViewManager.DetermineTargetError($"Could not find target KFI '{job_context.Job.Kfi.Name}'.");
                return null;
            }

            ConfigurationReferenceValidator.ValidateNameReferencesOnKfi(app_context.AppConfig, kfi, logger);

            // The KFI decides whether its output image is discarded.
            output_state.DiscardDocument = kfi.DiscardKfiOutputImage;

            if (job_context.Job.SaveImageTwice)
            {
                // The second target comes from the KFI. If the second KFI is missing, the whole
                // document gets no targets.
                var target_for_second_output = KfiProfileCore.DetermineSecondKfiTarget(kfi);

                if (!app_context.AppConfig.Kfis.ContainsUid(target_for_second_output.Uid))
                {
                    job_context.ViewManager.DetermineTargetError($"Could not find target KFI '{target_for_second_output.Name}' for second output.");
                    return null;
                }

                // The second state writes KFI output file 2 and discards the document if that KFI
                // says so. A KFI not found at this point counts as not discarding.
                var second_output_state = new DocumentOutputState
                {
                    Guid = Guid.NewGuid(),
                    Target = DocumentOutputTargets.Kfi,
                    KfiOutputFileNumber = 2,
                    DiscardDocument = app_context.AppConfig.Kfis.ItemOrNullByUid(target_for_second_output.Uid)?.DiscardKfiOutputImage ?? false
                };

                all_output_states.Add(second_output_state);
            }
        }
        else if (app_context.Integrations.Connectors.ContainsId(job_context.Job.IntegrationType))
        {
            var connector = app_context.Integrations.Connectors[job_context.Job.IntegrationType];

            // Connectors and plugins must support job output; otherwise the document gets no
            // targets.
            if (!connector.SupportsOutputDocument)
            {
                job_context.ViewManager.DetermineTargetError($"Connector '{connector.DisplayName}' does not support Job output document action.");
                return null;
            }

            output_state.Target = DocumentOutputTargets.Connector;
        }
        else if (app_context.Integrations.Plugins.ContainsId(job_context.Job.IntegrationType))
        {
            var plugin = app_context.Integrations.Plugins[job_context.Job.IntegrationType];

            if (!plugin.SupportsJobOutput)
            {
                job_context.ViewManager.DetermineTargetError($"Plugin '{plugin.DisplayName}' does not support Job output document action.");
                return null;
            }

            output_state.Target = DocumentOutputTargets.Plugin;
        }
        else
        {
            job_context.ViewManager.DetermineTargetError($"Could not find integration type '{job_context.Job.IntegrationType}'");
            return null;
        }

        return all_output_states;
    }

    #endregion

    #region Additional Actions

    /// <summary>
    /// Compares the jobs by reference first. A different object with the same uid while a batch is
    /// open is treated as an edit of the active job, and document targets are kept. Anything else,
    /// including the first job, is a job start, which clears the folder run and resets document
    /// targets.
    /// </summary>
    private static void EnsureJobOnJobContext(AppContext app_context, JobContext job_context, JobConfiguration selected_job, ILogger logger)
    {
        if (selected_job != job_context.Job)
        {
            if (String.Equals(selected_job.Meta.Uid, job_context.Job?.Meta.Uid) && job_context.BatchContext != null)
            {
                job_context.Job = selected_job;

                OnActiveJobModified(app_context, job_context, logger);
            }
            else
            {
                job_context.Job = selected_job;
                job_context.ImportFolderContext = null;

                OnJobStart(app_context, job_context, logger);
            }
        }
    }
    
    /// <summary>
    /// Runs when a new job becomes active. It updates the title, validates name references, resets
    /// the processed count and the KFI session values, and may reset the job's KFI.
    /// </summary>
    private static void OnJobStart(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Job Start");

        job_context.ViewManager.SetMainWindowTitleSuffix(job_context.Job.Name);

        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(app_context.AppConfig, job_context.Job, logger);

        // optional reset
        job_context.ProfiledDocumentCount = 0;

        if (job_context.Job.ResetDefaultKfiWhen == ResetDefaultKfiEvents.AtJobStart)
        {
            ResetJobToDefaultKfi(job_context.Job, logger);
        }

        job_context.KfiSessions.ClearReuseValues(JobEvents.AtJobStart);
        job_context.KfiSessions.ResetOdbcLookupWasRebuilt();

        // Existing documents lose their targets so that PromptProfiling works them out again for
        // the new job.
        if (job_context.BatchContext?.Batch?.Documents?.Any() == true)
        {
            logger.LogInformation("Resetting output targets on documents");
            ResetDocumentOutputTargets(job_context);
        }
    }

    /// <summary>
    /// Clearing OutputStates is what makes DetermineNextAction return PromptProfiling.
    /// </summary>
    private static void ResetDocumentOutputTargets(JobContext job_context)
    {
        foreach (var document in job_context.BatchContext!.Batch.Documents)
        {
            if (document.ExtendedProperties is DocumentExtendedProperties extended_properties)
            {
                extended_properties.OutputStates = null;
                extended_properties.DocumentOutputManagers = null;
            }
        }
    }

    /// <summary>
    /// Only updates the title and validates references; counters and document targets stay as they
    /// are.
    /// </summary>
    private static void OnActiveJobModified(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("Active Job was modified");

        job_context.ViewManager.SetMainWindowTitleSuffix(job_context.Job.Name);

        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(app_context.AppConfig, job_context.Job, logger);
    }

    /// <summary>
    /// Like OnJobStart, but without the default KFI reset and without resetting document targets.
    /// </summary>
    public static void OnJobRestore(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Job Restore");

        job_context.ViewManager.SetMainWindowTitleSuffix(job_context.Job.Name);

        ConfigurationReferenceValidator.ValidateNameReferencesOnJob(app_context.AppConfig, job_context.Job, logger);

        // optional reset
        job_context.ProfiledDocumentCount = 0;
        job_context.KfiSessions.ClearReuseValues(JobEvents.AtJobStart);
        job_context.KfiSessions.ResetOdbcLookupWasRebuilt();
    }

    /// <summary>
    /// Creates the batch context with a local batch manager rooted in a Batches folder under the
    /// common data folder. The batch has to be set before Initialise, which receives it.
    /// </summary>
    private static void CreateBatchContext(AppContext app_context, JobContext job_context, Batch batch, ILogger logger)
    {
        job_context.BatchContext = BatchContext.CreateEmpty();
        job_context.BatchContext.Batch = batch;
        job_context.BatchContext.BatchManager = new LocalBatchManager(PathUtil.Combine(new[] { app_context.CommonDataFolder, "Batches" }), logger);

        job_context.BatchContext.BatchManager.Initialise(job_context.BatchContext.Batch);
    }
    
    /// <summary>
    /// Starts the batch bookkeeping. It resets the job's batch document ids, may reset the KFI,
    /// clears batch-level KFI values, and increments the batch identifiers that OnBatchAborted
    /// later decrements. Batch.Id ends up with local identifiers, a server id, both, or null.
    /// </summary>
    private static void OnBatchStart(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Batch Start: Guid={guid}", job_context.BatchContext!.Batch.Guid);

        job_context.ViewManager.SetMainWindowTitleSuffix(job_context.Job.Name);

        JobUtil.ResetJobBatchDocIDs(job_context.Job, logger);

        if (job_context.Job.ResetDefaultKfiWhen == ResetDefaultKfiEvents.AtBatchStart)
        {
            ResetJobToDefaultKfi(job_context.Job, logger);
        }

        job_context.KfiSessions.ClearReuseValues(JobEvents.AtBatchStart);
        
        // increment any Connector identifiers/counters
        IdentifiersManager.IncrementBatchIdentifiers(new JobOrRoute(job_context.Job), app_context, logger);

        var identifiers = GetLocalBatchIdentifiersOrNull(app_context, job_context.Job, app_context.AppConfig, logger);

        var server_identifier = GetServerGeneratedBatchIdentifiersOrNull(app_context, job_context.BatchContext.Batch.Guid, job_context.Job,
            app_context.AppConfig, logger);
        
        // A server id on its own still creates a BatchIdentifiers to hold it.
        if (!String.IsNullOrEmpty(server_identifier))
        {
            identifiers ??= new BatchIdentifiers();
            identifiers.ServerAllocatedId = server_identifier;
        }

        job_context.BatchContext.Batch.Id = identifiers;
    }

    /// <summary>
    /// Job-level local identifiers win over application-level ones. Placeholders in the prefix and
    /// suffix are replaced using a job replacer or a session replacer, each given the current time.
    /// Returns null when neither source is Local.
    /// </summary>
    private static BatchIdentifiers? GetLocalBatchIdentifiersOrNull(AppContext app_context, JobConfiguration job, ApplicationConfiguration app_config, ILogger logger)
    {
        if (job.BatchIdentifierSource == BatchIdentifierSources.Local)
        {
            var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job, app_context, logger)
                .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

            return new BatchIdentifiers
            {
                Prefix = placeholder_replacer.Replace(job.BatchPrefix),
                IncrementingSuffix = placeholder_replacer.Replace(job.IncrementingBatchSuffix)
            };
        }

        if (app_config.BatchIdentifierSource == BatchIdentifierSources.Local)
        {
            var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(app_context), ServerIdentificationFromSettings.Instance.Create(app_context.AppConfig.ServerSettings), logger)
                .RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

            return new BatchIdentifiers
            {
                Prefix = placeholder_replacer.Replace(app_context.AppConfig.BatchPrefix),
                IncrementingSuffix = placeholder_replacer.Replace(app_context.AppConfig.IncrementingBatchSuffix)
            };
        }

        return null;
    }

    /// <summary>
    /// Uses the same precedence as the local identifiers: the job's server counter first, then the
    /// application's. A missing counter name logs a warning and gives null.
    /// </summary>
    private static string? GetServerGeneratedBatchIdentifiersOrNull(AppContext app_context, Guid batch_guid, JobConfiguration job, ApplicationConfiguration app_config,
        ILogger logger)
    {
        string? GetCounterValueOrNull(string counter_name)
        {
            if (String.IsNullOrEmpty(counter_name))
            {
                logger.LogWarning("Can't get the batch ID counter value for job '" + job.Name + "' because no counters are specified");
                return null;
            }

            return app_context.IdCounterService.GetIDCounterValue(counter_name, batch_guid);
        }

        if (job.BatchIdentifierSource == BatchIdentifierSources.ServerAllocatedId)
        {
            return GetCounterValueOrNull(job.ServerBatchIdCounterName);
        }

        if (app_config.BatchIdentifierSource == BatchIdentifierSources.ServerAllocatedId)
        {
            return GetCounterValueOrNull(app_config.ServerBatchIdCounterName);
        }

        return null;
    }

    /// <summary>
    /// Clears only the title suffix, after logging.
    /// </summary>
    private static void OnBatchCancelled(JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Batch Cancelled: Guid={guid}", job_context.BatchContext!.Batch.Guid);

        job_context.ViewManager.SetMainWindowTitleSuffix(string.Empty);
    }

    /// <summary>
    /// Increments each KFI used by any completed document once per batch, through a set of uids
    /// compared ignoring case, and then clears document references.
    /// </summary>
    private static void OnBatchCompleted(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Batch Completed: Guid={guid}", job_context.BatchContext!.Batch.Guid);

        job_context.ViewManager.SetMainWindowTitleSuffix(string.Empty);

        var kfi_uids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var completed_document in job_context.BatchContext.Batch.CompletedDocuments!)
        {
            if (completed_document.Document.ExtendedProperties is DocumentExtendedProperties document_properties)
            {
                foreach (var state in document_properties.OutputStates!)
                {
                    if (state.Target == DocumentOutputTargets.Kfi)
                    {
                        if (state.OutputResult?.KfiReference != null)
                        {
                            kfi_uids.Add(state.OutputResult.KfiReference.Uid);
                        }
                    }
                }
            }
        }

        foreach (var uid in kfi_uids)
        {
            var kfi = app_context.AppConfig.Kfis.ItemOrNullByUid(uid);

            if (kfi != null)
            {
                KfiManager.IncrementSettingsOnBatchCompletion(kfi);
            }
            else
            {
                logger.LogWarning($"Cannot increment settings after batch completion, KFI uid '{uid}' not found");
            }
        }

        app_context.ClearDocumentReferences();
    }

    /// <summary>
    /// Undoes the effects of batch start: it decrements the batch identifiers that OnBatchStart
    /// incremented and resets the job's batch document ids.
    /// </summary>
    private static void OnBatchAborted(AppContext app_context, JobContext job_context, ILogger logger)
    {
        logger.LogInformation("On Batch Aborted: Guid={guid}", job_context.BatchContext!.Batch.Guid);

        job_context.ViewManager.SetMainWindowTitleSuffix(string.Empty);

        logger.LogInformation("Decrementing batch identifiers");

        IdentifiersManager.DecrementBatchIdentifiers(new JobOrRoute(job_context.Job), app_context, logger);

        JobUtil.ResetJobBatchDocIDs(job_context.Job, logger);

        app_context.ClearDocumentReferences();
    }

    /// <summary>
    /// Resets the keystroke counter and may reset the KFI. With date-based names it rolls the base
    /// file name over to today's date, and it assigns the document's identifiers from job,
    /// application and server counters.
    /// </summary>
    private static void OnDocumentStarted(AppContext app_context, JobContext job_context, BatchDocument document, ILogger logger)
    {
        logger.LogInformation("On Document Started: Guid={guid}", document.Guid);

        app_context.KeystrokesCounter = 0;

        if (job_context.Job.ResetDefaultKfiWhen == ResetDefaultKfiEvents.AtDocumentStart)
        {
            ResetJobToDefaultKfi(job_context.Job, logger);
        }

        // With date-based names, a base name that differs from today's text in the yyyyMMdd_
        // format restarts the base number at 1.
        if (job_context.Job.UseDateAsBaseFileName)
        {
            var base_file_name = job_context.Job.ImageBaseFilename;
            var current_date = DateTime.Now.ToString("yyyyMMdd") + "_";

            if (!String.Equals(base_file_name, current_date))
            {
                logger.LogDebug("Base file name date has changed, resetting base number to 1");
                job_context.Job.ImageBaseNumber = 1;
                job_context.Job.ImageBaseFilename = current_date;
            }
        }

        // BatchDocumentId reuses the job's last batch doc id, which OnDocumentCompleted advances
        // afterwards.
        document.Id = new DocumentIdentifiers
        {
            BatchDocumentId = job_context.Job.BatchHeaderLastBatchDocId,
            GlobalDocumentId = app_context.AppConfig.IncrementingDocumentIdentifier,
            GlobalDocumentIdForDay = IdentifiersManager.GetIncrementingDocumentIdentifierForDay(app_context, logger),
            ServerAllocatedId = app_context.IdCounterService.GetDocIDCounterValue(app_context.AppConfig, job_context.Job, document.Guid)
        };
    }

    /// <summary>
    /// Counts the document and advances the image base number, the document identifiers and the
    /// batch doc id. It then increments each KFI used once and copies the session values back to
    /// the KFIs.
    /// </summary>
    private static void OnDocumentCompleted(AppContext app_context, JobContext job_context, BatchDocument document, ILogger logger)
    {
        logger.LogInformation("On Document Completed: Guid={guid}", document.Guid);

        job_context.ProfiledDocumentCount++;
        
        JobUtil.IncrementImageBaseNumber(job_context.Job, logger);
        IdentifiersManager.IncrementDocumentIdentifiers(app_context, logger);

        // increment batch header doc id

        var doc_id_length = job_context.Job.BatchHeaderLastBatchDocId?.Length ?? 0;
        // The id keeps its width by padding with zeros to its old length: 007 becomes 008 and 99
        // becomes 100. A non-numeric id restarts at 1 padded to its length, so AB gives 01, and a
        // null id gives 1.
        if (Int32.TryParse(job_context.Job.BatchHeaderLastBatchDocId, out var final_id))
        {
            final_id++;
        }
        else
        {
            final_id = 1;
        }

        job_context.Job.BatchHeaderLastBatchDocId = final_id.ToString(new String('0', doc_id_length));

        var kfi_uids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // A completed document must have its output states set.
        foreach (var state in (document.ExtendedProperties as DocumentExtendedProperties)!.OutputStates!)
        {
            if (state.Target == DocumentOutputTargets.Kfi)
            {
                if (state.OutputResult?.KfiReference != null)
                {
                    kfi_uids.Add(state.OutputResult.KfiReference.Uid);
                }
            }
        }

        // increment kfis that were used
        foreach (var uid in kfi_uids)
        {
            var kfi = app_context.AppConfig.Kfis.ItemOrNullByUid(uid);

            if (kfi != null)
            {
                KfiManager.IncrementSettingsOnDocumentCompletion(kfi);
            }
            else
            {
                logger.LogWarning($"Cannot update KFI settings after document completion, uid '{uid}' not found");
            }
        }

        // copy session settings to kfis
        KfiManager.CopySessionValuesToKfis(app_context, job_context.KfiSessions, app_context.AppConfig.Kfis, logger);
    }

    /// <summary>
    /// Resets any job kfi to its default kfi since a different kfi may've been selected in profiling
    /// </summary>
    public static void ResetJobToDefaultKfi(JobConfiguration job, ILogger logger)
    {
        // A job without a default KFI uid is left alone. Otherwise the KFI is reset when either
        // the name or the uid differs, both compared ignoring case.
        if (!String.IsNullOrEmpty(job.DefaultKfi.Uid))
        {
            if (!String.Equals(job.DefaultKfi.Name, job.Kfi.Name, StringComparison.CurrentCultureIgnoreCase) ||
                !String.Equals(job.DefaultKfi.Uid, job.Kfi.Uid, StringComparison.CurrentCultureIgnoreCase))
            {
                logger.LogInformation($"Resetting the KFI for job '{job.Name}' from '{job.Kfi.Name}' to the default of '{job.DefaultKfi.Name}'");
                job.Kfi = job.DefaultKfi;
            }
        }
    }

    /// <summary>
    /// True only when the integration type is KFI, ignoring case; a null type counts as empty.
    /// </summary>
    private static bool JobHasKfi(JobConfiguration? job)
    {
        if (job != null)
        {
            return (job.IntegrationType ?? String.Empty).Equals("KFI", StringComparison.InvariantCultureIgnoreCase);
        }

        return false;
    }

    public static bool JobHasValidKfi(JobConfiguration? job)
    {
        // A valid KFI also needs a non-empty KFI reference on the job.
        return JobHasKfi(job) && !job!.Kfi.IsEmpty;
    }

    /// <summary>
    /// Returns nullable (e.g. null if job is NULL or job KFI is not valid). Returns current kfi if
    /// enabled by job and it exists; otherwise job kfi is used.
    /// </summary>
    public static KfiConfiguration? GetKfiForJob(ApplicationConfiguration app_config, JobConfiguration? job)
    {
        // The job's KFI must exist by name. The application's current KFI is used instead when the
        // job allows changing KFI and lists the current one among its available KFIs.
        if (JobHasValidKfi(job) && app_config.Kfis.ContainsName(job!.Kfi.Name!))
        {
            var current_kfi_name = app_config.CurrentKfiName ?? String.Empty;

            if (job.AllowChangeOfKfi && job.AvailableKfis?.Any(r => String.Equals(r.Name, current_kfi_name, StringComparison.CurrentCultureIgnoreCase)) == true)
            {
                return app_config.Kfis[app_config.CurrentKfiName!];
            }

            return app_config.Kfis[job!.Kfi.Name!];
        }

        return null;
    }

    /// <summary>
    /// Returns nullable (e.g. could be empty string or null).
    /// </summary>
    private static string? GetUploadNameFromJobAndKfi(ApplicationConfiguration app_config, JobConfiguration? job, KfiConfiguration? kfi = null)
    {
        // The job's upload name wins, and the KFI's is the fallback. A null job, or no KFI, gives
        // null.
        if (job == null)
        {
            return null;
        }

        kfi ??= GetKfiForJob(app_config, job);

        if (kfi == null)
        {
            return null;
        }

        var upload_name = job.Upload.Name;

        if (!String.IsNullOrEmpty(upload_name))
        {
            return upload_name;
        }

        return kfi.Upload.Name;
    }

    /// <summary>
    /// Returns nullable (e.g. null if job is NULL, or job KFI+UPLOAD or KFI+UPLOAD are NULL).
    /// Returns reference to upload object if job's arent defined
    /// </summary>
    public static UploadConfiguration? GetUploadFromJobAndKfi(ApplicationConfiguration app_config, JobConfiguration? job, PrimaryConfigurationCollection<UploadConfiguration> uploads,
        KfiConfiguration? kfi = null)
    {
        // get names
        var upload_name = GetUploadNameFromJobAndKfi(app_config, job, kfi);

        // get upload object via job name
        if (!String.IsNullOrEmpty(upload_name))
        {
            // Looked up by name; an unknown name gives null.
            return uploads.ItemOrNullByName(upload_name);
        }

        return null;
    }

    /// <summary>
    /// An empty name, or (none) in any case, means the job does not cascade.
    /// </summary>
    private static bool JobUsesCascading(JobConfiguration job)
    {
        return !String.IsNullOrEmpty(job.CascadedJob.Name) && !String.Equals(job.CascadedJob.Name, "(none)", StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Reload is refused once any document has been completed. Otherwise it is allowed only when
    /// the target job enables the processing mode that first acquired the batch.
    /// </summary>
    public static bool CanReloadBatchWithJob(Batch batch, JobConfiguration job, ILogger logger)
    {
        if (batch.CompletedDocuments?.Any() == true)
        {
            logger.LogInformation("Not allowing batch reload, the batch already has completed documents");
            return false;
        }

        switch (batch.InitialSource)
        {
            case (BatchSources.ImportFile):

                if (job.EnableImportFileProcessing)
                {
                    return true;
                }

                logger.LogInformation("Not allowing reload, the batch's input documents were acquired using import file but the target job does not support import file processing");
                return false;

            case (BatchSources.ImportFolder):

                if (job.EnableInputQueuePolling)
                {
                    return true;
                }

                logger.LogInformation("Not allowing reload, the batch's input documents were acquired using import folder but the target job does not support import folder processing");
                return false;

            case (BatchSources.Scan):

                if (job.EnableScannerProcessing)
                {
                    return true;
                }

                logger.LogInformation("Not allowing reload, the batch's input documents were acquired using scanning but the target job does not support scanner processing");
                return false;

            default:
                logger.LogInformation("Not allowing reload, batch has unknown source");
                return false;
        }
    }

    /// <summary>
    /// Wraps a batch that was not started by a job and reuses the given batch manager. The batch
    /// itself is changed: its base import folder becomes the job's input directory with
    /// placeholders replaced.
    /// </summary>
    public static BatchContext CreateBatchContextForNonJobBatch(Batch batch, IBatchManager batch_manager, JobConfiguration job, AppContext app_context, ILogger logger)
    {
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job, app_context, logger);

        var batch_context = BatchContext.CreateEmpty();

        batch_context.Batch = batch;
        batch_context.Batch.BaseImportFolder = placeholder_replacer.Replace(job.GetDefInputDirectoryOrDefault(app_context));
        batch_context.BatchManager = batch_manager;

        return batch_context;
    }

    /// <summary>
    /// Rebuilds document separations from the batch's existing pages under the job's settings. A
    /// snapshot is taken first so that a failure can undo back to it; on failure the error is
    /// logged and false is returned.
    /// </summary>
    private static bool ReDetectDocumentSeparations(AppContext app_context, JobContext job_context, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
    {
        var batch = job_context.BatchContext!.Batch;
        var snapshot = batch.AddSnapshot("Re-detecting document separations", job_context.ViewManager.ViewedPageIndex);

        try
        {
            // The profile is a new, empty one named no-op, so the pages are reprocessed without
            // the job's enhancement settings.
            var enhancement_profile = new EnhanceProfileConfiguration { Name = "(no-op)" };

            var pages = batch.Pages().ToList();
            // Automatically chosen separator types are cleared so that detection starts afresh.
            pages.ForEach(page => page.SetAutoSelectedSeparatorType(DocumentSeparators.None));

            // The documents are emptied before the same pages are processed back in with Append.
            batch.Documents!.Clear();

            var pattern_redaction_result_filter_factory = CreatePatternRedactionResultFilterFactory(app_context, job_context, logger);
            
            var process_acquired_pages_options = GetJobProcessAcquiredPagesOptions(job_context, enhancement_profile, BarcodeExceptionFlags.None,
                pattern_redaction_result_filter_factory, logger);
            
            var page_range_options = new PageRangeActionOptions
            {
                BatchPageAction = BatchPageActions.Append
            };

            DocumentImportManager.ProcessAcquiredPages(process_acquired_pages_options, pages, page_range_options, app_context, event_notifier, CancellationToken.None,
                memory_services, logger, ((BatchExtendedProperties)job_context.BatchContext.Batch.ExtendedProperties).ImageDensityDetails);

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "{ex}", ex.ToString());

            batch.UndoTo(snapshot);
            return false;
        }
    }

    #endregion
}
