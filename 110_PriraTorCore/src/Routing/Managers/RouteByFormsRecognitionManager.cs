/*
 * Routes a scanned batch by forms recognition. The batch's pages are matched against form types
 * built from the primary route's recognition routes, then split into one document per match, and
 * each document is output in turn. Execute drives the flow: RecogniseRoutingBatch calls
 * RecogniseFormsInRoutingBatch, which builds the recognition options from configuration and runs
 * recognition using point-recognition instances from CreatePointRecognitionFactory, then splits
 * the pages into a temporary batch. Matched documents may first have their pages rotated 180
 * degrees, and then go through RouteFormsRecognitionDocument; unmatched ones go through
 * RouteToUnmatched. Processing stops at the first document whose output fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Recognition.FormsRecognition;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Documents.Models;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Managers;

/// <summary>
/// Fields hold only collaborators set at construction; per-batch data travels through method
/// arguments and the RouteContext, so one instance can run Execute for successive batches.
/// </summary>
public class RouteByFormsRecognitionManager
{
    private readonly AppContext _appContext;
    private readonly IRouteEvents _eventsHandler;
    private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
    private readonly FormsRecognitionDocumentOutputManagerFactory _formsRecognitionDocumentOutputManagerFactory;
    private readonly IRouteExceptionHandler _exceptionHandler;
    private readonly IIntegrationEvents _integrationEvents;
    /// <summary>
    /// Captured once at construction and given to WorkingTifRenderer for every document rendered,
    /// so cancelling it affects all later Execute calls on this instance.
    /// </summary>
    private readonly CancellationToken _cancellationToken;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public RouteByFormsRecognitionManager(AppContext app_context,
        IRouteEvents events_handler,
        DocumentOutputManagerFactory document_output_manager_factory,
        FormsRecognitionDocumentOutputManagerFactory forms_recognition_document_output_manager_factory,
        IRouteExceptionHandler exception_handler,
        IIntegrationEvents integration_events,
        CancellationToken cancellation_token,
        IMemoryServices memory_services,
        ILogger logger)
    {
        _appContext = app_context;
        _eventsHandler = events_handler;
        _documentOutputManagerFactory = document_output_manager_factory;
        _formsRecognitionDocumentOutputManagerFactory = forms_recognition_document_output_manager_factory;
        _exceptionHandler = exception_handler;
        _integrationEvents = integration_events;
        _cancellationToken = cancellation_token;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Returns a factory rather than an instance, so recognition can create point recognisers as it
    /// needs them; each call builds a fresh no-UI connector context and a lookup handler factory
    /// bound to the given placeholder replacer.
    /// </summary>
    private Func<Recognition.PointRecognition> CreatePointRecognitionFactory(
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        return () =>
        {
            var ui_context = ConnectorUIContext.NoUI(_logger);
            var handler_factory =
                _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(placeholder_replacer,
                    ui_context,
                    _integrationEvents);

            return new Recognition.PointRecognition(_appContext,
                handler_factory,
                _logger);
        };
    }

    /// <summary>
    /// Succeeds only when every split document is routed; the first failing document's result is
    /// returned unchanged, and the documents after it are not processed. Cancellation propagates to
    /// the caller, while any other exception becomes a failure result carrying the exception
    /// message.
    /// </summary>
    public async Task<RouteDocumentResult> Execute(BatchDocument document,
        DocumentOutputContext document_output_state,
        RouteContext route_context,
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogInformation("Started Routing using Forms Recognition");

            _logger.LogDebug("Starting RecogniseRoutingBatch");

            _eventsHandler.OnStatusChanged("Starting Forms Recognition");

            // On success, batch_result carries a temporary route context whose batch holds the
            // split documents, not the incoming document.
            var batch_result =
                RecogniseRoutingBatch(route_context, document, placeholder_replacer);

            _logger.LogDebug("Finished RecogniseRoutingBatch");

            // When recognition fails, for example because no usable recognition routes are left,
            // nothing is routed and the method reports a failure.
            if (batch_result.Success)
            {
                _eventsHandler.OnStatusChanged("Processing Forms Recognition Matches");

                _logger.LogInformation("Processing form matches");

                // Used only to number documents in log messages, shown 1-based, so the first
                // document logs as #1.
                var output_file_index = 0;

                foreach (var output_batch_document in batch_result.RouteContext.BatchContext.Batch.Documents)
                {
                    // Route Page
                    var document_page = output_batch_document.Pages.First();
                    // May be null; the routing methods below read it only through null-conditional
                    // access.
                    var original_file = output_batch_document.GetOriginalImportFileOrNull(true);
                    // RecogniseRoutingBatch assigns a DocumentExtendedProperties to every document
                    // it builds, so this cast matches for the documents iterated here.
                    var document_extended_props =
                        output_batch_document.ExtendedProperties as DocumentExtendedProperties;

                    // A fresh context per document; the working name comes from the document's
                    // Guid in "D" format, giving for example a hyphenated 36-character name plus
                    // ".tif". Index file, zone exceptions file and integration events are carried
                    // over from the incoming state.
                    var document_output_context = new DocumentOutputContext
                    {
                        WorkingFileName = $"{output_batch_document.Guid:D}.tif",
                        OriginalSourceDocument = original_file,
                        SourceIndexFile = document_output_state.SourceIndexFile,
                        ZoneExceptionsFile = document_output_state.ZoneExceptionsFile,
                        SupportsImageOperations = true,
                        IntegrationEvents = document_output_state.IntegrationEvents
                    };

                    // The same context object is stored on the document and also passed explicitly
                    // to the routing methods below.
                    document_extended_props.OutputContext = document_output_context;

                    // RecogniseRoutingBatch stores the match only on each document's first page,
                    // which is why only that page is checked.
                    if (document_page.RecognitionResults.FormsRecognition.MatchedFormType != null)
                    {
                        // RecognitionFormName holds a route name, as set by
                        // CreateRouteRecognitionFormType, so it is looked up directly among the
                        // configured routes.
                        var matched_recognition_route_guid =
                            document_page.RecognitionResults.FormsRecognition.MatchedFormType
                                .RecognitionFormName;

                        // When this flag is set, every page of the document is rotated, not only
                        // the first one that carries the match.
                        var rotation_required =
                            document_page.RecognitionResults.FormsRecognition.RotatePagesRequired;

                        // Passed on only as a name for the rule start event and the audit entry's
                        // file name.
                        var source_file_path = IO.FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);

                        IO.FileDeleter.Instance.Delete(source_file_path);

                        _logger.LogInformation(
                            $"Writing document #{output_file_index + 1} to {source_file_path}");

                        // Paired with OnFinishDocument in the finally block of
                        // RouteFormsRecognitionDocument; unmatched documents raise neither event
                        // here.
                        _eventsHandler.OnStartDocument(document_page.PageReference);

                        // Document Output
                        var recognition_route = _appContext.AppConfig.Routes
                            .ItemOrNullByName(matched_recognition_route_guid);

                        if (rotation_required)
                        {
                            // Save options come from the recognition route's settings for TIFF
                            // output; the lambda below picks the concrete option per image from
                            // its bit depth.
                            var image_save_options =
                                ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(recognition_route,
                                    ImageXFormat.Tiff);

                            // Starts at -1 and is incremented at the top of the loop, so it is
                            // zero-based inside and the logs add 1.
                            var page_number = -1;
                            foreach (var documnt_page in output_batch_document.Pages)
                            {
                                page_number++;

                                _logger.LogDebug($"Rotating page #{page_number + 1} 180 degrees ");
                                // Each page gets its own temporary file, so rotated renders never
                                // overwrite one another.
                                var temp_rotated_image_path =
                        PriraTor.IO.PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");

                    // Rotation is forced by the always condition; only results whose outcome is
                    // Applied are kept for the check and registration below.
                    var applied_enhancements = EnhancementUtil.EnhanceAndSavePage(documnt_page.PageReference,
                                        temp_rotated_image_path,
                                        (ImageX image) => image_save_options.SelectSaveOptions(
                                            new BitDepthForSaving(image).Query()), _logger,
                                        new ImageEnhancement
                                        {
                                            Enhancement = new RotateEnhancement(180),
                                            Condition = AlwaysEnhanceCondition.Instance
                                        })
                                    .Where(r => r.Outcome == EnhancementOutcome.Applied).ToList();

                                // If the rotation was not applied, the page keeps its existing
                                // render.
                                if (applied_enhancements.Any())
                                {
                                    // Overwrite page in batch
                                    var page_ref = new FilePageReference
                                        { Path = temp_rotated_image_path, PageNumber = 1 };

                                    // The temporary file holds a single page, hence PageNumber 1;
                                    // the render is stored through the batch manager shared with
                                    // the original batch context.
                                    batch_result.RouteContext.BatchContext.BatchManager.StoreUpdatedPageRender(
                                        batch_result.RouteContext.BatchContext.Batch, documnt_page, page_ref);

                                    // Records the rotation on the page alongside the replaced
                                    // render.
                                    documnt_page.RegisterAppliedEnhancements(applied_enhancements);

                                    _logger.LogDebug($"Rotated page {page_number + 1}");
                                }
                            }
                        }


                        _logger.LogInformation($"Executing RouteFormsRecognitionDocument - {source_file_path}");


                        // Receives the new per-document context, not the incoming
                        // document_output_state.
                        var output_result = await RouteFormsRecognitionDocument(output_batch_document,
                            document_output_context,
                            original_file,
                            source_file_path,
                            route_context,
                            recognition_route,
                            placeholder_replacer,
                            _cancellationToken);

                        _logger.LogInformation($"RouteFormsRecognitionDocument = {output_result.Success}");

                        // Documents already output earlier in this loop stay output; only the
                        // remaining ones are skipped.
                        if (!output_result.Success)
                        {
                            return output_result;
                        }
                    }
                    else // Unrecognised
                    {
                        _logger.LogInformation(
                            $"Routing document #{output_file_index + 1} to unmatched");

                        // Unrecognised documents go to the primary route's unmatched rule through
                        // the ordinary output manager.
                        var output_result = await RouteToUnmatched(output_batch_document,
                            document_output_context,
                            route_context, placeholder_replacer);
                        if (!output_result.Success)
                        {
                            return output_result;
                        }
                    }

                    // Reached only after a successful route, so the count always equals the number
                    // of documents routed so far.
                    output_file_index++;
                }
            }
            else
            {
                // Covers recognition returning no success, such as when none of the route's
                // recognition routes can be used.
                return new RouteDocumentResult
                    { Success = false, FailureReason = "Routing using Forms Recognition error - recognition failed" };
            }

            _logger.LogInformation("Route using forms recognition completed");

            return new RouteDocumentResult { Success = true };
        }
        catch (OperationCanceledException)
        {
            // Re-thrown so that cancellation reaches the caller instead of being turned into a
            // failure result by the general catch below.
            throw;
        }
        catch (Exception ex)
        {
            // Logged in full here, while the result carries only the message.
            _logger.LogError(ex, ex.ToString());
            return new RouteDocumentResult
                { Success = false, FailureReason = "Routing using Forms Recognition error - " + ex.Message };
        }
        finally
        {
            // Runs on every exit path, including cancellation and early failure returns.
            _logger.LogInformation("Finished Routing using Forms Recognition");
        }
    }

    /// <summary>
    /// If the primary route has a usable forms-recognition matched rule, output goes through the
    /// forms-recognition output manager. Otherwise the document is rendered as a TIFF into the
    /// recognition route's source folder, copied to the unmatched rule's targets, audited and
    /// counted. Exceptions become a failure result.
    /// </summary>
    private async Task<RouteDocumentResult> RouteFormsRecognitionDocument(BatchDocument document,
        DocumentOutputContext document_output_state,
        SourceFile original_file,
        string source_file_path,
        RouteContext primary_route_context,
        RouteConfiguration recognition_route,
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer,
        CancellationToken cancellation_token)
    {
        try
        {
            var primary_route = primary_route_context.Route;

            // Only the unsupported-file action is taken from the route; SubFolderPath keeps its
            // default and is passed to the copy step below.
            var document_output_options = new OutputDocumentOptions
            {
                FileAction = primary_route.ImportUnsupportedFileAction
            };

            // A value of -1 means neither the matched rule nor a fallback is available, which
            // selects the copy path below.
            var matched_rule_index = FormsRecognitionMatchedRuleIndex(primary_route);
            if (matched_rule_index > -1)
            {
                // The output manager is built from the recognition route together with the rule
                // index found on the primary route.
                var result = await _formsRecognitionDocumentOutputManagerFactory.Create(document,
                    recognition_route,
                    matched_rule_index).OutputDocumentToTargets(document_output_state,
                    document_output_options, null, placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult { Success = result.Success, FailureReason = result.ErrorMessage };
            }

            // Route to the unmatched folder
            var original_file_name = Path.GetFileNameWithoutExtension(original_file?.SourceDetails?.OriginalFileName ?? string.Empty);
            // The name is built from the primary route's unmatched rule, with the original name
            // without its extension as input; both become empty when there is no original file.
            var file_name =
                DocumentOutputManagerBase.GenerateRuleOutputFileName(original_file?.SourceDetails?.OriginalFileName ?? string.Empty,
                    primary_route,
                    RuleQueries.GetUnmatchedRule(primary_route),
                    placeholder_replacer,
                    false,
                    original_file_name,
                    string.Empty, string.Empty, _logger);

            // A name such as ".pdf" has an empty base name and fails here; this happens before
            // OnStartRule, so no OnFinishRule is raised for it.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(file_name)))
            {
                return new RouteDocumentResult { Success = false, FailureReason = "Output file name cannot be blank" };
            }

            // Forces a TIFF extension to match the rendered output; for example, "invoice.pdf"
            // becomes "invoice.tif".
            file_name = Path.ChangeExtension(file_name, ".tif");

            _eventsHandler.OnStartRule(source_file_path, "Copying to Recognition Route:", recognition_route.Name);


            // Placeholders for the destination and targets are resolved against the recognition
            // route, not the primary route.
            var recog_route_placeholder_replacer =
                new RoutePlaceholderReplacerFactory(_appContext, recognition_route, _logger).Create();

            // The destination is the recognition route's source path after placeholder
            // replacement.
            var output_path = recog_route_placeholder_replacer.Replace(
                recognition_route.GetSourcePathOrDefault(_appContext));

            // The path comes from the versioned-path generator for the folder and name combined;
            // the folder is created on the next line before rendering writes into it.
            var output_file = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(
                PathUtil.Combine(output_path, file_name));

            // Ensure destination folder exists
            DirectoryUtil.Create(output_path, _logger);

            _logger.LogInformation("Outputting document from Route '" + primary_route.Name +
                                   "' to Recognition Form Route '" + recognition_route.Name + "' as '" + output_file +
                                   "'");


            // Output into a working file
            var renderer = new WorkingTifRenderer(document,
                primary_route,
                cancellation_token,
                _logger);

            // Renders the document's pages as a TIFF at output_file using the primary route's
            // settings.
            var output_result = renderer.RenderWorkingTif(output_file);

            if (!output_result.Success)
            {
                _eventsHandler.OnFinishRule("Failed Copy to Recognition Route:");
                return new RouteDocumentResult { Success = false, FailureReason = "Render document failed" };
            }

            // Null when the context has no source index file; it is passed on as such.
            var source_index_path = document_output_state.SourceIndexFile?.CurrentLocation;

            // The same unmatched rule used for the file name; its target resolves placeholders
            // with the recognition route's replacer.
            var rule = RuleQueries.GetUnmatchedRule(primary_route);
            var target = new RuleTarget(rule, recog_route_placeholder_replacer, _appContext);

            var output_copies = new DocumentCopies(_logger);
            // Copies use the rendered file plus the original file's location and name, each of
            // which may be null.
            var output_result_success = output_copies.OutputCopiesOfDocument(
                primary_route,
                target,
                document_output_options.SubFolderPath,
                output_file,
                original_file?.CurrentLocation,
                original_file?.SourceDetails?.OriginalFileName,
                source_index_path);

            if (!output_result_success)
            {
                _eventsHandler.OnFinishRule("Failed Copy to Recognition Route:");
                return new RouteDocumentResult { Success = false, FailureReason = "Output copies of document failed" };
            }

            // Raised only after both rendering and copying succeed; each failure path above raises
            // its own failed finish.
            _eventsHandler.OnFinishRule("Copied to Recognition Route:");

            // The audit log entry names the rendered-from path, both routes and the output file.
            if (primary_route.EnableAuditLog)
            {
                var audit_logger = primary_route_context.AuditLogger;
                var audit_item = new AuditLogEntry
                {
                    FileName = Path.GetFileName(source_file_path),
                    Description =
                        "copied by Route: " + primary_route.Name + ", Recognition Form Route: " + recognition_route.Name +
                        " to " + output_file,
                    DocumentBarcode = document.Barcode1Summary
                };

                audit_logger.Append(audit_item);
            }

            // The database event needs both the license feature and the route's flag.
            if (_appContext.License.LicensedForAudit && primary_route.UpdateAuditDatabase)
            {
                // Elapsed seconds since the original file was added; for example, 90.4 seconds
                // gives 90. The value stays 0 when there is no original file.
                int processing_time = 0;

                if (original_file != null)
                {
                    var elapsed_time = NodaTime.SystemClock.Instance.GetCurrentInstant() - original_file.DateAdded;
                    processing_time = Convert.ToInt32(elapsed_time.TotalSeconds);
                }

                // ZoneErrors counts the fields having any exception, and is 0 when the KFI context
                // is absent; FileType is the output extension upper-cased without its dot, so
                // ".tif" gives "TIF".
                var event_params = new CompletedDocumentAuditEventParams
                {
                    JobOrRouteName = primary_route.Name,
                    DestinationName = "Routing",
                    ModuleType = "ROUTING",
                    RuleName = recognition_route.Name,
                    InputFilename = original_file?.SourceDetails?.OriginalFileName ?? string.Empty,
                    // Can be null
                    InputDirectory = original_file?.SourceDetails?.SourceLocation != null
                        ? Path.GetDirectoryName(original_file.SourceDetails.OriginalFileName)
                        : null,
                    FileCreatedDate = original_file?.CreatedDate ?? DateTime.Now,
                    FileSize = original_file?.FileSize ?? 0,
                    ElapsedTime = processing_time,
                    ZoneErrors =
                        document_output_state?.KfiContext?.Fields?.Count(f => f.State.Exceptions?.Any() == true) ?? 0,
                    FileType = Path.GetExtension(output_file).TrimStart('.').ToUpper(),
                    OutputDirectory = Path.GetDirectoryName(output_result.OutputFile),
                    OutputFilename = Path.GetFileName(output_result.OutputFile),
                    PageCount = output_result.OutputPageCount,
                    KeyStrokes = _appContext.KeystrokesCounter
                };

                AuditEvents.WriteCompletedDocumentEvent(_appContext, event_params,
                    primary_route_context.EventNotifier, _logger);
            }

            // The document is counted against the unmatched rule, the rule used for naming and
            // copying above.
            primary_route_context.Metrics.Rules[rule.Name].IncrementOutputDocumentCount();

            return new RouteDocumentResult { Success = true };
        }
        catch (Exception ex)
        {
            // Failures are reported rather than thrown, so Execute stops its loop on this result.
            _logger.LogError(ex, ex.ToString());
            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = "RouteProcessor.RouteFormsRecognitionDocument() - " + ex.Message
            };
        }
        finally
        {
            // Runs on every exit path, including early returns and exceptions, matching the
            // OnStartDocument raised in Execute.
            _eventsHandler.OnFinishDocument();
        }
    }

    /// <summary>
    /// Returns the index of the route's forms-recognition matched rule; if that rule is disabled,
    /// it returns the unmatched rule's index instead. It returns -1 when the matched rule name is
    /// not found.
    /// </summary>
    private int FormsRecognitionMatchedRuleIndex(RouteConfiguration route)
    {
        // If matched exists => use it - else use unmatched
        var matched_rule_index = RuleQueries.IndexOfRuleName(route, route.FormsRecognitionMatchedRule);

        // Only a found rule is checked for being disabled, so a missing rule returns its -1
        // unchanged.
        if (matched_rule_index > -1 && route.RoutingRules[matched_rule_index].DisableRule)
        {
            _logger.LogWarning("The Forms Recognition Matched rule '" + route.RoutingRules[matched_rule_index].Name +
                               "' is currently disabled. Using the UNMATCHED rule");
            return RuleQueries.GetUnmatchedRuleIndex(route);
        }

        return matched_rule_index;
    }

    /// <summary>
    /// A recognition route is included only when it still exists, its KFI still exists, and that
    /// KFI has recognition points; each exclusion logs a warning. A route with no recognition
    /// routes yields an empty form-type array.
    /// </summary>
    private FormsRecognitionOptions CreateRouteFormsRecognitionOptions(ApplicationConfiguration app_config,
        RouteConfiguration primary_route)
    {
        var form_types = new List<RecognitionFormType>();


        // The ?? gives an empty loop when RecognitionRoutes is null.
        foreach (var route_guid in primary_route.RecognitionRoutes?.Select(r => r.Name)
                     .ToArray() ?? Array.Empty<string>())
        {
            var route_settings = app_config.Routes.ItemOrNullByName(route_guid);

            if (route_settings != null)
            {
                // The KFI is looked up by the name stored on the route's settings.
                var kfi_settings = app_config.Kfis.ItemOrNullByName(route_settings.Kfi.Name);

                if (kfi_settings != null)
                {
                    if (kfi_settings.HasRecognitionPoints())
                    {
                        form_types.Add(CreateRouteRecognitionFormType(route_settings));
                    }
                    else
                    {
                        _logger.LogWarning(
                            route_settings.Kfi.Name +
                            " KFI has no ID Points defined. Not included route " + route_guid +
                            " in forms recognition options");
                    }
                }
                else
                {
                    _logger.LogWarning(
                        route_settings.Kfi.Name +
                        " KFI no longer exists. Not included route " + route_guid +
                        " in forms recognition options");
                }
            }
            else
            {
                _logger.LogWarning("Not including route " + route_guid +
                                   " in forms recognition options as this route does not exists");
            }
        }

        // Rotation testing follows the primary route's RecognitionRotate setting.
        return new FormsRecognitionOptions
        {
            RecognitionFormTypes = form_types.ToArray(),
            TestForRotatedPages = primary_route.RecognitionRotate
        };
    }

    /// <summary>
    /// The form name is the route's own name, which Execute later uses to find the route again.
    /// </summary>
    private static RecognitionFormType CreateRouteRecognitionFormType(RouteConfiguration route_settings)
    {
        return new RecognitionFormType
        {
            RecognitionFormName = route_settings.Name,
            RecognitionFormKfi = route_settings.Kfi.Name
        };
    }

    /// <summary>
    /// Splits the batch's pages into one document per form match, each running from its match's
    /// starting page up to the page before the next match. For example, with 6 pages and matches
    /// starting at pages 1 and 4, the documents are pages 1–3 and pages 4–6. Pages before the first
    /// match's start fall in no document.
    /// </summary>
    private RecogniseRoutingBatchResult RecogniseRoutingBatch(RouteContext route_context,
        BatchDocument batch_document,
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        var result = RecogniseFormsInRoutingBatch(route_context.Route, batch_document.Pages
            .Select(page => page.PageReference).ToList(), placeholder_replacer);
        if (result.Success)
        {
            // Split the output documents into a temporary batch, 
            var temp_route_context = new RouteContext
            {
                Route = route_context.Route,
                Metrics = route_context.Metrics,
                ItemProgressFactory = route_context.ItemProgressFactory,
                EventNotifier = route_context.EventNotifier,
                ImportFolderContext = route_context.ImportFolderContext,
                BatchContext = BatchContext.CreateEmpty(),
                AuditLogger = route_context.AuditLogger,
                ErrorsFolderPath = route_context.ErrorsFolderPath,
                ErrorLogger = route_context.ErrorLogger
            };

            // Shared with the original context so that Execute's page-render updates go through
            // the same batch manager.
            temp_route_context.BatchContext.BatchManager = route_context.BatchContext.BatchManager;

            // Batch for Output
            temp_route_context.BatchContext.Batch =
                Batch.CreateNew(route_context.BatchContext.Batch.InitialSource, route_context.BatchContext.Batch.BaseImportFolder, null);

            // Holds the exclusive end of the page range still unassigned, and shrinks as the
            // matches are walked from last to first.
            var original_page_count = batch_document.Pages.Count;
            var documents = new List<BatchDocument>();

            // Walking backwards lets each match take everything from its start to the current end;
            // in the 6-page example, the match at page 4 takes pages 4–6, then the match at page 1
            // takes pages 1–3.
            foreach (var form_match in result.FormMatches.Reverse())
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Each split document is created as a searchable PDF document type.
                var output_document = BatchDocument.CreateNew(OutputDocumentTypes.SearchablePdf, () => new DocumentExtendedProperties());
#pragma warning restore CS0618 // Type or member is obsolete

                // Converts the 1-based starting page number to a zero-based index, so page 4 gives
                // offset 3.
                var index_offset = form_match.StartingPageNumber - 1;
                output_document.Pages =
                    batch_document.Pages.GetRange(index_offset, original_page_count - index_offset).ToList();

                // Ensures the first page has a results holder before the match is attached to it.
                if (output_document.Pages.First().RecognitionResults == null)
                {
                    output_document.Pages.First().RecognitionResults = new PageRecognitionResults();
                }

                // Only the first page carries the match, which Execute reads to choose matched or
                // unmatched routing.
                output_document.Pages.First().RecognitionResults.FormsRecognition = form_match;

                // Replaces the properties object so that Execute's cast and OutputContext
                // assignment have a fresh instance.
                output_document.ExtendedProperties = new DocumentExtendedProperties();

                documents.Add(output_document);

                // The next, earlier match ends where this one starts.
                original_page_count = index_offset;
            }

            // The documents were collected last-first, so reversing them restores page order in
            // the batch.
            temp_route_context.BatchContext.Batch.Documents.AddRange(documents.AsEnumerable().Reverse());

            return new RecogniseRoutingBatchResult
            {
                Success = true,
                RouteContext = temp_route_context
            };
        }

        // On failure, RouteContext is left null; callers must check Success first, as Execute
        // does.
        return new RecogniseRoutingBatchResult
        {
            Success = false
        };
    }

    /// <summary>
    /// RouteContext is set only when Success is true.
    /// </summary>
    public class RecogniseRoutingBatchResult
    {
        public bool Success { get; set; }

        public RouteContext RouteContext { get; set; }
    }

    /// <summary>
    /// Recognition runs only when at least one usable form type remains; otherwise a failed result
    /// is returned without running recognition.
    /// </summary>
    private FormsRecognitionUtil.RecogniseFormsResult RecogniseFormsInRoutingBatch(RouteConfiguration primary_route,
        List<IFilePageReference> source_pages,
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        var options = CreateRouteFormsRecognitionOptions(_appContext.AppConfig, primary_route);
        // The null-safe check treats a null form-type array the same as an empty one.
        if (options.RecognitionFormTypes?.Any() == true)
        {
            return FormsRecognitionUtil.RecogniseFormsInDocument(options,
                source_pages,
                _appContext,
                CreatePointRecognitionFactory(placeholder_replacer),
                _memoryServices,
                _logger);
        }

        // This warning is the only record of why Execute then reports that recognition failed.
        _logger.LogWarning("Route using Forms Recognition failed. " + primary_route.Name +
                           " no longer has any selected recognition routes.");

        return new FormsRecognitionUtil.RecogniseFormsResult
        {
            Success = false
        };
    }

    /// <summary>
    /// Outputs the document to the primary route's unmatched rule with default options; exceptions
    /// are logged and returned as a failure result.
    /// </summary>
    private async Task<RouteDocumentResult> RouteToUnmatched(BatchDocument document,
        DocumentOutputContext document_output_state,
        RouteContext route_context,
        PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogInformation("Routing unrecognised document to unmatched rule");

            // The unmatched rule is located on the primary route, not on any recognition route.
            var rule_index = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);
            var document_output_options = new OutputDocumentOptions();

            // An empty string is passed where the forms-recognition path above passes null.
            var result = await _documentOutputManagerFactory.Create(document, rule_index).OutputDocumentToTargets(
                document_output_state,
                document_output_options, string.Empty, placeholder_replacer, _exceptionHandler);

            return new RouteDocumentResult { Success = result.Success, FailureReason = result.ErrorMessage };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());

            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = "Routing unrecognised document to unmatched rule - " + ex.Message
            };
        }
    }
}
