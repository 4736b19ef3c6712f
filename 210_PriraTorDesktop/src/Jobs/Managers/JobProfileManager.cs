/*
 * Runs one batch document through a resumable sequence of profiling steps: page QA and barcode
 * checks, output, reporting references, showing file properties, finalising, and submitting it out
 * of the batch. Process locks the profile view around ProcessCore. ProcessCore loops, and
 * DetermineNextAction picks each step from flags kept on the document's extended properties and
 * its current output state. A step that fails or waits for the user leaves the loop with no next
 * step, so a later call resumes at the same place. Output managers are cached per output state
 * guid, are built by MakeOutputManager from the output target, and are reused by the finalise step
 * and GetDocumentKfiContextOrNull.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using PriraTor;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Text.Placeholders;
using PriraTor.Desktop.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Collections.Extensions;
using PriraTor.Documents;
using PriraTor.Placeholders;
using PriraTor.IO;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Jobs.ViewManagers;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using NamedObjectReference = PriraTor.Configuration.Models.NamedObjectReference<PriraTor.Configuration.Models.KfiConfiguration>;

namespace PriraTor.Desktop.Jobs.Managers
{
    /// <summary>
    /// Keeps no fields of its own; every bit of progress lives on the batch, the document's
    /// extended properties and its output states, which is what lets repeated calls pick up where
    /// the last one stopped.
    /// </summary>
    static class JobProfileManager
    {
        /// <summary>
        /// Unlock sits in a finally block, so the profile view is released even when ProcessCore
        /// throws or is interrupted partway through an await. The result is passed through
        /// unchanged.
        /// </summary>
        public static async Task<DocumentProfileResult> Process(AppContext app_context, JobContext job_context, JobProfileOptions options, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IWin32Window owner_window, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            // Locking first keeps the profile view locked for every step of the run, including any
            // awaited output call.
            job_context.ProfileViewManager.Lock();
            try 
            {
                return await ProcessCore(app_context, job_context, options, global_variables, event_notifier, owner_window, cancellation_token, memory_services, logger);
            }
            finally
            {
                job_context.ProfileViewManager.Unlock();
            }
        }

        /// <summary>
        /// Success is set to true whenever the loop ends without throwing, including when it stops
        /// for QA, a failed output or a pending user action. CompletedDocument is set only by
        /// SubmitJob. Each step sets next_action only when it finished; otherwise next_action stays
        /// None, the loop exits, and the next call recomputes the step through DetermineNextAction.
        /// </summary>
        public static async Task<DocumentProfileResult> ProcessCore(AppContext app_context, JobContext job_context, JobProfileOptions options, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IWin32Window owner_window, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            var result = new DocumentProfileResult();

            // Only the guid is kept across iterations. The document object is looked up again at
            // the top of each pass because SubmitJob and other steps change the batch's document
            // list.
            var document = job_context.BatchContext.Batch.FirstOutputDocument();
            var active_document_guid = document.Guid;
            var extended_properties = document.ExtendedProperties as DocumentExtendedProperties;
            // Picks the first output state not yet Completed, or the last one when all are.
            // Example: with states [A done, B not done] it picks B; with [A done, B done] it picks
            // B, and DetermineNextAction then returns SubmitJob.
            var document_output_state = extended_properties!.OutputStates.FirstOrDefault(d => !d.Completed) ?? extended_properties.OutputStates.Last();
            // The caller's user action is handed only to the first output call of this run,
            // because it is cleared at the end of every iteration.
            IProfileUserAction user_action = options.UserAction;
            var current_action = DetermineNextAction(extended_properties, document_output_state);

            while (current_action != JobProfileFlowActions.None)
            {
                JobProfileFlowActions next_action = JobProfileFlowActions.None;

                document = job_context.BatchContext.Batch.Documents.First(document => document.Guid == active_document_guid);
                extended_properties = document.ExtendedProperties as DocumentExtendedProperties;

                switch (current_action)
                {
                    case JobProfileFlowActions.ValidateData:
                        // The result is stored on the document, so once validation passes later
                        // calls skip it. On failure next_action stays None, and the loop stops
                        // until the user has visited the QA pages or entered barcodes.
                        extended_properties!.Validated = ValidateDocumentPages(app_context, job_context, document, logger);

                        if (extended_properties.Validated)
                        {
                            next_action = JobProfileFlowActions.ProcessDocumentOutput;
                        }
                        break;

                    case JobProfileFlowActions.ProcessDocumentOutput:
                        // Reselects the output state after the previous one was completed.
                        // Example: with states [#1 Completed, #2 not], this moves to #2 and logs
                        // "Document Output Number #2".
                        document_output_state = extended_properties.OutputStates.FirstOrDefault(d => !d.Completed) ?? extended_properties.OutputStates.Last();

                        if (!document_output_state.Completed)
                        {
                            logger.LogInformation($"Document Output Number #{document_output_state.KfiOutputFileNumber}");
                        }

                        next_action = DetermineNextAction(extended_properties, document_output_state);
                        break;

                    case JobProfileFlowActions.OutputDocument:
                        // ??= sets the start time only on the first attempt, so calls that resume
                        // a pending user action keep the original time. The Failure and
                        // UserCancelled branches set it back to null.
                        document_output_state.StartTime ??= DateTime.Now;
                        var placeholder_replacer = JobPlaceholderReplacerFactory.Create(app_context, job_context, document, document_output_state, logger: logger);
                        var output_document_execution_context = new OutputDocumentExecutionContext
                        {
                            AppContext = app_context,
                            EventNotifier = event_notifier,
                            CancellationToken = cancellation_token,
                            DocumentGuid = document.Guid,
                            DocumentOutputState = document_output_state,
                            JobContext = job_context,
                            OutputFileNumber = document_output_state.KfiOutputFileNumber,
                            OwnerWindow = new WrappedWindowReference(owner_window),
                            PlaceholderReplacer = placeholder_replacer,
                            ItemProgressFactory = job_context.ItemProgressFactory,
                            ViewedPageIndex = job_context.ViewManager.ViewedPageIndex,
                        };

                        // With email redirection a new OutputToEmailManager is created on every
                        // call and is never stored in DocumentOutputManagers. On success, output
                        // states after the current one are removed, so email becomes this
                        // document's last output. On any other outcome next_action stays None.
                        if (options.RedirectToEmail)
                        {
                            var output_to_email_manager = new OutputToEmailManager(memory_services, logger);
                            var email_result = await output_to_email_manager.Execute(output_document_execution_context, user_action);

                            switch (email_result.Outcome)
                            {
                                case OutputManagerOutcome.Success:
                                    document_output_state.OutputCompleted = true;
                                    document_output_state.OutputResult = email_result;
                                    RemoveDocumentOutputContextsAfterCurrent(extended_properties.OutputStates, document_output_state);
                                    next_action = DetermineNextAction(extended_properties, document_output_state);
                                    break;

                                case OutputManagerOutcome.Failure:
                                    LoggingNotification.LogWarningAndShowUser(email_result.ErrorMessage, "Send Email Failed");
                                    break;
                            }

                            break;
                        }

                        // The cached manager is reused across calls so that one waiting on the
                        // user keeps its state when ProcessCore is called again with that user's
                        // response.
                        var output_manager = GetOrCreateOutputManager(app_context, job_context, document, extended_properties, document_output_state, global_variables, event_notifier, memory_services, logger);

                        // MakeOutputManager returns null only when the KFI target cannot be found,
                        // and it has already shown that error in the view, so the loop just stops.
                        if (output_manager == null)
                        {
                            next_action = JobProfileFlowActions.None;
                            break;
                        }

                        var output_result = await output_manager.Execute(output_document_execution_context, user_action);

                        switch (output_result.Outcome)
                        {
                            // next_action stays None here. The manager stays in the cache, so a
                            // later call that passes the user's response in options.UserAction
                            // reaches the same instance.
                            case OutputManagerOutcome.PendingUserAction:
                                // The output manager must move to a ephemeral state (such as an interactive modal) and is awaiting a
                                // response from the user via the given user action.
                                break;

                            case OutputManagerOutcome.Success:
                                document_output_state.OutputCompleted = true;
                                document_output_state.OutputResult = output_result;

                                // A deleted or redirected output drops the output states after
                                // this one and is not counted toward throughput.
                                if (output_result.DeletedOrRedirected)
                                {
                                    RemoveDocumentOutputContextsAfterCurrent(extended_properties.OutputStates, document_output_state);
                                }
                                else if (app_context.Throughput.ThroughputMode)
                                {
                                    // Recorded pages are the document's output pages minus the
                                    // discard count. Example: 10 output pages with 2 to discard
                                    // adds the file path with 8 pages.
                                    var pages_to_discard = DocumentPagesToDiscard.Simplify(job_context.Job.DiscardPagesOptions, job_context.BatchContext.Batch).ActualPagesToDiscard;
                                    var page_count = output_document_execution_context.Document.OutputPages().Count() - pages_to_discard;
                                    app_context.Throughput.AddDocument(output_result.OutputFile.Path, page_count);
                                }

                                next_action = DetermineNextAction(extended_properties, document_output_state);
                                break;

                            case OutputManagerOutcome.Failure:
                                LoggingNotification.LogWarningAndShowUser(output_result.ErrorMessage, "Output Document Failed");
                                // Dropping the cached manager makes the next attempt build a new
                                // one rather than resume the failed one.
                                extended_properties.DocumentOutputManagers.Remove(document_output_state.Guid);
                                document_output_state.StartTime = null;
                                break;

                            case OutputManagerOutcome.UserCancelled:
                                logger.LogInformation("User cancelled Job output operation");
                                extended_properties.DocumentOutputManagers.Remove(document_output_state.Guid);
                                document_output_state.StartTime = null;
                                break;
                        }
                        break;

                    case JobProfileFlowActions.ReportDocumentReferences:
                        var document_references_placeholder_replacer = JobPlaceholderReplacerFactory.Create(app_context, job_context, document, document_output_state, logger: logger);

                        // The completion flag is set only when reporting returns true. An
                        // exception inside it gives false, which leaves this step to be retried on
                        // the next call.
                        if (ReportDocumentReferences(app_context, job_context.Job, document_output_state.OutputResult.DocumentReferences, document_references_placeholder_replacer, owner_window, logger))
                        {
                            document_output_state.ReportDocumentReferencesCompleted = true;
                            next_action = DetermineNextAction(extended_properties, document_output_state);
                        }
                        break;

                    case JobProfileFlowActions.DisplayFileProperties:
                        // The path is null when there is no output result or no output file;
                        // DisplayFileProperties then shows nothing and still returns true.
                        if (DisplayFileProperties(job_context.Job, document_output_state.OutputResult?.OutputFile?.Path, logger))
                        {
                            document_output_state.DisplayFilePropertiesCompleted = true;
                            next_action = DetermineNextAction(extended_properties, document_output_state);
                        }
                        break;

                    case JobProfileFlowActions.FinaliseDocument:
                        // Only a true return marks the state Completed. DetermineNextAction then
                        // either moves to the next output state or submits.
                        if (FinaliseDocument(app_context, job_context, document, extended_properties, document_output_state, global_variables, event_notifier, memory_services, logger))
                        {
                            document_output_state.Completed = true;
                            next_action = DetermineNextAction(extended_properties, document_output_state);
                        }
                        break;

                    case JobProfileFlowActions.SubmitJob:
                        // The label counts the documents already completed plus one. With 2
                        // completed it reads "Submitting Document #3". The snapshot is taken
                        // before any document is removed, and the undo history is locked after.
                        job_context.BatchContext.Batch.AddSnapshot($"Submitting Document #{job_context.BatchContext.Batch.CompletedDocuments.Count + 1}");
                        job_context.BatchContext.Batch.CompletedDocuments.Add(new CompletedDocumentResult { DateCompleted = NodaTime.SystemClock.Instance.GetCurrentInstant(), Document = document });

                        // Note: This is a special case - if we are using sequential-manual source, always remove the first document
                        // from the batch (barcodes are used to separate documents for this source)
                        if (job_context.BatchContext.Batch.Documents.First().OutputDocumentType == OutputDocumentTypes.KofaxControlFile)
                        {
                            // This runs before RemoveAll. If the first document is the active one,
                            // RemoveAll then finds nothing more. If it is not, both the first and
                            // the active document leave the batch.
                            job_context.BatchContext.Batch.Documents.RemoveAt(0);
                        }

                        job_context.BatchContext.Batch.Documents.RemoveAll(document => document.Guid == active_document_guid);
                        job_context.BatchContext.Batch.LockUndoHistory();

                        if (job_context.BatchContext.Batch.Documents.Any())
                        {
                            // The batch summary is rebuilt from the first barcode in the batch
                            // header results of the new first document's first page. Both masks
                            // are applied to its text, in the same way as for a manually entered
                            // value.
                            if (job_context.BatchContext.Batch.Documents.First().OutputDocumentType == OutputDocumentTypes.KofaxControlFile)
                            {
                                // Update barcode summaries with what is contained in the first page of this document which will form the next document's barcode summary.
                                // This is because when using a sequential source, barcode properties always contain the batch properties.
                                var barcode_value_masks = JobManager.GetBatchHeaderBarcodeMasks(job_context.Job);
                                var first_barcode = job_context.BatchContext.Batch.Documents.First().Pages.First().RecognitionResults.Barcode.BatchHeaderResult.BarcodeResults.First();
                                job_context.BatchContext.Batch.BarcodeSummary = new DocumentBarcodeSummary
                                {
                                    Text = first_barcode.Value,
                                    Value1 = barcode_value_masks.BarcodeMask1.ApplyTo(first_barcode.Value),
                                    Value2 = barcode_value_masks.BarcodeMask2.ApplyTo(first_barcode.Value),
                                    Location = new Point(first_barcode.Left, first_barcode.Top),
                                    Type = BarcodeRecognition.ConvertBarcodeTypeToFlags(first_barcode.BarcodeType),
                                };
                            }

                            // The view is reset to the first page and the batch is saved only
                            // while documents remain.
                            job_context.BatchContext.Batch.CurrentSnapshot.ViewedPageIndex = 0;
                            JobManager.SaveBatch(job_context);
                        }

                        // Entry should be removed in case their is upload failed and the batch is restarted.
                        RemoveFileFromCurrentWorkAuditTable(app_context, job_context.Job, document_output_state.OriginalSourceDocument, event_notifier, logger);

                        // The view is told about the changed batch before the first page is
                        // selected, so the selection applies to the updated batch.
                        await job_context.ViewManager.BatchChanged(job_context.BatchContext.Batch);

                        if (job_context.BatchContext.Batch.Documents.Any())
                        {
                            job_context.ProfileViewManager.SelectPageByIndex(0);
                        }

                        result.CompletedDocument = true;
                        // Submitting always ends the loop. The next document in the batch needs a
                        // new call.
                        next_action = JobProfileFlowActions.None;
                        break;
                }

                // Clearing the action keeps it from being replayed on a later step or a later
                // output state in the same run.
                user_action = null;
                current_action = next_action;
            }

            result.Success = true;

            return result;
        }

        /// <summary>
        /// Managers are cached by output state guid. A null from MakeOutputManager is not cached,
        /// so the next call tries again to resolve the target.
        /// </summary>
        public static IOutputManager GetOrCreateOutputManager(AppContext app_context, JobContext job_context, BatchDocument active_document, DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
        {
            var output_manager = extended_properties.DocumentOutputManagers.ValueOrDefault(document_output_state.Guid);

            if (output_manager == null)
            {
                output_manager = MakeOutputManager(app_context, job_context, active_document, document_output_state, global_variables, event_notifier, memory_services, logger);

                if (output_manager != null)
                {
                    extended_properties.DocumentOutputManagers[document_output_state.Guid] = output_manager;
                }
            }

            return output_manager;
        }

        /// <summary>
        /// Returned by Process. CompletedDocument tells the caller whether the active document was
        /// submitted and removed from the batch.
        /// </summary>
        internal class DocumentProfileResult
        {
            public bool Success { get; set; }

            public bool CompletedDocument { get; set; }
        }

        /// <summary>
        /// Returns false to pause the flow: either pages still need QA, or a barcode prompt was
        /// cancelled. With auto-profiling every page of the batch is checked, otherwise only this
        /// document's pages. Reported indexes are positions in the flattened batch page list.
        /// Example: batch pages [p0, p1, p2], document pages [p1, p2], p1 already visited gives
        /// index [2].
        /// </summary>
        static bool ValidateDocumentPages(AppContext app_context, JobContext job_context, BatchDocument document, ILogger logger)
        {
            var job = job_context.Job;
            logger.LogInformation("Document QA");

            // If the environment wants pages to QA...
            if (app_context.AppConfig.ForceQA || job.ForceQA)
            {
                var batch_extended_properties = job_context.BatchContext.Batch.ExtendedProperties as BatchExtendedProperties;
                var pages_to_qa = (job.UseAutoProfiling ? job_context.BatchContext.Batch.Pages() : document.Pages).Where(page => !batch_extended_properties.VisitedPages.Contains(page.Guid)).ToArray();

                // Yield with a list of the pages to QA.
                if (pages_to_qa.Any())
                {
                    var page_maps = job_context.BatchContext.Batch.Pages().ToList();
                    var page_indexes = pages_to_qa.Select(page => page_maps.IndexOf(page));
                    job_context.ProfileViewManager.WarnUserAboutPagesToQA(page_indexes);
                    return false;
                }
            }

            // Barcode values are needed only when the licence covers barcode recognition and the
            // job separates documents by barcode.
            if (app_context.License.LicensedForBcr && JobUtil.JobUsesBarcodeSeparators(job) && !EnsureBarcodeContexts(job_context, document, logger))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only local file system input is prompted; other sources return true. The prompts run in
        /// order: batch header, barcode 1, barcode 2. Each runs only when its summary is missing
        /// and the job configures a barcode type for it. A cancel returns false but keeps the
        /// values already entered, so the next run asks only for the rest.
        /// </summary>
        static bool EnsureBarcodeContexts(JobContext job_context, BatchDocument document, ILogger logger)
        {
            if (job_context.Job.InputSource == SourceType.LocalFileSystem)
            {
                // The document masks are fetched once and shared by the barcode 1 and barcode 2
                // prompts, which use different mask pairs from them.
                var document_value_masks = JobManager.GetDocumentBarcodeMasks(job_context.Job);

                if (job_context.BatchContext.Batch.BarcodeSummary == null && BarcodeRecognition.IsAnyBarcodeType(job_context.Job.BatchHeaderBarcodeTypes))
                {
                    var masks = JobManager.GetBatchHeaderBarcodeMasks(job_context.Job);

                    var (user_cancelled, value) = ManuallyEnterBarcodeSummary(
                        job_context,
                        JobBarcodeTypes.BatchHeader1,
                        masks.BarcodeMask1,
                        masks.BarcodeMask2,
                        logger
                        );

                    if (user_cancelled)
                    {
                        return false;
                    }

                    job_context.BatchContext.Batch.BarcodeSummary = value;
                }

                if (document.Barcode1Summary == null && BarcodeRecognition.IsAnyBarcodeType(job_context.Job.BarcodeTypes))
                {
                    var (user_cancelled, value) = ManuallyEnterBarcodeSummary(
                        job_context,
                        JobBarcodeTypes.Barcode1,
                        document_value_masks.BarcodeMask1,
                        document_value_masks.BarcodeMask2,
                        logger
                        );

                    if (user_cancelled)
                    {
                        return false;
                    }

                    document.Barcode1Summary = value;
                }

                if (document.Barcode2Summary == null && BarcodeRecognition.IsAnyBarcodeType(job_context.Job.Barcode2Types))
                {
                    var (user_cancelled, value) = ManuallyEnterBarcodeSummary(
                        job_context,
                        JobBarcodeTypes.Barcode2,
                        document_value_masks.Barcode2Mask1,
                        document_value_masks.Barcode2Mask2,
                        logger
                        );

                    if (user_cancelled)
                    {
                        return false;
                    }

                    document.Barcode2Summary = value;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a summary from text the user typed, applying the two masks to get Value1 and
        /// Value2. There is no scanned barcode, so Location is empty and Type is None. Returns
        /// (true, null) when the prompt is cancelled.
        /// </summary>
        static (bool UserCancelled, DocumentBarcodeSummary Value) ManuallyEnterBarcodeSummary(JobContext job_context, JobBarcodeTypes job_barcode, IBarcodeValueMask value1_format, IBarcodeValueMask value2_format, ILogger logger)
        {
            if (job_context.ProfileViewManager.RequestMissingBarcodeText(job_barcode, out var value))
            {
                var barcode_value = new DocumentBarcodeSummary
                {
                    Text = value,
                    Value1 = value1_format.ApplyTo(value),
                    Value2 = value2_format.ApplyTo(value),
                    Location = Point.Empty,
                    Type = BarcodeTypeFlags.None,
                };

                return (false, barcode_value);
            }

            logger.LogInformation($"Request missing barcode text was cancelled: JobBarcodeType={job_barcode}");
            return (true, null);
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails picks the step. Example: a
        /// validated document whose state is not Completed, with output and references done but
        /// file properties not done, gives DisplayFileProperties. A Completed state submits only
        /// when it is the last in the list. With two states and state 0 Completed, index 0 is not
        /// 1, so it returns ProcessDocumentOutput.
        /// </summary>
        static JobProfileFlowActions DetermineNextAction(DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state)
        {
            if (!extended_properties.Validated)
            {
                return JobProfileFlowActions.ValidateData;
            }
            else if (document_output_state.Completed)
            {
                return extended_properties.OutputStates.IndexOf(document_output_state) == (extended_properties.OutputStates.Count - 1) ?
                    JobProfileFlowActions.SubmitJob :
                    JobProfileFlowActions.ProcessDocumentOutput;
            }
            else if (!document_output_state.OutputCompleted)
            {
                return JobProfileFlowActions.OutputDocument;
            }
            else if (!document_output_state.ReportDocumentReferencesCompleted)
            {
                return JobProfileFlowActions.ReportDocumentReferences;
            }
            else if (!document_output_state.DisplayFilePropertiesCompleted)
            {
                return JobProfileFlowActions.DisplayFileProperties;
            }
            else
            {
                return JobProfileFlowActions.FinaliseDocument;
            }
        }

        /// <summary>
        /// Returns true without doing anything when the job option is off or there are no
        /// references. The replacer is cloned before the reference handler is registered, so the
        /// caller's replacer is left unchanged. Any exception is logged and turned into false.
        /// </summary>
        static bool ReportDocumentReferences(AppContext app_context, JobConfiguration job, IIntegrationDocumentReferences document_references, PlaceholderReplacer placeholder_replacer, IWin32Window owner_window, ILogger logger)
        {
            try
            {
                if (job.DisplayEdrmsRecordNumberMessage && document_references != null && document_references.Any())
                {
                    placeholder_replacer = placeholder_replacer.Clone().RegisterHandler(new IntegrationDocumentReferencePlaceholderHandler(document_references, logger));
                    JobUtil.PrintOrDisplayEdrmsRecordNumber(job, app_context, placeholder_replacer, document_references, owner_window, logger);
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        static bool DisplayFileProperties(JobConfiguration job, string file_path, ILogger logger)
        {
            try
            {
                // Show the exported file properties
                if (job.FilePropertiesDialog && !string.IsNullOrEmpty(file_path))
                {
                    WindowsProcessUIUtil.ShowFileDetails(file_path, logger);
                    FormUtil.WaitForWindowToClose(Path.GetFileName(file_path) + " Properties", logger);
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Output file clean-up runs only when the output was not deleted or redirected.
        /// DeleteAfterSave is ignored for folder targets and takes priority over DiscardDocument.
        /// Import files are then deleted for scanned batches, and finally the manager's own
        /// finalise hook runs. Any exception is logged and returns false, so the state stays not
        /// Completed.
        /// </summary>
        static bool FinaliseDocument(AppContext app_context, JobContext job_context, BatchDocument document, DocumentExtendedProperties extended_properties, DocumentOutputState document_output_state, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
        {
            var job = job_context.Job;
            var safe_file_deleter = new LoggedSafeFileDeleter(logger);

            try
            {
                if (!document_output_state.OutputResult.DeletedOrRedirected)
                {
                    if (job.DeleteAfterSave)
                    {
                        if (document_output_state.Target == DocumentOutputTargets.Folder)
                        {
                            logger.LogWarning("Ignoring option to delete after save, this should only be used on Jobs that output to Integration/Upload");
                        }
                        else
                        {
                            string file_name = document_output_state.OutputResult.OutputFile.Path;

                            logger.LogInformation("Deleting '" + file_name + "' now after save (" + job_context.Job.IntegrationType + ")");
                            safe_file_deleter.Delete(file_name);
                        }
                    }
                    else if (document_output_state.DiscardDocument)
                    {
                        KfiOutputManager.DiscardOutputDocument(document_output_state.OutputResult.OutputFile.Path, logger);
                    }
                }

                if (job.DeleteImportFileAfterProfiling && job_context.BatchContext.Batch.InitialSource == BatchSources.Scan)
                {
                    // Gathers each distinct source document of the pages, then its companion files
                    // plus its main file, and keeps only the distinct file system details.
                    // Example: two pages from one source with one companion give two locations to
                    // delete.
                    var scan_file_systems = document.Pages.Select(page => page.SourceDocument)
                                                 .Distinct()
                                                 .SelectMany(source_document => (source_document.CompanionFiles ?? Enumerable.Empty<SourceFile>()).Append(source_document.SourceFile))
                                                 .Select(source_file => source_file.SourceDetails as SourceDetailsFileSystem)
                                                 .Where(source_detail => source_detail != null)
                                                 .Distinct()
                                                 .ToArray();

                    if (scan_file_systems.Any())
                    {
                        logger.LogInformation("Deleting import files as they can no longer be used after a successful profile");
                    }

                    foreach (var scan_file_system in scan_file_systems)
                    {
                        safe_file_deleter.Delete(scan_file_system.OriginalLocation);
                    }
                }

                // This may build a new manager if the cached one was removed. Only managers that
                // implement the finalise handler interface get the call.
                var output_manager = GetOrCreateOutputManager(app_context, job_context, document, extended_properties, document_output_state, global_variables, event_notifier, memory_services, logger) as IOutputManagerFinaliseDocumentHandler;
                output_manager?.FinaliseDocument(job_context);
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Truncates the list after the current state. It iterates from the end so the indexes
        /// still to remove stay valid. Example: with 3 states and current at index 0, indexes 2 and
        /// then 1 are removed, so current becomes the last and submits once Completed. It does
        /// nothing with one state or when current is not in the list.
        /// </summary>
        static void RemoveDocumentOutputContextsAfterCurrent(List<DocumentOutputState> output_states, DocumentOutputState current_output_context)
        {
            if (output_states.Count > 1)
            {
                var index = output_states.IndexOf(current_output_context);

                if (index > -1)
                {
                    for (int i = output_states.Count - 1; i > index; i--)
                    {
                        output_states.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the output target to a manager. Folder output also depends on the file mode, and
        /// Connector and Plugin look up the job's integration type. For KFI output, the KFI
        /// reference is resolved first; a missing KFI is reported to the view and gives null. Any
        /// target not listed here throws NotSupportedException.
        /// </summary>
        static IOutputManager MakeOutputManager(AppContext app_context, JobContext job_context, BatchDocument document, DocumentOutputState document_output_state, IKfiGlobalsService global_variables, IEventNotifier event_notifier, IMemoryServices memory_services, ILogger logger)
        {
            switch (document_output_state.Target)
            {
                case DocumentOutputTargets.Merged:
                    return new CombineToFileOutputManager(memory_services, logger);

                case DocumentOutputTargets.Folder:
                    switch (document_output_state.FileMode)
                    {
                        case OutputFileMode.Append:
                            return new AppendToFileOutputManager(memory_services, logger);

                        case OutputFileMode.Prepend:
                            return new PrependToFileOutputManager(memory_services, logger);

                        default:
                            return new OutputToFolderManager(memory_services, logger);
                    }

                case DocumentOutputTargets.Email:
                    return new OutputToEmailManager(memory_services, logger);

                case DocumentOutputTargets.Connector:
                    return new OutputToConnectorManager(app_context.Integrations.Connectors[job_context.Job.IntegrationType], memory_services, logger);

                case DocumentOutputTargets.Plugin:
                    return new OutputToPluginManager(app_context.Integrations.Plugins[job_context.Job.IntegrationType], memory_services, logger);

                case DocumentOutputTargets.Kfi:
                    var kfi_target_name = DetermineKfiTargetForOutputFileNumber(app_context, job_context, document, document_output_state.KfiOutputFileNumber, logger);
                    logger.LogInformation("Selecting KFI '" + kfi_target_name.Name + "'");
                    var kfi_target = app_context.AppConfig.Kfis.ItemOrNullByNamedReference(kfi_target_name);

                    if (kfi_target == null)
                    {
                        job_context.ViewManager.DetermineTargetError("Could not find target KFI '" + kfi_target_name.Name + "'.");
                        return null;
                    }

                    var kfi_context = KfiProfileCore.CreateKfiContext(app_context, job_context, document.Guid, document_output_state, kfi_target, global_variables, event_notifier, logger);
                    // The profile view gets the new KFI context and the names of the available
                    // KFIs before the manager is returned, so it can offer a change of KFI when
                    // the job allows one.
                    job_context.ProfileViewManager.KfiChanged(kfi_context, job_context.Job.AllowChangeOfKfi, job_context.Job.AvailableKfis?.Select(r => r.Name).ToArray());
                    return new OutputToKfiManager(kfi_target, kfi_context, job_context.Job.AllowChangeOfKfi, job_context.Job.AvailableKfis.Select(r => r.Name).ToArray(), memory_services, logger);

                default:
                    throw new NotSupportedException($"Target '{document_output_state.Target}' not supported");
            }
        }

        /// <summary>
        /// Output file number 1 uses the primary KFI and 2 uses the second; any other number
        /// throws.
        /// </summary>
        static NamedObjectReference DetermineKfiTargetForOutputFileNumber(AppContext app_context, JobContext job_context, BatchDocument document, int output_file_number, ILogger logger)
        {
            switch (output_file_number)
            {
                case 1:
                    return DeterminePrimaryKfiTarget(app_context, job_context, document, logger);

                case 2:
                    return DetermineSecondKfiTarget(app_context, document);

                default:
                    throw new Exception("Unexpected number of document outputs");
            }
        }

        /// <summary>
        /// When the job does not allow a change of KFI, the job's own KFI is returned. A configured
        /// barcode selector wins if its value names an existing KFI that the job offers; otherwise
        /// a warning is shown and the job's KFI is kept. Without a selector, a job KFI that differs
        /// from the default must still exist and still be offered. If it does not, the job is
        /// reset, and Job.Kfi is returned as it stands after that call.
        /// </summary>
        static NamedObjectReference DeterminePrimaryKfiTarget(AppContext app_context, JobContext job_context, BatchDocument document, ILogger logger)
        {
            // The message is shown in the view with the job's current KFI name appended, so the
            // name is read at the time of the warning.
            void WarnReusingJobKfi(string message)
            {
                logger.LogWarning(message);
                job_context.ViewManager.DetermineTargetError(message + ". Reusing the job's KFI selection '" + job_context.Job.Kfi.Name + "'");
            }

            if (job_context.Job.AllowChangeOfKfi)
            {
                // The literal "(None)" counts as having no barcode selector, in the same way as an
                // empty value.
                if (!string.IsNullOrEmpty(job_context.Job.SelectKfiFromJobBarcode) && !string.Equals(job_context.Job.SelectKfiFromJobBarcode, "(None)"))
                {
                    var barcode_kfi_name = GetKfiNameFromBarcodeOrNull(job_context.Job, job_context.BatchContext.Batch, document);

                    if (string.IsNullOrEmpty(barcode_kfi_name))
                    {
                        WarnReusingJobKfi("Failed to use barcode to switch KFI because no barcode value was read");
                    }
                    else if (!app_context.AppConfig.Kfis.ContainsName(barcode_kfi_name))
                    {
                        WarnReusingJobKfi("The KFI '" + barcode_kfi_name + "' referred to by the barcode value does not exist. Unable to switch to that KFI");
                    }
                    else if (!job_context.Job.AvailableKfis.Where(r => string.Equals(r.Name, barcode_kfi_name, System.StringComparison.CurrentCultureIgnoreCase)).Any())
                    {
                        WarnReusingJobKfi("The KFI '" + barcode_kfi_name + "' referred to by the barcode value is not available for this Job. Unable to switch to that KFI");
                    }
                    else
                    {
                        logger.LogInformation("Using Barcode to switch KFI to " + barcode_kfi_name);
                        // The Uid is taken from the configured KFI entry so the reference carries
                        // both name and Uid.
                        return new NamedObjectReference { Name = barcode_kfi_name, Uid = app_context.AppConfig.Kfis[barcode_kfi_name].Meta.Uid };
                    }
                }
                else if (!job_context.Job.DefaultKfi.IsEmpty && !string.Equals(job_context.Job.Kfi.Uid, job_context.Job.DefaultKfi.Uid, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Both branches warn with the last selected KFI's name before the reset.
                    if (!app_context.AppConfig.Kfis.ContainsUid(job_context.Job.Kfi.Uid))
                    {
                        WarnReusingJobKfi("Unable to switch to the last selected KFI '" + job_context.Job.Kfi.Name + "', it does not exist");
                        JobManager.ResetJobToDefaultKfi(job_context.Job, logger);
                    }
                    else if (!job_context.Job.AvailableKfis.Any(r => string.Equals(r.Uid, job_context.Job.Kfi.Uid, System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        WarnReusingJobKfi("Unable to switch to the last selected KFI '" + job_context.Job.Kfi.Name + "', it is no longer available on this Job");
                        JobManager.ResetJobToDefaultKfi(job_context.Job, logger);
                    }
                }
            }

            return job_context.Job.Kfi;
        }

        static string GetKfiNameFromBarcodeOrNull(JobConfiguration job, Batch batch, BatchDocument document)
        {
            // The position of the job's selector in JOB_BARCODE_TYPES picks the value: 1 to 4 read
            // document barcode summaries, 5 and 6 the batch summary. Position 0 and no match (-1)
            // give null. Example: a selector matching the entry at position 3 returns
            // Barcode2Summary?.Value1.
            var job_barcode_index = ApplicationConstants.JOB_BARCODE_TYPES.ToList().FindIndex(b => string.Equals(b, job.SelectKfiFromJobBarcode, System.StringComparison.CurrentCultureIgnoreCase));

            switch (job_barcode_index)
            {
                // Note: If automatic barcode recognition, the Kfi will already be switched
                case 1: return document.Barcode1Summary?.Value1;
                case 2: return document.Barcode1Summary?.Value2;
                case 3: return document.Barcode2Summary?.Value1;
                case 4: return document.Barcode2Summary?.Value2;
                case 5: return batch.BarcodeSummary?.Value1;
                case 6: return batch.BarcodeSummary?.Value2;
                default: return null;
            }
        }

        /// <summary>
        /// The second target is derived from the KFI recorded in the first output state's result.
        /// Output states run in list order, so the first one has finished before this is needed.
        /// </summary>
        static NamedObjectReference DetermineSecondKfiTarget(AppContext app_context, BatchDocument document)
        {
            var document_extended_properties = document.ExtendedProperties as DocumentExtendedProperties;
            var primary_output_state = document_extended_properties!.OutputStates.First();
            var primary_kfi_target = app_context.AppConfig.Kfis.ItemOrNullByNamedReference(primary_output_state.OutputResult.KfiReference);
            return KfiProfileCore.DetermineSecondKfiTarget(primary_kfi_target);
        }

        static void RemoveFileFromCurrentWorkAuditTable(AppContext app_context, JobConfiguration job, SourceFile original_imported_file, IEventNotifier event_notifier, ILogger logger)
        {
            // All three conditions must hold; otherwise nothing is removed.
            if (job.UpdateAuditDatabase && app_context.License.LicensedForAudit && original_imported_file != null)
            {
                AuditEvents.RemoveFileFromCurrentWorkAuditTable(app_context, job.Name, original_imported_file.SourceDetails.SourceLocation, event_notifier, logger);
            }
        }

        /// <summary>
        /// Uses the same state selection as ProcessCore and returns a context only when the cached
        /// manager for that state is a KFI output manager. It returns null when the document has no
        /// extended properties, no state, no cached manager, or a manager for a different target.
        /// </summary>
        public static KfiContext GetDocumentKfiContextOrNull(BatchDocument document)
        {
            var extended_properties = document.ExtendedProperties as DocumentExtendedProperties;

            if (extended_properties != null)
            {
                // A null or empty OutputStates gives no state, and so no KFI context.
                var document_output_state = extended_properties.OutputStates?.FirstOrDefault(d => !d.Completed) ?? extended_properties.OutputStates?.LastOrDefault();
                var output_manager = document_output_state == null ? null : extended_properties.DocumentOutputManagers?.ValueOrDefault(document_output_state.Guid);

                if (output_manager is OutputToKfiManager output_to_kfi)
                {
                    return output_to_kfi.State.KfiContext;
                }
            }

            return null;
        }
    }
}
