/*
 * Moves the batch's first output document through a resumable sequence of profiling steps and then
 * removes it from the batch. Execute locks the profile view around ProcessCore, which loops on a
 * JobProfileFlowActions value. DetermineNextAction chooses each value from flags on the document's
 * DocumentExtendedProperties and on the current DocumentOutputState. Those flags live on the
 * document rather than in this class, so a call that stops to wait for the user resumes where it
 * left off on the next call. Output managers are cached per output state Guid in
 * DocumentOutputManagers, so later calls and finalisation reuse the same target object.
 * MakeOutputManager picks the output target type, and the Kfi* helpers decide which KFI
 * configuration a KFI output uses.
 */
#region Usings

using System.Drawing;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Desktop.Jobs.Placeholders;
using PriraTor.Desktop.Jobs.ViewManagers;
using PriraTor.Desktop.Logging;
using PriraTor.Documents;
using PriraTor.IO;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using DocumentOutputTargets = PriraTor.Core.Jobs.Managers.DocumentOutputTargets;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;

#endregion

namespace PriraTor.Desktop.Jobs;

/// <summary>
/// Holds the collaborators for one job and runs profiling steps against that job's current batch.
/// Every piece of progress is written to the batch document, so an instance holds no flow state of
/// its own between calls.
/// </summary>
internal class JobProfileAction
{
    #region Instance Variables

    private readonly AppContext _appContext;
    private readonly Job _job;
    /// <summary>
    /// Used only when a KFI context is created for a KFI output target.
    /// </summary>
    private readonly IKfiGlobalsService _globalVariables;
    private readonly IEventNotifier _eventNotifier;
    /// <summary>
    /// Passed to each OutputRenderer this class creates. The execution context handed to output
    /// targets uses the job's own ItemProgressFactory instead.
    /// </summary>
    private readonly IItemProgressFactory _itemProgressFactory;
    /// <summary>
    /// Wrapped for the output execution context, and passed directly to the record-number display.
    /// </summary>
    private readonly IWin32Window _ownerWindow;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    #endregion

    #region Constructors

    public JobProfileAction(AppContext app_context, Job job, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory, IWin32Window owner_window, IMemoryServices memory_services, ILogger logger)
    {
        _appContext = app_context;
        _job = job;
        _globalVariables = global_variables;
        _eventNotifier = event_notifier;
        _itemProgressFactory = item_progress_factory;
        _ownerWindow = owner_window;
        _memoryServices = memory_services;
        _logger = logger;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Keeps the profile view locked for the whole run. The finally block unlocks it even when
    /// ProcessCore throws or the token cancels an await.
    /// </summary>
    public async Task<DocumentProfileResult> Execute(JobProfileOptions options, CancellationToken cancellation_token)
    {
        _job.ProfileViewManager.Lock();
        try
        {
            return await ProcessCore(options, cancellation_token);
        }
        finally
        {
            _job.ProfileViewManager.Unlock();
        }
    }

    /// <summary>
    /// Each loop pass performs one step and sets next_action. A step that fails, is cancelled,
    /// waits for the user or redirects leaves next_action as None, which ends the loop. The call
    /// still returns Success = true, and the flags saved on the document let the next call pick up
    /// from that step. Exceptions that are not caught in the helpers propagate to the caller.
    /// Unlike Execute, this method does not lock the view.
    /// </summary>
    public async Task<DocumentProfileResult> ProcessCore(JobProfileOptions options, CancellationToken cancellation_token)
    {
        var result = new DocumentProfileResult();
        
        // Only the Guid is kept across passes, because the document object is fetched again on
        // every pass.
        var active_document = _job.BatchContext.Batch.FirstOutputDocument();
        var active_document_guid = active_document.Guid;
        
        var extended_properties = (DocumentExtendedProperties) active_document.ExtendedProperties;
        // Chooses the first output state that is not Completed, or the last state when all are
        // complete. Example: with states [done, done, pending] the third is chosen; with all three
        // done the third is chosen and DetermineNextAction returns Completed. An empty list makes
        // Last() throw.
        var document_output_state = extended_properties.OutputStates.FirstOrDefault(d => !d.Completed) ?? extended_properties.OutputStates.Last();
        
        // The user action is meant for the first output attempt in this call only; it is set to
        // null at the end of every pass.
        var user_action = options.UserAction;
        JobProfileFlowActions next_action;
        for (var current_action = DetermineNextAction(extended_properties, document_output_state); current_action != JobProfileFlowActions.None; current_action = next_action)
        {
            next_action = JobProfileFlowActions.None;
            // Reading from the batch again lets each step see changes earlier steps made to the
            // batch's document list. First() throws if the document is no longer in the batch.
            active_document = _job.BatchContext.Batch.Documents.First(document => document.Guid == active_document_guid);
            extended_properties = (DocumentExtendedProperties) active_document.ExtendedProperties;

            switch (current_action)
            {
                case JobProfileFlowActions.ValidateDocumentPages:
                {
                    // Stores the validation result in Validated and tests it in the same
                    // expression. When it is false, the loop stops with Validated still false, so
                    // the next call validates again.
                    if (extended_properties.Validated = ValidateDocumentPages(active_document))
                    {
                        next_action = JobProfileFlowActions.NextTarget;
                    }
                    break;
                }

                case JobProfileFlowActions.NextTarget:
                {
                    // The previous state has just been marked Completed, so this moves forward to
                    // the next pending state. The number is logged only when a pending state
                    // exists.
                    document_output_state = extended_properties.OutputStates.FirstOrDefault(d => !d.Completed) ?? extended_properties.OutputStates.Last();
                    
                    if (!document_output_state.Completed)
                    {
                        _logger.LogInformation($"Document Output Number #{document_output_state.KfiOutputFileNumber}");
                    }
                    next_action = DetermineNextAction(extended_properties, document_output_state);
                    break;
                }

                case JobProfileFlowActions.OutputDocument:
                {
                    var output_state = document_output_state;
                    // Set only on the first attempt, so a retry after a Redirect keeps the
                    // original start time. Failed and Cancelled set it back to null, so the next
                    // attempt stamps it again.
                    output_state.StartTime ??= DateTime.Now;

                    var placeholder_replacer = JobPlaceholderReplacerFactory.Create(_appContext, _job, active_document, document_output_state, false, _logger);

                    // ViewedPageIndex is read from the view at this moment, before the target
                    // runs.
                    var output_document_execution_context = new OutputDocumentExecutionContext
                    {
                        AppContext = _appContext,
                        EventNotifier = _eventNotifier,
                        CancellationToken = cancellation_token, // Note output manager must all cancel processing if the token is cancelled
                        DocumentGuid = active_document.Guid,
                        DocumentOutputState = document_output_state,
                        Job = _job,
                        OutputFileNumber = document_output_state.KfiOutputFileNumber,
                        OwnerWindow = new WrappedWindowReference(_ownerWindow),
                        PlaceholderReplacer = placeholder_replacer,
                        ItemProgressFactory = _job.ItemProgressFactory,
                        ViewedPageIndex = _job.ViewManager.ViewedPageIndex
                    };

                    // The email redirect creates a fresh email target every time and does not
                    // store it in DocumentOutputManagers. Only Completed moves the flow on; any
                    // other outcome leaves next_action as None.
                    if (options.RedirectToEmail)
                    {
                        var email_target = new OutputToEmailTarget(_memoryServices, _logger);
                        var email_result = await email_target.Execute(output_document_execution_context, user_action);
                        
                        switch (email_result.Outcome)
                        {
                            case OutputManagerOutcome.Completed:
                                document_output_state.OutputCompleted = true;
                                document_output_state.OutputResult = email_result;
                                // Dropping the later output states makes this state the last one
                                // in the list. Example: with states [A, B], completing A by email
                                // removes B, so after A is finalised DetermineNextAction returns
                                // Completed.
                                RemoveDocumentOutputContextsAfterCurrent(extended_properties.OutputStates, document_output_state);
                                next_action = DetermineNextAction(extended_properties, document_output_state);
                                break;

                            case OutputManagerOutcome.Failed:
                                LoggingNotification.LogWarningAndShowUser(email_result.ErrorMessage, "Send Email Failed");
                                break;
                        }

                        user_action = null;
                        break; // FINISH CASE
                    }

                    // Null means the KFI configuration could not be found; MakeOutputManager has
                    // already reported this to the view. The loop then stops without changing any
                    // flags.
                    var output_manager = GetOrCreateOutputManager(active_document, extended_properties, document_output_state);
                    if (output_manager == null)
                    {
                        next_action = JobProfileFlowActions.None;
                        user_action = null;
                        break;
                    }

                    var result_output = await output_manager.Execute(output_document_execution_context, user_action);

                    switch (result_output.Outcome)
                    {
                        // The flags are left unchanged and the cached manager is kept, so the next
                        // call runs this same manager again.
                        case OutputManagerOutcome.Redirect:
                            break; // Nothing to do

                        case OutputManagerOutcome.Completed:
                            document_output_state.OutputCompleted = true;
                            document_output_state.OutputResult = result_output;

                            // When the target deleted or redirected the output, the later output
                            // states are dropped. Throughput is counted only for outputs that were
                            // kept.
                            if (result_output.DeletedOrRedirected)
                            {
                                RemoveDocumentOutputContextsAfterCurrent(extended_properties.OutputStates, document_output_state);
                            }
                            else if (_appContext.Throughput.ThroughputMode)
                            {
                                // Example: 10 output pages with 2 pages to discard adds a count of
                                // 8 for this file.
                                var discard_pages_options = DocumentPagesToDiscard.Simplify(_job.JobConfiguration.DiscardPagesOptions, _job.BatchContext.Batch);
                                var number_of_pages_to_discard = discard_pages_options.ActualPagesToDiscard;
                                                    
                                var page_count = output_document_execution_context.Document.OutputPages().Count() - number_of_pages_to_discard;
                                _appContext.Throughput.AddDocument(result_output.OutputFile.Path, page_count);
                            }
                                
                            next_action = DetermineNextAction(extended_properties, document_output_state);
                            break;

                        // Removing the cached manager makes the next attempt build a fresh one
                        // through MakeOutputManager.
                        case OutputManagerOutcome.Failed:
                            LoggingNotification.LogWarningAndShowUser(result_output.ErrorMessage, "Output Document Failed");
                            extended_properties.DocumentOutputManagers.Remove(document_output_state.Guid);
                            document_output_state.StartTime = null;
                            break;

                        case OutputManagerOutcome.Cancelled:
                            _logger.LogInformation("User cancelled Job output operation");
                            extended_properties.DocumentOutputManagers.Remove(document_output_state.Guid);
                            document_output_state.StartTime = null;
                            break;
                    }

                    user_action = null;
                    break; // FINISH CASE
                }

                case JobProfileFlowActions.ReportDocumentReferences:
                {
                    var placeholder_replacer = JobPlaceholderReplacerFactory.Create(_appContext, _job, active_document, document_output_state, false, _logger);
                    // In this class OutputCompleted is always set together with OutputResult, so
                    // OutputResult is populated by the time this step runs. A false result,
                    // meaning an exception was logged, leaves the flag unset so the next call
                    // retries this step.
                    if (ReportDocumentReferences(document_output_state.OutputResult.DocumentReferences, placeholder_replacer))
                    {
                        document_output_state.ReportDocumentReferencesCompleted = true;
                        next_action = DetermineNextAction(extended_properties, document_output_state);
                    }
                    break; // FINISH CASE
                }

                case JobProfileFlowActions.DisplayFileProperties:
                {
                    // The path can be null, for example when OutputFile is absent. In that case
                    // DisplayFileProperties skips the dialog and still reports success.
                    if (DisplayFileProperties(document_output_state.OutputResult?.OutputFile?.Path))
                    {
                        document_output_state.DisplayFilePropertiesCompleted = true;
                        next_action = DetermineNextAction(extended_properties, document_output_state);
                    }
                    break; // FINISH CASE
                }

                case JobProfileFlowActions.FinaliseDocument:
                {
                    // A false result leaves Completed unset, so the next call runs the whole
                    // finalise step again from its start.
                    if (FinaliseDocument(active_document, extended_properties, document_output_state))
                    {
                        document_output_state.Completed = true;
                        next_action = DetermineNextAction(extended_properties, document_output_state);
                    }

                    break; // FINISH CASE
                }

                case JobProfileFlowActions.Completed:
                {
                    // The label counts the document being submitted. Example: with 2 documents
                    // already completed, the label is "Submitting Document #3".
                    _job.BatchContext.Batch.AddSnapshot($"Submitting Document #{_job.BatchContext.Batch.CompletedDocuments.Count + 1}", 0);
                    _job.BatchContext.Batch.MarkDocumentCompleted(active_document);
                
                    // A batch-header document at the front of the batch is removed together with
                    // the active document.
                    if (_job.BatchContext.Batch.Documents.First().OutputDocumentType == OutputDocumentTypes.BatchHeader)
                    {
                        _job.BatchContext.Batch.Documents.RemoveAt(0);
                    }
                    _job.BatchContext.Batch.Documents.RemoveAll(document => document.Guid == active_document_guid);
                    _job.BatchContext.Batch.LockUndoHistory();

                    if (_job.BatchContext.Batch.Documents.Any())
                    {
                        // When the next remaining document is a batch header, the batch barcode
                        // summary is rebuilt from the first barcode result on that document's
                        // first page, using the job's batch-header masks. First() throws if that
                        // page has no such result.
                        if (_job.BatchContext.Batch.Documents.First().OutputDocumentType == OutputDocumentTypes.BatchHeader)
                        {
                            var value_format_details = BarcodeMasksFactory.CreateBatchHeaderBarcodeMasks(_job.JobConfiguration);
                            var response = _job.BatchContext.Batch.Documents.First().Pages.First().RecognitionResults.Barcode.BatchHeaderResult.BarcodeResults.First();
                            _job.BatchContext.Batch.BarcodeSummary = new DocumentBarcodeSummary
                            {
                                Text = response.Value,
                                Value1 = value_format_details.BarcodeMask1.ApplyTo(response.Value),
                                Value2 = value_format_details.BarcodeMask2.ApplyTo(response.Value),
                                Location = new Point(response.Left, response.Top),
                                Type = BarcodeRecognition.ConvertBarcodeTypeToFlags(response.BarcodeType),
                            };
                        }

                        // The view is reset to page 0 and the batch is saved only when documents
                        // remain.
                        _job.BatchContext.Batch.CurrentSnapshot.ViewedPageIndex = 0;
                        _job.SaveBatch();
                    }
                    
                    RemoveFileFromCurrentWorkAuditTable(document_output_state.OriginalSourceDocument);

                    // The view is refreshed after the batch has changed. Page 0 is selected only
                    // when there is still a page to select.
                    await _job.ViewManager.BatchChanged(_job.BatchContext.Batch);
                    _job.ViewManager.FocusOnMainImageIfDocumentLoadedWithoutKfi();

                    if (_job.BatchContext.Batch.Documents.Any())
                    {
                        _job.ProfileViewManager.SelectPageByIndex(0);
                    }

                    // Tells the caller that the document has left the batch, as opposed to the
                    // loop stopping part-way through.
                    result.CompletedDocument = true;

                    next_action = JobProfileFlowActions.None;
                    break;
                }
            }

            // Clearing the action here means the action passed in is used by at most one step of
            // this call.
            user_action = null;
        }

        result.Success = true;
        return result;
    }

    /// <summary>
    /// Looks up the manager cached under the output state's Guid and creates one on a miss.
    /// Completed outputs keep their manager, so FinaliseDocument gets the same instance that
    /// produced the output. After an email redirect nothing is cached, so a new manager is made
    /// here during finalisation.
    /// </summary>
    private IOutputTarget GetOrCreateOutputManager(BatchDocument active_document, DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state)
    {
        var output_manager = extended_properties.DocumentOutputManagers.ValueOrDefault(document_output_state.Guid);
        if (output_manager == null)
        {
            output_manager = MakeOutputManager(active_document, document_output_state);

            // Should be null filtered earlier, but just in case
            if (output_manager != null)
            {
                extended_properties.DocumentOutputManagers[document_output_state.Guid] = output_manager;
            }
        }

        return output_manager;
    }

    /// <summary>
    /// A false result stops the loop before any output happens. Checks run in a fixed order: the
    /// forced QA page-visit check first, then the barcode check.
    /// </summary>
    private bool ValidateDocumentPages(BatchDocument document)
    {
        var job_configuration = _job.JobConfiguration;
        _logger.LogInformation("Document QA");

        if (_appContext.AppConfig.ForceQA || job_configuration.ForceQA)
        {
            var batch_extended_properties = (BatchExtendedProperties)_job.BatchContext.Batch.ExtendedProperties;
            // With auto profiling, every page in the batch must have been visited. Otherwise only
            // this document's pages are checked.
            var unvisited_pages = (job_configuration.UseAutoProfiling
                    ? _job.BatchContext.Batch.Pages()
                    : document.Pages)
                .Where(page => !batch_extended_properties.VisitedPages.Contains(page.Guid)).ToArray();

            if (unvisited_pages.Any())
            {
                var page_maps = _job.BatchContext.Batch.Pages().ToList();

                // The indexes are positions in the batch-wide page list. Example: batch pages [p0,
                // p1, p2] with only p2 unvisited warns about index 2.
                var page_indexes_to_review = unvisited_pages.Select(page => page_maps.IndexOf(page));
                _job.ProfileViewManager.WarnUserAboutPagesToQA(page_indexes_to_review);
                return false;
            }
        }

        // Missing barcodes are only asked for when the licence allows barcode recognition and the
        // job separates documents by barcode.
        if (_appContext.License.LicensedForBcr && JobUtil.JobUsesBarcodeSeparators(job_configuration))
        {
            if (!EnsureBarcodeContexts(document))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs only for scanned input; every other input source returns true at once. The user is
    /// asked for each missing summary in order: batch header, barcode 1, barcode 2. A cancel at any
    /// prompt returns false, but summaries already entered in this call stay set.
    /// </summary>
    private bool EnsureBarcodeContexts(BatchDocument document)
    {
        if (_job.JobConfiguration.InputSource == SourceType.Scan)
        {
            if (_job.BatchContext.Batch.BarcodeSummary == null && BarcodeRecognition.IsAnyBarcodeType(_job.JobConfiguration.BatchHeaderBarcodeTypes))
            {
                var value_format_details = BarcodeMasksFactory.CreateBatchHeaderBarcodeMasks(_job.JobConfiguration);
                var request = ManuallyEnterBarcodeSummary(JobBarcodeTypes.BatchHeaderBarcode, value_format_details.BarcodeMask1, value_format_details.BarcodeMask2);

                if (request.user_pressed_cancel)
                {
                    return false;
                }
                _job.BatchContext.Batch.BarcodeSummary = request.barcode_summary;
            }

            // One set of document masks serves both barcode prompts. Barcode 1 uses BarcodeMask1/2
            // and barcode 2 uses Barcode2Mask1/2.
            var document_value_format_details = BarcodeMasksFactory.CreateDocumentBarcodeMasks(_job.JobConfiguration);
            if (document.Barcode1Summary == null && BarcodeRecognition.IsAnyBarcodeType(_job.JobConfiguration.BarcodeTypes))
            {
                var request = ManuallyEnterBarcodeSummary(JobBarcodeTypes.DocumentBarcode1, document_value_format_details.BarcodeMask1, document_value_format_details.BarcodeMask2);
                if (request.user_pressed_cancel)
                {
                    return false;
                }
                document.Barcode1Summary = request.barcode_summary;
            }

            if (document.Barcode2Summary == null && BarcodeRecognition.IsAnyBarcodeType(_job.JobConfiguration.Barcode2Types))
            {
                var request = ManuallyEnterBarcodeSummary(JobBarcodeTypes.DocumentBarcode2, document_value_format_details.Barcode2Mask1, document_value_format_details.Barcode2Mask2);
                if (request.user_pressed_cancel)
                {
                    return false;
                }
                document.Barcode2Summary = request.barcode_summary;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns (true, null) when the user cancels. A typed-in summary has its values derived from
    /// the given masks, an empty location and no barcode type flags.
    /// </summary>
    private (bool user_pressed_cancel, DocumentBarcodeSummary barcode_summary) ManuallyEnterBarcodeSummary(JobBarcodeTypes job_barcode, IBarcodeValueMask value1_format, IBarcodeValueMask value2_format)
    {
        if (_job.ProfileViewManager.RequestMissingBarcodeText(job_barcode, out var barcode_text))
        {
            var barcode_summary = new DocumentBarcodeSummary
            {
                Text = barcode_text,
                Value1 = value1_format.ApplyTo(barcode_text),
                Value2 = value2_format.ApplyTo(barcode_text),
                Location = Point.Empty,
                Type = BarcodeTypeFlags.None,
            };
            return (false, barcode_summary);
        }

        _logger.LogInformation("Request missing barcode text was cancelled: JobBarcodeType={job_barcode}", job_barcode);
        return (true, null);
    }

    /// <summary>
    /// Validation gates the whole document. Each output state then runs output, reference report,
    /// file properties and finalise, in that order. Example: a validated state with OutputCompleted
    /// true and ReportDocumentReferencesCompleted false yields ReportDocumentReferences. A
    /// completed state yields Completed when it is the last in the list, otherwise NextTarget.
    /// </summary>
    private static JobProfileFlowActions DetermineNextAction(DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state)
    {
        if (!extended_properties.Validated)
        {
            return JobProfileFlowActions.ValidateDocumentPages;
        }

        if (document_output_state.Completed)
        {
            // Whether a state is last depends on its position in the list. Trimming later states
            // therefore turns the current state into the last one. A state not found in the list
            // gives -1 and is treated as not last.
            var is_last_output = extended_properties.OutputStates.IndexOf(document_output_state) == extended_properties.OutputStates.Count - 1;
            if (is_last_output)
            {
                return JobProfileFlowActions.Completed;
            }
            
            return JobProfileFlowActions.NextTarget;
        }

        if (!document_output_state.OutputCompleted)
        {
            return JobProfileFlowActions.OutputDocument;
        }

        if (!document_output_state.ReportDocumentReferencesCompleted)
        {
            return JobProfileFlowActions.ReportDocumentReferences;
        }

        if (!document_output_state.DisplayFilePropertiesCompleted)
        {
            return JobProfileFlowActions.DisplayFileProperties;
        }

        return JobProfileFlowActions.FinaliseDocument;
    }

    /// <summary>
    /// Shows the record-number message only when the job enables it and at least one reference
    /// exists. Exceptions are logged and reported as false, so the step is retried on the next
    /// call.
    /// </summary>
    private bool ReportDocumentReferences(IIntegrationDocumentReferences document_references, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            var job_configuration = _job.JobConfiguration;
            if (job_configuration.DisplayEdrmsRecordNumberMessage && document_references != null && document_references.Any())
            {
                // The reference handler is registered on a clone, not on the replacer that was
                // passed in.
                placeholder_replacer = placeholder_replacer.Clone().RegisterHandler(new IntegrationDocumentReferencePlaceholderHandler(document_references, _logger));

                JobUtil.PrintOrDisplayEdrmsRecordNumber(job_configuration, _appContext, placeholder_replacer, document_references, _ownerWindow, _logger);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    private bool DisplayFileProperties(string file_path)
    {
        try
        {
            // Blocks until a window titled with the file name plus " Properties" has closed, so
            // the loop waits here for the user.
            if (_job.JobConfiguration.FilePropertiesDialog && !string.IsNullOrEmpty(file_path))
            {
                WindowsProcessUIUtil.ShowFileDetails(file_path, _logger);
                FormUtil.WaitForWindowToClose(Path.GetFileName(file_path) + " Properties", _logger);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Handles the output file, then the import files, then the manager's own finalise hook. Any
    /// exception is logged and returns false, which leaves the output state incomplete.
    /// </summary>
    private bool FinaliseDocument(BatchDocument document, DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state)
    {
        var job_configuration = _job.JobConfiguration;
        var logging_deleter = new LoggedSafeFileDeleter(_logger);
        
        try
        {
            // The output file is left alone when the target has already deleted or redirected it.
            if (!document_output_state.OutputResult.DeletedOrRedirected)
            {
                if (job_configuration.DeleteAfterSave)
                {
                    // When appending to a file, the delete-after-save option is ignored and only a
                    // warning is logged.
                    if (document_output_state.Target == DocumentOutputTargets.AppendToFile)
                    {
                        _logger.LogWarning("Ignoring option to delete after save, this should only be used on Jobs that output to Integration/Upload");
                    }
                    else
                    {
                        var file_path = document_output_state.OutputResult.OutputFile.Path;
                        _logger.LogInformation("Deleting '{FilePath}' now after save ({IntegrationType})", file_path, job_configuration.IntegrationType);
                        logging_deleter.Delete(file_path);
                    }
                }
                else if (document_output_state.DiscardDocument)
                {
                    KfiOutputManager.DiscardOutputDocument(document_output_state.OutputResult.OutputFile.Path, _logger);
                }
            }

            // Import files are deleted only for batches that started from existing files. The list
            // is built from each distinct source document's companion files plus its own source
            // file, keeping only file-system sources without duplicates.
            if (job_configuration.DeleteImportFileAfterProfiling && _job.BatchContext.Batch.InitialSource == BatchSources.ExistingFile)
            {
                var imported_files = document.Pages.Select(page => page.SourceDocument)
                    .Distinct()
                    .SelectMany(source_document => (
                        source_document.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(source_document.SourceFile))
                    .Select(source_file => source_file.SourceDetails as SourceDetailsFileSystem)
                    .Where(source_detail => source_detail != null)
                    .Distinct().ToArray();
                if (imported_files.Any())
                {
                    _logger.LogInformation("Deleting import files as they can no longer be used after a successful profile");
                }

                foreach (var source_detail in imported_files)
                {
                    logging_deleter.Delete(source_detail.OriginalLocation);
                }
            }

            // Only managers that implement the finalise interface get this callback.
            var output_manager = GetOrCreateOutputManager(document, extended_properties, document_output_state);
            if (output_manager is IOutputManagerFinaliseDocumentHandler output_manager_handler)
            {
                output_manager_handler.FinaliseDocument(_job);
            }

            return true;
        }
        catch (Exception e)
        {
            _logger.LogError("{ex}", e);
            return false;
        }
    }
    
    /// <summary>
    /// Removes every state after the current one, walking backwards so the remaining indexes stay
    /// valid. Example: 4 states with the current one at index 1 removes index 3 and then index 2.
    /// It does nothing for a single state or when the current state is not in the list.
    /// </summary>
    private static void RemoveDocumentOutputContextsAfterCurrent(List<DocumentOutputState> output_states, DocumentOutputState current_output_context)
    {
        if (output_states.Count > 1)
        {
            var index_of_current_output = output_states.IndexOf(current_output_context);
            if (index_of_current_output > -1)
            {
                for (var i = output_states.Count - 1; i > index_of_current_output; i--)
                {
                    output_states.RemoveAt(i);
                }
            }
        }
    }
    
    /// <summary>
    /// Maps the output state's target to a new output implementation. Append and prepend targets
    /// each get their own renderer. An AppendToFile state in any other file mode writes to a
    /// folder. Integrations are looked up by the job's IntegrationType. Returns null only when a
    /// KFI configuration is missing, and unknown targets throw.
    /// </summary>
    private IOutputTarget MakeOutputManager(BatchDocument document, DocumentOutputState document_output_state)
    {
        switch (document_output_state.Target)
        {
            // Combining into one file always uses Append mode.
            case DocumentOutputTargets.CombineToSingleFile:
            {
                var renderer = new OutputRenderer(_appContext, _eventNotifier, _itemProgressFactory, _memoryServices, _logger);
                var append_target = new AppendOrPrepend(_job.JobConfiguration, OutputFileMode.Append, renderer, _appContext, _eventNotifier, _logger);
                return new CombineToFileOutputTarget(append_target, _logger);
            }

            case DocumentOutputTargets.AppendToFile:
                switch (document_output_state.FileMode)
                {
                    case OutputFileMode.Append:
                    {
                        var renderer = new OutputRenderer(_appContext, _eventNotifier, _itemProgressFactory, _memoryServices, _logger);
                        var append_target = new AppendOrPrepend(_job.JobConfiguration, OutputFileMode.Append, renderer, _appContext, _eventNotifier, _logger);
                        return new AppendToFileOutputTarget(append_target, _logger);
                    }
                    case OutputFileMode.Prepend:
                    {
                        var renderer = new OutputRenderer(_appContext, _eventNotifier, _itemProgressFactory, _memoryServices, _logger);
                        var prepend_target = new AppendOrPrepend(_job.JobConfiguration, OutputFileMode.Prepend, renderer, _appContext, _eventNotifier, _logger);
                        return new PrependToFileOutputTarget(prepend_target, _logger);
                    }
                    default: return new OutputToFolderTarget(_memoryServices, _logger);
                }

            case DocumentOutputTargets.Email:
                return new OutputToEmailTarget(_memoryServices, _logger);

            case DocumentOutputTargets.IntegrationUpload:
                return new OutputToConnectorTarget(_appContext.Integrations.Connectors[_job.JobConfiguration.IntegrationType], _memoryServices, _logger);
                
            case DocumentOutputTargets.Integration:
                return new OutputToPluginTarget(_appContext.Integrations.Plugins[_job.JobConfiguration.IntegrationType], _memoryServices, _logger);

            case DocumentOutputTargets.Kfi:
            {
                // Output file number 1 selects the primary KFI and 2 selects the second; any other
                // number throws.
                var kfi_target = DetermineKfiTargetForOutputFileNumber(document, document_output_state.KfiOutputFileNumber);

                _logger.LogInformation("Selecting KFI '" + kfi_target.Name + "'");
                var kfi_configuration = _appContext.AppConfig.Kfis.ItemOrNullByNamedReference(kfi_target);
                if (kfi_configuration == null)
                {
                    _job.ViewManager.DetermineTargetError("Could not find target KFI '" + kfi_target.Name + "'.");
                    return null;
                }
                    
                var kfi_context = KfiProfileCore.CreateKfiContext(_appContext, _job, document.Guid, document_output_state, kfi_configuration, _globalVariables, _eventNotifier, _logger);

                // The view receives the new KFI context and the names of the job's available KFIs
                // before the target is built.
                _job.ProfileViewManager.KfiChanged(kfi_context, _job.JobConfiguration.AllowChangeOfKfi, _job.JobConfiguration.AvailableKfis.Select(r => r.Name).ToArray());

                return new OutputToKfiTarget(kfi_configuration, kfi_context, _job.JobConfiguration.AllowChangeOfKfi, _job.JobConfiguration.AvailableKfis.Select(r => r.Name).ToArray(), _memoryServices, _logger);
            }
            default:
                throw new NotSupportedException($"Target '{document_output_state.Target}' not supported");
        }
    }

    private NamedObjectReference<KfiConfiguration> DetermineKfiTargetForOutputFileNumber(BatchDocument document, int output_file_number)
    {
        switch (output_file_number)
        {
            case 1: return DeterminePrimaryKfiTarget(document);
            case 2: return DetermineSecondKfiTarget(document);
        }
        throw new Exception("Unexpected number of document outputs");
    }

    /// <summary>
    /// Starts from the job's KFI and switches to a barcode-selected KFI only when that KFI exists
    /// and is available to the job. Every failed check is reported to the view, and the job's KFI
    /// is used instead. Without barcode selection, a last-selected KFI that is no longer valid
    /// resets the job to its default, and the method returns whatever Kfi holds after that reset.
    /// </summary>
    private NamedObjectReference<KfiConfiguration> DeterminePrimaryKfiTarget(BatchDocument document)
    {
        void ReportDetermineTargetError(string message)
        {
            _logger.LogWarning(message);
            _job.ViewManager.DetermineTargetError(message + ". Reusing the job's KFI selection '" + _job.JobConfiguration.Kfi.Name + "'");
        }

        if (_job.JobConfiguration.AllowChangeOfKfi)
        {
            // Barcode selection is active when the setting is neither empty nor "(None)".
            if (!string.IsNullOrEmpty(_job.JobConfiguration.SelectKfiFromJobBarcode)
                && !string.Equals(_job.JobConfiguration.SelectKfiFromJobBarcode, "(None)"))
            {
                var barcode_kfi_name = GetKfiNameFromBarcodeOrNull(_job.JobConfiguration, _job.BatchContext.Batch, document);

                if (string.IsNullOrEmpty(barcode_kfi_name))
                {
                    ReportDetermineTargetError("Failed to use barcode to switch KFI because no barcode value was read");
                }
                else if (!_appContext.AppConfig.Kfis.ContainsName(barcode_kfi_name))
                {
                    ReportDetermineTargetError("The KFI '" + barcode_kfi_name + "' referred to by the barcode value does not exist. Unable to switch to that KFI");
                }
                else if (!_job.JobConfiguration.AvailableKfis.Any(r => string.Equals(r.Name, barcode_kfi_name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    ReportDetermineTargetError("The KFI '" + barcode_kfi_name + "' referred to by the barcode value is not available for this Job. Unable to switch to that KFI");
                }
                else
                {
                    // Enable it to do the actual switch later
                    _logger.LogInformation("Using Barcode to switch KFI to " + barcode_kfi_name);
                    // The reference takes its Uid from the application's KFI configuration of that
                    // name.
                    return new NamedObjectReference<KfiConfiguration>
                    {
                        Name = barcode_kfi_name,
                        Uid = _appContext.AppConfig.Kfis[barcode_kfi_name].Meta.Uid
                    };
                }
            }
            else if (!_job.JobConfiguration.DefaultKfi.IsEmpty && !string.Equals(_job.JobConfiguration.Kfi.Uid, _job.JobConfiguration.DefaultKfi.Uid, StringComparison.OrdinalIgnoreCase))
            {
                if (!_appContext.AppConfig.Kfis.ContainsUid(_job.JobConfiguration.Kfi.Uid))
                {
                    ReportDetermineTargetError(
                        "Unable to switch to the last selected KFI '" + _job.JobConfiguration.Kfi.Name +
                        "', it does not exist");
                    JobQueries.ResetJobToDefaultKfi(_job.JobConfiguration, _logger);
                }
                else if (!_job.JobConfiguration.AvailableKfis.Any(r => string.Equals(r.Uid, _job.JobConfiguration.Kfi.Uid, StringComparison.InvariantCultureIgnoreCase)))
                {
                    ReportDetermineTargetError("Unable to switch to the last selected KFI '" + _job.JobConfiguration.Kfi.Name + "', it is no longer available on this Job");
                    JobQueries.ResetJobToDefaultKfi(_job.JobConfiguration, _logger);
                }
            }
        }

        // Normal path
        return _job.JobConfiguration.Kfi;
    }

    /// <summary>
    /// Maps the setting's position in JOB_BARCODE_TYPES to a value. Positions 1–2 read document
    /// barcode 1 values 1 and 2, positions 3–4 read barcode 2, and positions 5–6 read the batch
    /// barcode. Position 0, a setting not in the list (-1) or a missing summary returns null.
    /// </summary>
    private static string GetKfiNameFromBarcodeOrNull(JobConfiguration job_configuration, Batch batch, BatchDocument document)
    {
        switch (ApplicationConstants.JOB_BARCODE_TYPES.ToList()
                    .FindIndex(b => string.Equals(b, job_configuration.SelectKfiFromJobBarcode, StringComparison.CurrentCultureIgnoreCase)))
        {
            case 1: return document.Barcode1Summary?.Value1;
            case 2: return document.Barcode1Summary?.Value2;
            case 3: return document.Barcode2Summary?.Value1;
            case 4: return document.Barcode2Summary?.Value2;
            case 5: return batch.BarcodeSummary?.Value1;
            case 6: return batch.BarcodeSummary?.Value2;
        }
        return null;
    }

    /// <summary>
    /// The second KFI is derived from the KFI recorded in the result of the first output state.
    /// </summary>
    private NamedObjectReference<KfiConfiguration> DetermineSecondKfiTarget(BatchDocument document)
    {
        var extended_properties = ((DocumentExtendedProperties) document.ExtendedProperties);
        var last_line_document = extended_properties.OutputStates.First().OutputResult;

        var selected_kfi = _appContext.AppConfig.Kfis.ItemOrNullByNamedReference(last_line_document.KfiReference);
        return KfiProfileCore.DetermineSecondKfiTarget(selected_kfi);
    }
    
    /// <summary>
    /// Runs only when the job updates the audit database, the licence covers audit and a source
    /// file is known. A failure becomes a warning notification with the error messages on separate
    /// lines; it never stops the flow.
    /// </summary>
    private void RemoveFileFromCurrentWorkAuditTable(SourceFile original_imported_file)
    {
        var job_configuration = _job.JobConfiguration;
        if (job_configuration.UpdateAuditDatabase && _appContext.License.LicensedForAudit && original_imported_file != null)
        {
            var result = _appContext.AuditDatabaseWriter.RemoveFileFromCurrentWorkAuditTable(job_configuration.Name, original_imported_file.SourceDetails.SourceLocation);
            if (result.IsFailed)
            {
                _eventNotifier.NotifyWarning(new NotificationEvent(
                    "Failed to update Current_Work statistics - " +
                    string.Join(System.Environment.NewLine, result.Errors.Select(e => e.Message)),
                    ApplicationInfo.ApplicationName));
            }
        }
    }

    #endregion

    #region Properties
    
    /// <summary>
    /// Success is set to true whenever ProcessCore returns normally. CompletedDocument is true only
    /// when the Completed step removed the document from the batch.
    /// </summary>
    internal class DocumentProfileResult
    {
        public bool Success { get; set; }
        public bool CompletedDocument { get; set; }
    }

    #endregion
}
