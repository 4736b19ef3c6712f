/*
 * Routes one batch document by running a KFI over it and sending the document to a routing rule
 * chosen from the KFI's results. RouteDocument builds batch and document summaries and a
 * KfiContext wired for routing. It runs KfiManager, then prepares the KFI output. Next it either
 * redirects the document to a field exception folder, or turns validation errors into exceptions,
 * picks a rule index and hands the document to a document output manager. The
 * DocumentOutputContext and the PlaceholderReplacer are shared along this path: the context
 * collects the KfiContext, KfiOutput and prepare result, and the replacer gains handlers in a
 * fixed order. Failures come back as a RouteDocumentResult with Success false; only
 * OperationCanceledException escapes.
 */
using DocumentIdentifiers = PriraTor.Kfis.Models.DocumentIdentifiers;
using PriraTor.AuthorityServer;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Extensions;
using PriraTor.Core.Common.Extensions.Collections;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts.Extensions;
using PriraTor.Core.Documents.Renderers.Images;
using PriraTor.Core.Email;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Kfis.ViewManagers;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Kfis.Services;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Routing.RouteByMethods;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Discovery;
using PriraTor.Documents;
using PriraTor.Environment;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.Session.Extensions;
using PriraTor.Placeholders;
using PriraTor.Routing;
using PriraTor.Routing.Kfis;
using PriraTor.Routing.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;
using NodaTime;
using Error = FluentResults.Error;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Kfis
{
    /// <summary>
    /// Routing method that derives the routing decision from KFI field values. All collaborators
    /// come in through the constructor. The cancellation token is fixed at construction and is used
    /// for zone image rendering and exception output, not for the KFI run itself.
    /// </summary>
    public class RouteDocumentUsingKfi : IRouteByMethod
    {
        private readonly AppContext _appContext;
        private readonly IKfiGlobalsService _globalVariables;
        private readonly IRouteEvents _eventsHandler;
        private readonly IItemProgressFactory _itemProgressFactory;
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly IEventNotifier _eventNotifier;
        private readonly ILogger _logger;

        /// <summary>
        /// Only stores the dependencies; no argument is checked here, so a null shows up later when
        /// the member is first used.
        /// </summary>
        public RouteDocumentUsingKfi(AppContext app_context,
                                     IKfiGlobalsService global_variables,
                                     IRouteEvents events_handler,
                                     IItemProgressFactory item_progress_factory,
                                     DocumentOutputManagerFactory document_output_manager_factory,
                                     IRouteExceptionHandler exception_handler,
                                     IIntegrationEvents integration_events,
                                     IEventNotifier event_notifier,
                                     CancellationToken cancellation_token,
                                     IMemoryServices memory_services,
                                     ILogger logger)
        {
            _appContext = app_context;
            _globalVariables = global_variables;
            _eventsHandler = events_handler;
            _itemProgressFactory = item_progress_factory;
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _integrationEvents = integration_events;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _eventNotifier = event_notifier;
            _logger = logger;
        }
        /// <summary>
        /// Runs the whole KFI routing pipeline for one document and reports the outcome as a
        /// RouteDocumentResult. The steps must run in order: each later step reads state the
        /// earlier ones put on kfi_context, document_output_state or placeholder_replacer.
        /// </summary>
        public async Task<RouteDocumentResult> RouteDocument(
                                                     BatchDocument document,
                                                     DocumentOutputContext document_output_state,
                                                     RouteContext route_context,
                                                     PlaceholderReplacer placeholder_replacer)
        {
            // Every exception except cancellation is turned into a failed result below, and the
            // finally block logs completion on all paths, including the rethrow.
            try
            {
                _logger.LogInformation("Started Routing using KFI Field value");

                _logger.LogInformation($"Selecting KFI '{route_context.Route.Kfi.Name}'");

                // The route holds only a reference to the KFI (name and Uid), so the full
                // configuration is looked up by Uid in the app configuration.
                var target_kfi = _appContext.AppConfig.Kfis.ItemOrNullByUid(route_context.Route.Kfi.Uid);

                // A missing KFI fails fast, before any context is built, and bypasses the
                // exception handler and rule output.
                if (target_kfi is null)
                {
                    _logger.LogError($"Could not find target KFI '{route_context.Route.Kfi.Name}'");
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = $"Could not find target KFI '{route_context.Route.Kfi.Name}'"
                    };
                }

                var batch_summary = new BatchSummary
                {
                    BaseImportFolder = route_context.BatchContext.Batch.BaseImportFolder,
                    HeaderBarcode = route_context.BatchContext.Batch.BarcodeSummary,
                    OriginalPageCount = route_context.BatchContext.Batch.OriginalPageCount
                };

                // The batch Id is optional, so the summary's Id is only filled when the batch has
                // one.
                if (route_context.BatchContext.Batch.Id is not null)
                {
                    batch_summary.Id = new PriraTor.Kfis.Models.BatchIdentifier
                    {
                        Prefix = route_context.BatchContext.Batch.Id.Prefix,
                        IncrementingSuffix = route_context.BatchContext.Batch.Id.IncrementingSuffix
                    };
                }

                // Document numbers are 1-based and count completed documents. With 3 documents
                // already completed in the batch, this one is number 4.
                var document_number = route_context.BatchContext.Batch.CompletedDocuments.Count + 1;

                var document_page_collection = new BatchDocumentPageCollection(document);

                // The route's discard options are simplified against the batch, and only the
                // actual page list is used here to work out the output page count.
                // PrepareKfiOutputContext below calls Simplify again and keeps the full result.
                var pages_to_discard = DocumentPagesToDiscard.Simplify(route_context.Route.DiscardPagesOptions, route_context.BatchContext.Batch).ActualPagesToDiscard;
                var output_page_count_when_discarding_pages = new OutputPageCountWhenDiscardingPages(document_page_collection, pages_to_discard);

                var document_summary = new DocumentSummary(document_number, document_page_collection, output_page_count_when_discarding_pages)
                {
                    Barcode1 = document.Barcode1Summary,
                    Barcode2 = document.Barcode2Summary,
                    BaseOutputFolder = null,
                    SourceImportFile = document_output_state.OriginalSourceDocument,
                    ImportedIndexFile = document_output_state.SourceIndexFile
                };

                // Identifiers are copied only when the document has an Id; otherwise the summary
                // keeps its default.
                if (document.Id is not null)
                {
                    document_summary.Id = new DocumentIdentifiers
                    {
                        BatchDocumentId = document.Id.BatchDocumentId,
                        GlobalDocumentId = document.Id.GlobalDocumentId,
                        GlobalDocumentIdForDay = document.Id.GlobalDocumentIdForDay

                    };
                }

                // The session comes from the route context's KfiSessions collection instead of
                // being created per document, so it can be shared by documents routed with the
                // same KFI.
                var kfi_session = route_context.KfiSessions.GetOrAddFromKfi(target_kfi);

                // A single view manager instance serves as both ViewManager and FieldViewManager.
                var kfi_view_manager = new KfiViewManager();
                

                var kfi_context = KfiContext.FromKfi(target_kfi,
                    batch_summary,
                    document_summary,
                    kfi_session,
                    _globalVariables,
                    _appContext.Integrations,
                    _appContext.DependencyGraphManager,
                    new NullWindowReference(),
                    null,
                    new JobOrRoute(route_context.Route),
                    _logger);

                // These properties must be set before placeholder handlers are registered and
                // before KfiManager.Execute runs, because both use this context.
                kfi_context.IsRouting = true;
                kfi_context.EventNotifier = route_context.EventNotifier;
                kfi_context.OdbcImageViewer = new OdbcImageViewer(_logger);
                kfi_context.IntegrationEvents = _integrationEvents;
                kfi_context.ConnectorUIContext = ConnectorUIContext.NoUI(_logger);
                kfi_context.ConnectorActionExecutorFactory = _appContext.ConnectorServices.CreateConnectorActionExecutorFactory(_integrationEvents);
                kfi_context.ViewManager = kfi_view_manager;
                kfi_context.FieldViewManager = kfi_view_manager;
                kfi_context.UserPrompts = new KfiUserPrompts(_logger);
                kfi_context.SpellCheckerPrompt = new NoOpSpellCheckerPrompt();
                kfi_context.LineItemsProcessingDialog = new NotSupportedLineItemsProcessingDialog();
                kfi_context.WindowTitleQueryService = new NotSupportedWindowTitleQueryService();
                kfi_context.ItemProgressFactory = new NullItemProgressFactory(_logger);


                // Grid profile connections are built with ServerOfflineNoRetryHandler.Instance and
                // a warning handler passed in from here, and are wrapped by the
                // GridProfileManagerFactory below.
                var grid_profile_manager_factory = new GridProfileConnectionManagerFactory(_logger, _appContext.AuthorityServer, ServerOfflineNoRetryHandler.Instance, new NullGridProfileWarningHandler());

                kfi_context.GridProfileManagerFactory = new GridProfileManagerFactory(_appContext.AuthorityServer, new StoreSettingsCommand(_appContext, _logger), grid_profile_manager_factory, _appContext.LineItemsServices, _logger);
                

                kfi_context.DiscoveryProfileRepositoryFactory = _appContext.DiscoveryServices.CreateProfileRepositoryFactoryForService();

                // Per-KFI batch properties are keyed by the KFI's Meta.Uid parsed as a Guid. A Uid
                // that is not a valid Guid makes Guid.Parse throw, and the outer catch turns that
                // into a failed result.
                var kfi_batch_context = route_context.BatchContext.GetOrCreateBatchPropertiesForKfi(Guid.Parse(target_kfi.Meta.Uid));

                // Process options depend on whether the document arrived with an index file; see
                // GetProcessKfiOptions.
                var process_options = GetProcessKfiOptions(route_context.Route, document_output_state.SourceIndexFile);

                // These handlers are registered before the KFI runs so that placeholders met
                // during processing and output can resolve KFI values. The exception placeholder
                // handler is added later, only after validation errors have been turned into
                // exceptions.
                placeholder_replacer.RegisterHandler(new KfiPlaceholderHandler(kfi_context.KfiConfiguration));
                placeholder_replacer.RegisterHandler(new KfiFieldPlaceholderHandler(kfi_context, _logger));
                placeholder_replacer.RegisterHandler(new DiscoveryResultPlaceholderHandler(kfi_context));
                placeholder_replacer.RegisterHandler(new PromptedIndexBaseNamePlaceholderHandler(kfi_batch_context));

                // The context is stored on the output state so that later output stages work on
                // the same KFI state.
                document_output_state.KfiContext = kfi_context;

                // The manager shares the batch's user variables and the per-KFI batch properties,
                // so values set while processing this document stay on the batch context.
                var kfi_manager = new KfiManager(_appContext, _globalVariables, route_context.BatchContext.KfiUserVariables, kfi_batch_context, kfi_context.UserPrompts, new RoutingKfiFieldBrowseService(_logger), _memoryServices, _logger);

                // The process outcome and redirect trigger from this run drive every branch below.
                var process_result = await kfi_manager.Execute(kfi_context, placeholder_replacer, process_options, CancellationToken.None);

                // Manual redirect is refused by throwing; the outer catch reports it as a failed
                // result carrying this message.
                if (process_result.Outcome == KfiProcessOutcome.ManualRedirected)
                {
                    throw new NotSupportedException("Manual Redirect is not supported in this context");
                }

                // The unmatched rule serves both as the zone image renderer's rule and as the
                // exception handler's target if preparing output fails.
                var unmatched_rule = RuleQueries.GetUnmatchedRule(route_context.Route);

                var kfi_output = KfiOutputManager.CreateOutput(kfi_context);

                document_output_state.KfiOutput = kfi_output;

                // Prepares output only if an index is required; the TIFF save options are read
                // from the route lazily through the callback. Zone images go to a ZoneImages
                // folder under the batch's local folder, and the output file number always starts
                // at 1 here.
                var prepare_context = new PrepareKfiOutputContext
                {
                    OutputAction = KfiOutputActions.PrepareIfIndexRequired,
                    RedirectTrigger = process_result.RedirectTrigger,
                    ExceptionField = process_result.SendToExceptionsField,
                    BatchContext = route_context.BatchContext,
                    GetTiffImageSaveOptionsCallback = () =>
                    {
                        return ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route_context.Route);
                    },
                    ImageRendererFactory = new ZoneImageRendererFactory(route_context.Route, unmatched_rule, _cancellationToken, _memoryServices, _logger),
                    PagesToDiscard = DocumentPagesToDiscard.Simplify(route_context.Route.DiscardPagesOptions, route_context.BatchContext.Batch),
                    OutputPages = document.OutputPages().ToList(),
                    OutputFileNumber = 1,
                    ItemProgressFactory = _itemProgressFactory,
                    ZoneImagesFolder = PathUtil.Combine(route_context.BatchContext.BatchRepository.LocalBatchFolder(route_context.BatchContext.Batch.Guid), "ZoneImages")
                };


                var prepare_result = KfiOutputManager.PrepareOutput(
                    app_context: _appContext,
                    kfi_context: kfi_context,
                    kfi_output: kfi_output,
                    prepare_context: prepare_context,
                    placeholder_replacer: placeholder_replacer,
                    event_notifier: _eventNotifier,
                    logger: _logger);

                // The prepare result is stored before checking Success, so the exception handler
                // below can also see the failed result.
                document_output_state.KfiPrepareOutputResult = prepare_result;

                // A failed prepare sends the document through the route exception handler with the
                // unmatched rule as target. The location passed is that of the first source
                // document; an empty SourceDocuments makes First throw, which the outer catch
                // handles.
                if (!prepare_result.Success)
                {
                    _eventsHandler.OnFinishRule("Prepare KFI Output Failed:");

                    var rule_target = new RuleTarget(unmatched_rule, placeholder_replacer, _appContext);

                    await _exceptionHandler.Execute(
                        document, 
                        document_output_state, 
                        route_context, 
                        rule_target, 
                        document.SourceDocuments.First().CurrentLocation,
                        " FAILED to prepare KFI output", 
                        string.Empty, 
                        placeholder_replacer, 
                        prepare_result.ErrorMessage);

                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = "Prepare KFI Output Failed"
                    };
                }

                // Redirects are handled only after a successful prepare, because the exception
                // output uses the prepare result's base name delimiter and suffix. Only the
                // Exception trigger is supported; any other trigger throws and ends as a failed
                // result.
                if (process_result.Outcome == KfiProcessOutcome.Redirected)
                {
                    if (process_result.RedirectTrigger == RedirectTriggers.Exception)
                    {
                        return RedirectDocumentToFieldException(
                         _appContext,
                         route_context,
                         document,
                         document_output_state, 
                         process_result, 
                         prepare_result,
                         kfi_output, 
                         placeholder_replacer
                         );
                    }

                    throw new Exception($"RedirectTrigger '{process_result.RedirectTrigger}' is not supported in Routing");
                }
                    

                // This must run before the exception check and before
                // KfiExceptionPlaceholderHandler is registered; otherwise validation errors still
                // sitting in ValidationResult would not count as exceptions.
                ConvertValidationErrorsToExceptions(kfi_context.State, kfi_output);

                placeholder_replacer.RegisterHandler(new KfiExceptionPlaceholderHandler(kfi_context));

                // Null strings from the prepare result are normalised to empty.
                // SourceDocumentBaseName drops the extension, so an original file "Scan001.pdf"
                // gives "Scan001", and it is empty when there is no original source document.
                var options = new OutputDocumentOptions
                {
                    FileAction = route_context.Route.ImportUnsupportedFileAction,
                    ForceOutputOriginalFile = prepare_result.DocumentOutputType == DocumentOutputTypes.OriginalDocument,
                    RuleMatchText = prepare_result.RoutingText ?? string.Empty,
                    SubFolderPath = prepare_result.ChildFolderPath ?? string.Empty,
                    TargetFileNameSuffix = prepare_result.BaseFileNameSuffix ?? string.Empty,
                    TargetFileNameDelimiter = prepare_result.BaseFileNameDelimiter,
                    PromptedIndexBaseName = kfi_batch_context.PromptedIndexBaseName ?? string.Empty,
                    SourceDocumentBaseName = document_output_state.OriginalSourceDocument != null ? Path.GetFileNameWithoutExtension(document_output_state.OriginalSourceDocument.SourceDetails.OriginalFileName) : string.Empty,
                    CurrentUploadName = GetUploadNameFromRouteAndKfi(route_context.Route, target_kfi)
                };

                // Stays empty unless the rule matcher runs and fills it.
                var matched_text = string.Empty;

                int rule_index_selected;

                // The KFI exception rule is used only when the route defines one and the KFI state
                // holds field or group exceptions. In that case the consecutive error counter is
                // incremented, index output and upload are skipped, and the exceptions are
                // attached as reasons.
                if (RuleQueries.RouteHasKfiExceptionRule(route_context.Route) && KfiHasGroupOrFieldExceptions(kfi_context.State))
                {
                    route_context.ConsecutiveErrorCounter.Increment();

                    options.IndexesOutputType = IndexesOutputType.SkipOutput;
                    options.SkipUpload = true;
                    options.ExceptionReasons = GetGroupAndFieldExceptionsAsIError(kfi_context).ToArray();
                    
                    rule_index_selected = GetKfiExceptionRuleIndex(route_context.Route, _logger);
                }
                else
                {
                    options.IndexesOutputType = IndexesOutputType.UseOutputFiles;

                    // Matching on routing text needs more than one rule, because a single rule is
                    // taken to be UNMATCHED. With one rule, or when no field supplies routing
                    // text, the unmatched rule index is used.
                    if (target_kfi.UsesFieldAsRoutingText())
                    {
                        if (route_context.Route.RoutingRules.Count > 1)
                        {

                            var routing_text = prepare_result.RoutingText ?? string.Empty;

                            _logger.LogInformation("Use Field As Routing Text is enabled for one of the KFI fields");

                            _logger.LogInformation($"Looking for a rule matching Routing Text value '{routing_text}'");

                            rule_index_selected = RuleMatcher.MatchRule(route_context.Route, routing_text, out matched_text, _logger);

                            // If the text match falls back to the unmatched rule and an upload is
                            // configured, the upload is skipped for this document only; output to
                            // the unmatched rule still happens.
                            if (rule_index_selected == RuleQueries.GetUnmatchedRuleIndex(route_context.Route))
                            {
                                if (!string.IsNullOrEmpty(options.CurrentUploadName))
                                {
                                    _logger.LogInformation("Skipping upload for this document, upload is not allowed to run when no rule match is found using field text");

                                    options.SkipUpload = true;
                                }
                            }
                        }
                        else
                        {
                            _logger.LogInformation("Ignoring Use Field As Routing Text (which is enabled for one of the KFI fields) as only the UNMATCHED rule is defined");

                            rule_index_selected = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);
                        }
                    }
                    else
                    {
                        rule_index_selected = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);
                    }
                }

                // The output manager is bound to the selected rule index, so every target it
                // writes comes from that rule.
                var document_manager = _documentOutputManagerFactory.Create(document, rule_index_selected);

                // The output manager's success flag and error message are passed through
                // unchanged.
                var result = await document_manager.OutputDocumentToTargets(document_output_state, options, matched_text, placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult
                {
                    Success = result.Success,
                    FailureReason = result.ErrorMessage
                };
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown rather than reported as a routing failure, so callers
                // can stop the batch.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full and reported with its message prefixed,
                // and the document is not sent through the exception handler.
                _logger.LogError("{ex}", ex);
                return new RouteDocumentResult
                {
                    Success = false,
                    FailureReason = $"Routing using KFI Field value error - {ex.Message}"
                };
            }
            finally
            {
                _logger.LogInformation("Finished Routing using KFI Field value");
            }
        }

        /// <summary>
        /// Builds fixed processing options for unattended routing. Empty fields are left empty,
        /// manual fields are cleared and marked for review, an auto grid error stops processing,
        /// and field and group validation actions are set to ClearErrors. Import settings are
        /// filled only when an index file came with the document; otherwise ImportOptions stays a
        /// default instance.
        /// </summary>
        private static ProcessKfiOptions GetProcessKfiOptions(RouteConfiguration route, ISourceFile imported_index_file)
        {
            var process_options = new ProcessKfiOptions
            {
                ImportOptions = new ImportFileOptions(),
                EmptyFieldHandling = EmptyFieldHandling.LeaveEmpty,
                ManualFieldHandling = ManualFieldHandling.ClearValueAndMarkForReview,
                AutoGridProcessingErrorHandling = AutoGridProcessingErrorHandling.StopProcessing
            };

            process_options.FieldValidationErrorHandling.Action = ValidationErrorActions.ClearErrors;
            process_options.GroupValidationErrorHandling.Action = ValidationErrorActions.ClearErrors;

            if (imported_index_file is not null)
            {
                process_options.ImportOptions.SourceType = route.InputSource;
                process_options.ImportOptions.IndexFilePath = imported_index_file.CurrentLocation;
                // The index file type is derived from the extension of the file's current
                // location, and zone exceptions are never imported during routing.
                process_options.ImportOptions.IndexFileType = KfiOutputUtil.IndexTypeFromExtension(Path.GetExtension(imported_index_file.CurrentLocation));
                process_options.ImportOptions.TextFileDelimiter = route.ImportFileTextDelimiter;
                process_options.ImportOptions.ImportZoneExceptions = false;
            }

            return process_options;
        }

        /// <summary>
        /// Writes the document to the exception folder of the field that triggered the redirect,
        /// using the KFI output. On success it adds audit log and audit database entries if the
        /// route enables them, raises rule events and marks the exception as handled. It runs
        /// synchronously and returns a result instead of throwing for a failed move.
        /// </summary>
        private RouteDocumentResult RedirectDocumentToFieldException(
            AppContext app_context, 
            RouteContext route_context, 
            BatchDocument document, 
            DocumentOutputContext document_output_state, 
            KfiProcessResult processing_result, 
            PrepareOutputResult prepare_output_result, 
            KfiOutput kfi_output, 
            PlaceholderReplacer placeholder_replacer)
        {
            var route = route_context.Route;

            var unmatched_rule = RuleQueries.GetUnmatchedRule(route);

            var exception_field = processing_result.SendToExceptionsField;

            // The renderer and SMTP handler are passed as local factory functions, so they are
            // only built if ExceptionOutputManager calls them; the renderer options all come from
            // the route.
            ImageDocumentRendererFactory image_document_renderer_factory()
            {
                var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(route);
                var render_pdf_to_image_options = ImageDocumentRenderUtil.RenderPdfToImageOptionsFromRoute(route);
                var render_image_to_image_options = ImageDocumentRenderUtil.RenderImageToImageOptionsFromRoute(route);

                return new ImageDocumentRendererFactory(render_pdf_to_image_options, render_image_to_image_options, image_save_options, _logger);
            }

            ISmtpExceptionMessageHandler smtp_exception_message_handler()
            {
                return new NullSmtpExceptionMessageHandler();
            }

            // Placeholders in the exception folder path are resolved first, so the same path
            // appears in the audit log description. The original imported file is output as-is
            // only when the document comes from a single source file of the batch.
            var options = new OutputExceptionDocumentOptions
            {

                ExceptionFolderPath = placeholder_replacer.Replace(exception_field.ExceptionFolder),
                OutputOriginalImportedFile = document.IsSourcedExclusivelyFromSingleFile(route_context.BatchContext.Batch),
                ExceptionFiles = exception_field.ExceptionOutputFiles,
                BaseFileNameDelimiter = prepare_output_result.BaseFileNameDelimiter,
                BaseFileNameSuffix = prepare_output_result.BaseFileNameSuffix,
                OriginalFile = document_output_state.OriginalSourceDocument,
                ImportedIndexFile = document_output_state.SourceIndexFile,
                MaintainCreatedDate = route.MaintainCreatedDate,
                BuildDocumentNameCompletedCallback = target_file_name =>
                {
                    _eventsHandler.OnStartRule(target_file_name, "Moving to field exception:", exception_field.Name);
                }
            };


            _logger.LogInformation($"Redirecting document using field '{exception_field.Name}' exception handling");

            var output_exception_document_result = ExceptionOutputManager.OutputDocumentToDirectory(document, kfi_output, options, image_document_renderer_factory, placeholder_replacer, smtp_exception_message_handler, route_context.ItemProgressFactory, _cancellationToken, _logger);

             
            // Audit log and audit database entries are written only after a successful move; each
            // has its own route switch, and the database also needs an audit licence.
            if (output_exception_document_result.Success)
            {
                if (route.EnableAuditLog)
                {
                    var log_entry = new AuditLogEntry
                    {
                        FileName = Path.GetFileName(output_exception_document_result.OutputFile),
                        Description = $"moved by Route: {route.Name}, Field Exception: {exception_field.Name} to {options.ExceptionFolderPath}"
                    };

                    route_context.AuditLogger.Append(log_entry);
                }

                if (route.UpdateAuditDatabase && app_context.License.LicensedForAudit)
                {
                    var source_file = document_output_state.OriginalSourceDocument;

                    // Seconds from when the source file was added until now; Convert.ToInt32
                    // rounds the double to the nearest whole number, so 90.6 s gives 91.
                    var elapsed_seconds = (Convert.ToInt32((SystemClock.Instance.GetCurrentInstant() - source_file.DateAdded).TotalSeconds));

                    // Uses the unmatched rule's name as the rule. The file creation date falls
                    // back to the current time. ZoneErrors counts output fields flagged
                    // FieldException, or 0 when Fields is null. FileType is the output extension
                    // without its dot, upper-cased, so ".tif" gives "TIF".
                    var database_params = new CompletedDocumentAuditEventParams
                    {
                        JobOrRouteName = route.Name,
                        DestinationName = "Routing",
                        ModuleType = "ROUTING",
                        RuleName = unmatched_rule.Name,
                        InputFilename = source_file.SourceDetails?.OriginalFileName ?? string.Empty,
                        InputDirectory = (source_file.SourceDetails?.SourceLocation != null) ? Path.GetDirectoryName(source_file.SourceDetails.OriginalFileName) : string.Empty,
                        FileCreatedDate = source_file.CreatedDate ?? DateTime.Now,
                        FileSize = output_exception_document_result.OutputFileSize,
                        ElapsedTime = elapsed_seconds,
                        ZoneErrors = kfi_output.Fields?.Count(f => f.FieldException) ?? 0,
                        FileType = Path.GetExtension(output_exception_document_result.OutputFile).TrimStart('.').ToUpper(),
                        OutputDirectory = Path.GetDirectoryName(output_exception_document_result.OutputFile),
                        OutputFilename = Path.GetFileName(output_exception_document_result.OutputFile),
                        PageCount = output_exception_document_result.OutputPageCount,
                        KeyStrokes = app_context.KeystrokesCounter
                    };

                    app_context.AuditDatabaseWriter.WriteCompletedDocumentEvent(database_params);
                }

                _eventsHandler.OnFinishRule("Move Successful to:");

                // Set only on a successful move, so later stages can tell that the document has
                // already been dealt with.
                document_output_state.ExceptionHandled = true;

                return new RouteDocumentResult
                {
                    Success = true
                };
            }

            // On failure the rule is finished with a failure event, and the output manager's error
            // message becomes the failure reason.
            _eventsHandler.OnFinishRule($"Move to field exception '{exception_field.Name}' failed:");

            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = output_exception_document_result.ErrorMessage
            };
        }

        /// <summary>
        /// Moves validation errors into the exception lists, so routing treats them as exceptions.
        /// Fields are matched by index, so output_state.Fields must have an entry for every state
        /// field in the same order. Errors is nulled after copying so the same errors are not moved
        /// twice; groups have no output flag to set.
        /// </summary>
        private static void ConvertValidationErrorsToExceptions(KfiState kfi_state, KfiOutput output_state)
        {
            for (var i = 0; i < kfi_state.Fields.Count; i++)
            {
                var state = kfi_state.Fields[i];
                var output = output_state.Fields[i];

                if (state.ValidationResult?.Errors?.Any() ?? false)
                {
                    state.Exceptions ??= new List<FieldError>();
                    state.Exceptions.AddRange(state.ValidationResult.Errors);
                    output.FieldException = true;
                    state.ValidationResult.Errors = null!;
                }
            }

            foreach (var state in kfi_state.Groups)
            {
                if (state.ValidationResult?.Errors?.Any() ?? false)
                {
                    state.Exceptions ??= new List<GroupError>();
                    state.Exceptions.AddRange(state.ValidationResult.Errors);
                    state.ValidationResult.Errors = null!;
                }
            }
        }
        /// <summary>
        /// Both checks always run, so both log lines can appear for one document; a null Exceptions
        /// list counts as empty.
        /// </summary>
        private bool KfiHasGroupOrFieldExceptions(KfiState kfi_state)
        {
            var found = false;

            if (kfi_state.Fields.Any(f => (f.Exceptions ?? new List<FieldError>()).Any()))
            {
                _logger.LogInformation("Detected KFI field validation error(s)");
                found = true;
            }

            var group_found = false;

            if (kfi_state.Groups.Any(g => (g.Exceptions ?? new List<GroupError>()).Any()))
            {
                _logger.LogInformation("Detected KFI group validation error(s)");
                group_found = true;
            }


            return found || group_found;
        }

        /// <summary>
        /// Lazy iterator, materialised by the caller with ToArray. It yields one parent Error per
        /// field or group that has exceptions, with each exception as a cause. Fields are skipped
        /// if context.Fields is null. Fields show their Number, while groups show their zero-based
        /// Index plus one, so Index 0 reads "KFI Group #1".
        /// </summary>
        private static IEnumerable<IError> GetGroupAndFieldExceptionsAsIError(KfiContext context)
        {
            if (context.Fields is not null)
            {
                foreach (var field in context.Fields)
                {
                    if (field.State.Exceptions?.Any() ?? false)
                    {
                        yield return new Error($"KFI Field #{field.Number} \"{field.FieldConfiguration.Name}\" has one or more exceptions")
                            .CausedBy(field.State.Exceptions.Select(ConvertFieldErrorToIError));
                    }
                }
            }

            foreach (var group in context.Groups)
            {
                if (group.Exceptions?.Any() ?? false)
                {
                    yield return new Error($"KFI Group #{group.Index + 1} \"{group.Name}\" has one or more exceptions")
                        .CausedBy(group.Exceptions.Select(ConvertGroupErrorToIError));
                }
            }
        }

        /// <summary>
        /// Keeps the message and carries Code and Level as metadata, so they survive in the
        /// FluentResults error tree.
        /// </summary>
        private static IError ConvertFieldErrorToIError(FieldError error)
        {
            return new Error(error.Message)
                    .WithMetadata("Code", error.Code)
                    .WithMetadata("Level", error.Level);
        }
        
        private static IError ConvertGroupErrorToIError(GroupError error)
        {
            return new Error(error.Message)
                    .WithMetadata("Code", error.Code)
                    .WithMetadata("Level", error.Level);
        }

        /// <summary>
        /// The route's upload takes precedence over the KFI's. With an empty route upload and a KFI
        /// upload named "Archive", the result is "Archive"; with neither set it is empty, which
        /// later counts as having no upload.
        /// </summary>
        private string GetUploadNameFromRouteAndKfi(RouteConfiguration route, KfiConfiguration kfi)
        {
            if (!string.IsNullOrEmpty(route.Upload.Name))
            {
                _logger.LogInformation($"The Route is using UPLOAD '{route.Upload.Name}'");

                return route.Upload.Name;
            }
            
            if (!string.IsNullOrEmpty(kfi.Upload.Name))
            {
                _logger.LogInformation($"The KFI is using UPLOAD '{kfi.Upload.Name}'");

                return kfi.Upload.Name;
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Looks up the route's KFI exceptions rule through the shared rule query, passing "KFI" as
        /// the label for its log messages.
        /// </summary>
        private static int GetKfiExceptionRuleIndex(RouteConfiguration route, ILogger logger)
        {
            return RuleQueries.GetExceptionRuleIndex(route, route.KfiExceptionsRule, "KFI", logger);
        }
    }
}
