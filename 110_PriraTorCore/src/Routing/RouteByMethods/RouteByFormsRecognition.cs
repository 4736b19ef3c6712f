/*
 * Splits one incoming batch document into sub-documents at the pages where forms recognition
 * matched a form, then routes each sub-document in page order. RouteDocument calls
 * RecogniseRoutingBatch, which builds recognition options from the primary route's recognition
 * routes, runs FormsRecognitionUtil and slices the pages into a new batch. Each resulting document
 * gets its own output context. A document with a matched form goes to
 * RouteFormsRecognitionDocument, which may first rotate its pages 180 degrees. A document with no
 * match goes to RouteToUnmatched. The first failing document ends the call with its failure, and
 * documents routed before it are not undone.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.IO;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.FormsRecognition;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Documents.Models;
using PriraTor.Core.Routing.Logging;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Rendering.Images;
using PriraTor.Core.Settings;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Routing;
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using NodaTime;
using AppContext = PriraTor.Core.Common.AppContext;
using KfiExtensions = PriraTor.Core.Settings.Models.Extensions.KfiExtensions;

namespace PriraTor.Core.Routing.RouteByMethods;

public class RouteByFormsRecognition : IRouteByMethod
{
    private readonly AppContext _appContext;

    private readonly IRouteEvents _eventsHandler;

    private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
    private readonly FormsRecognitionDocumentOutputManagerFactory _formsRecognitionDocumentOutputManagerFactory;
    private readonly IRouteExceptionHandler _exceptionHandler;
    private readonly IIntegrationEvents _integrationEvents;

    /// <summary>
    /// Captured once at construction and passed only to the working TIFF renderer; recognition and
    /// unmatched output do not receive it.
    /// </summary>
    private readonly CancellationToken _cancellationToken;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public RouteByFormsRecognition(
        AppContext app_context,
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
    /// Returns a factory rather than an instance, so every invocation builds a fresh
    /// PointRecognition with its own data source lookup handler. That handler is bound to the
    /// caller's placeholder replacer and a no-UI connector context.
    /// </summary>
    private Func<PointRecognition> CreatePointRecognitionFactory(PlaceholderReplacer placeholder_replacer)
    {
        return () =>
        {
            var ui_context = ConnectorUIContext.NoUI(_logger);
            var connector_handler = _appContext.ConnectorServices
                .CreateDataSourceLookupHandlerFactory(placeholder_replacer, ui_context, _integrationEvents);
            return new PointRecognition(_appContext, connector_handler, _logger);
        };
    }

    /// <summary>
    /// Succeeds only when recognition succeeds and every split document routes successfully. Any
    /// other outcome returns the first failure at once. Cancellation is rethrown; any other
    /// exception becomes a failure result carrying the exception message.
    /// </summary>
    public async Task<RouteDocumentResult> RouteDocument(
        BatchDocument document,
        DocumentOutputContext document_output_state,
        RouteContext route_context,
        PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogInformation("Started Routing using Forms Recognition");
            _logger.LogDebug("Starting RecogniseRoutingBatch");
            _eventsHandler.OnStatusChanged("Starting Forms Recognition");
            var recognition_result = RecogniseRoutingBatch(route_context, document, placeholder_replacer);
            _logger.LogDebug("Finished RecogniseRoutingBatch");
            if (recognition_result.Success)
            {
                _eventsHandler.OnStatusChanged("Processing Forms Recognition Matches");
                _logger.LogInformation("Processing form matches");
                // Used only for 1-based document numbers in log messages, and advanced after each
                // successfully routed document.
                var routed_batch_document_index = 0;
                // Iterates the new batch built by RecogniseRoutingBatch, not the incoming
                // document; each element begins at a page where a recognition match started.
                foreach (var document_to_output in recognition_result.RouteContext.BatchContext.Batch.Documents)
                {
                    // The first page carries the recognition match that RecogniseRoutingBatch
                    // attached, so match details are read from it.
                    var page = document_to_output.Pages.First();
                    var original_file = document_to_output.GetOriginalImportFileOrNull(true);
                    var document_to_output_extended_properties =
                        document_to_output.ExtendedProperties as DocumentExtendedProperties;

                    // Each document gets its own output context with a working name derived from
                    // its GUID, so names differ per document. The source index file, zone
                    // exceptions file and integration events are shared from the incoming state.
                    var document_output_context = new DocumentOutputContext()
                    {
                        WorkingFileName = $"{document_to_output.Guid.ToString("D")}.tif",
                        OriginalSourceDocument = original_file,
                        SourceIndexFile = document_output_state.SourceIndexFile,
                        ZoneExceptionsFile = document_output_state.ZoneExceptionsFile,
                        SupportsImageOperations = true,
                        IntegrationEvents = document_output_state.IntegrationEvents
                    };
                    // RecogniseRoutingBatch assigns a new DocumentExtendedProperties to every
                    // split document, which is why the cast result is dereferenced without a null
                    // check.
                    document_to_output_extended_properties!.OutputContext = document_output_context;

                    // A match with no form type sends the page range to the primary route's
                    // unmatched rule instead of a recognition route.
                    if (page.RecognitionResults.FormsRecognition.MatchedFormType != null)
                    {
                        // CreateRouteRecognitionFormType sets the form name to the recognition
                        // route's name, so the name can be looked up directly in the configured
                        // routes.
                        var recognition_route_name = page.RecognitionResults.FormsRecognition.MatchedFormType.RecognitionFormName;
                        var rotate_pages = page.RecognitionResults.FormsRecognition.RotatePagesRequired;

                        // The temp file is deleted straight after its path is generated. The path
                        // serves only as a name for logging, rule events and the audit log file
                        // name in RouteFormsRecognitionDocument.
                        var primary_route_source_path =
                            FileSystemUtil.GenerateTempFilePathInApplicationTempFolder("tif", _logger);
                        ((SafeFileDeleter)FileDeleter.Instance).Delete(primary_route_source_path);
                        _logger.LogInformation($"Writing document #{routed_batch_document_index + 1} to {primary_route_source_path}");

                        // Paired with OnFinishDocument, which RouteFormsRecognitionDocument raises
                        // in its finally block.
                        _eventsHandler.OnStartDocument(page.PageReference);

                        var recognition_route = _appContext.AppConfig.Routes.ItemOrNullByName(recognition_route_name);
                        // A matched form whose route no longer exists fails the whole call, and
                        // documents already output before it remain output.
                        if (recognition_route == null)
                        {
                            _logger.LogWarning("Unable to load Route '{recognition_route_name:l}'", recognition_route_name);
                            return new RouteDocumentResult
                            {
                                Success = false,
                                FailureReason = $"Unable to load Route '{recognition_route_name}'"
                            };
                        }

                        // Every page of the document is rotated, not just the first. Each rotated
                        // page is saved to its own temp TIFF and stored as the page's new render.
                        // A page whose rotation outcome is not Applied keeps its existing render.
                        if (rotate_pages)
                        {
                            // Save options come from the recognition route with TIFF format; the
                            // bit depth is picked per image when each page is saved.
                            var image_save_options = ImageDocumentRenderUtil.ImageSaveOptionsFromRoute(recognition_route,
                                Drarivan.ImagXpressSdk.ImageXFormat.Tiff);
                            // Starts at -1 because it is incremented before use, so the first page
                            // logs as #1.
                            var page_index = -1;
                            foreach (var p in document_to_output.Pages)
                            {
                                page_index++;
                                _logger.LogDebug(
                                    $"Rotating page #{page_index + 1} 180 degrees ");
                                var rotated_page_output_path = PathUtil.GenerateTempFilePath(
                                    ApplicationInstance.TempFolder, "tif");
                                var rotation_enhancement_results = EnhancementUtil.EnhanceAndSavePage(
                                        p.PageReference,
                                        rotated_page_output_path,
                                        image => image_save_options.SelectSaveOptions(
                                            new BitDepthForSaving(image).Query()),
                                        _logger,
                                        new ImageEnhancement
                                        {
                                            Enhancement = new RotateEnhancement(180),
                                            Condition = AlwaysEnhanceCondition.Instance
                                        })
                                    .Where(r => r.Outcome == EnhancementOutcome.Applied)
                                    .ToList();
                                if (rotation_enhancement_results.Any())
                                {
                                    // PageNumber is 1 because each rotated page was written as its
                                    // own single-page file.
                                    recognition_result.RouteContext.BatchContext.BatchRepository
                                        .StoreUpdatedPageRender(recognition_result.RouteContext.BatchContext.Batch, p, new FilePageReference
                                        {
                                            Path = rotated_page_output_path,
                                            PageNumber = 1
                                        });

                                    // Only the applied results are registered, because the list
                                    // was filtered to outcomes of Applied.
                                    p.RegisterAppliedEnhancements(rotation_enhancement_results);
                                    _logger.LogDebug(
                                        $"Rotated page {page_index + 1}");
                                }
                            }
                        }

                        _logger.LogInformation(
                            $"Executing RouteFormsRecognitionDocument - {primary_route_source_path}");
                        // Documents are awaited one at a time, so output happens in page order.
                        var forms_recognition_route_result = await RouteFormsRecognitionDocument(
                            document_to_output,
                            document_output_context,
                            original_file,
                            primary_route_source_path,
                            route_context,
                            recognition_route,
                            placeholder_replacer,
                            _cancellationToken);
                        _logger.LogInformation(
                            $"RouteFormsRecognitionDocument = {forms_recognition_route_result.Success}");

                        if (!forms_recognition_route_result.Success)
                        {
                            return forms_recognition_route_result;
                        }
                    }
                    else
                    {
                        _logger.LogInformation($"Routing document #{routed_batch_document_index + 1} to unmatched");
                        var output_result = await RouteToUnmatched(document_to_output,
                            document_output_context,
                            route_context, placeholder_replacer);
                        if (!output_result.Success)
                        {
                            return output_result;
                        }
                    }

                    routed_batch_document_index++;
                }
            }
            else
            {
                // Reached when recognition failed or no usable recognition form types were
                // configured.
                _logger.LogInformation("Not Routing using Forms Recognition");
                return new RouteDocumentResult
                {
                    Success = false,
                    FailureReason = "Routing using Forms Recognition error - recognition failed"
                };
            }

            _logger.LogInformation("Route using forms recognition completed");
            return new RouteDocumentResult
            {
                Success = true
            };
        }
        catch (OperationCanceledException)
        {
            // Rethrown so cancellation propagates to the caller instead of becoming a failure
            // result; the finally block still logs.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = $"Routing using Forms Recognition error - {ex.Message}"
            };
        }
        finally
        {
            _logger.LogInformation("Finished Routing using Forms Recognition");
        }
    }

    /// <summary>
    /// Has two paths. If the primary route resolves a forms-recognition matched rule, the document
    /// is output through that rule with the forms-recognition output manager and the result is
    /// returned. Otherwise the document is rendered as a TIFF into the recognition route's source
    /// folder, then copied to the unmatched rule's targets, audited and counted. OnFinishDocument
    /// is raised on every exit.
    /// </summary>
    private async Task<RouteDocumentResult> RouteFormsRecognitionDocument(
        BatchDocument document,
        DocumentOutputContext document_output_state,
        SourceFile original_file,
        string source_file_path,
        RouteContext primary_route_context,
        RouteConfiguration recognition_route,
        PlaceholderReplacer placeholder_replacer,
        CancellationToken cancellation_token)
    {
        try
        {
            var primary_route = primary_route_context.Route;
            var output_options = new OutputDocumentOptions
            {
                FileAction = primary_route.ImportUnsupportedFileAction,
            };

            // This is -1 when the route's matched rule name is not found. When the named rule is
            // disabled, the unmatched rule's index is used instead.
            var matched_rule_index = FormsRecognitionMatchedRuleIndex(primary_route);
            if (matched_rule_index > -1)
            {
                var route_output_result = await _formsRecognitionDocumentOutputManagerFactory.Create(
                        document,
                        recognition_route,
                        matched_rule_index)
                    .OutputDocumentToTargets(
                        document_output_state,
                        output_options,
                        string.Empty,
                        placeholder_replacer,
                        _exceptionHandler);
                return new RouteDocumentResult
                {
                    Success = route_output_result.Success,
                    FailureReason = route_output_result.ErrorMessage
                };
            }

            // With no original file or source details this is empty, so the generated name depends
            // only on the rule's naming.
            var output_file_name_without_extension =
                    Path.GetFileNameWithoutExtension(original_file?.SourceDetails?.OriginalFileName ?? string.Empty);
                
            // Naming follows the primary route's unmatched rule, with placeholders replaced by the
            // caller's replacer.
            var output_file_name = DocumentOutputManagerBase.GenerateRuleOutputFileName(
                original_file?.SourceDetails?.OriginalFileName ?? string.Empty,
                primary_route,
                RuleQueries.GetUnmatchedRule(primary_route),
                placeholder_replacer,
                false,
                output_file_name_without_extension,
                string.Empty,
                string.Empty,
                _logger);

                // Rejects names whose stem is empty, for example ".tif" or an empty string.
                if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(output_file_name)))
                {
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = "Output file name cannot be blank"
                    };
                }

                // The renderer writes a TIFF, so the extension is forced to match, for example
                // "scan.pdf" becomes "scan.tif".
                output_file_name = Path.ChangeExtension(output_file_name, ".tif");

                _eventsHandler.OnStartRule(source_file_path, "Copying to Recognition Route:", recognition_route.Name);
                // Uses a replacer built for the recognition route, so tokens in its source path
                // and targets resolve against that route rather than the primary one.
                var recognition_route_placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext,
                    _logger).Create(recognition_route);
                // The source path is expanded or defaulted before placeholders are replaced.
                var replaced_recognition_route_source_path = recognition_route_placeholder_replacer.Replace(
                    new RouteDefaultValues(_appContext).ExpandSourcePathOrDefault(recognition_route.SourcePath));
                var formed_route_source_file_path = new UniqueFilePathGenerator(_logger)
                    .GenerateVersionedFilePath(
                        PathUtil.Combine(replaced_recognition_route_source_path, output_file_name));

                // The folder is created before rendering so the renderer's target directory
                // exists.
                DirectoryUtil.Create(replaced_recognition_route_source_path, _logger);

                _logger.LogInformation(
                    $"Outputting document from Route '{primary_route.Name}' to Recognition Form Route '{recognition_route.Name}' as '{formed_route_source_file_path}'");
                // Rendering uses the primary route's settings and the cancellation token captured
                // at construction.
                var result = new WorkingTifRenderer(document, primary_route, cancellation_token, _logger)
                    .RenderWorkingTif(formed_route_source_file_path);
                if (!result.Success)
                {
                    _eventsHandler.OnFinishRule("Failed Copy to Recognition Route:");
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = "Render document failed"
                    };
                }

                // Null when the incoming state has no source index file.
                var index_file_location = document_output_state.SourceIndexFile?.CurrentLocation;

                var unmatched_rule = RuleQueries.GetUnmatchedRule(primary_route);
                // Pairs the primary route's unmatched rule with the recognition route's replacer
                // when resolving copy targets.
                var rule_target = new RuleTarget(unmatched_rule, recognition_route_placeholder_replacer, _appContext);
                // Copies the rendered TIFF to the rule's targets. A false result fails the
                // document even though the render already exists in the recognition source folder.
                var copies_succeed = new DocumentCopies(_logger)
                    .OutputCopiesOfDocument(
                        primary_route,
                        rule_target,
                        output_options.SubFolderPath,
                        formed_route_source_file_path,
                        original_file?.CurrentLocation,
                        original_file?.SourceDetails?.OriginalFileName,
                        index_file_location,
                        string.Empty,
                        null,
                        null);
                if (!copies_succeed)
                {
                    _eventsHandler.OnFinishRule("Failed Copy to Recognition Route:");
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = "Output copies of document failed"
                    };
                }

                _eventsHandler.OnFinishRule("Copied to Recognition Route:");

                var file_name = Path.GetFileName(source_file_path);
                // The audit entry's file name is taken from the temp path generated in
                // RouteDocument.
                if (primary_route.EnableAuditLog)
                {
                    primary_route_context.AuditLogger.Append(new AuditLogEntry
                    {
                        FileName = file_name,
                        Description =
                            $"copied by Route: {primary_route.Name}, Recognition Form Route: {recognition_route.Name} to {formed_route_source_file_path}",
                        DocumentBarcode = document.Barcode1Summary
                    });
                }

                if (_appContext.License.LicensedForAudit && primary_route.UpdateAuditDatabase)
                {
                    // Measures the time since the original file was added. Without an original
                    // file, both sides are the current instant, so the result is about zero.
                    // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so
                    // 12.5 seconds gives 12.
                    var file_scan_time_span = SystemClock.Instance.GetCurrentInstant() - (original_file?.DateAdded ?? SystemClock.Instance.GetCurrentInstant());
                    var file_scan_duration = Convert.ToInt32(file_scan_time_span.TotalSeconds);
                    var auditEvent = new CompletedDocumentAuditEventParams
                    {
                        JobOrRouteName = primary_route.Name,
                        DestinationName = "Routing",
                        ModuleType = "ROUTING",
                        RuleName = recognition_route.Name,
                        InputFilename = original_file?.SourceDetails?.OriginalFileName ?? string.Empty,
                        InputDirectory = original_file?.SourceDetails?.SourceLocation != null
                            ? Path.GetDirectoryName(original_file.SourceDetails.OriginalFileName)
                            : string.Empty,
                        FileCreatedDate = original_file?.CreatedDate ?? DateTime.Now,
                        FileSize = original_file?.FileSize ?? 0,
                        ElapsedTime = file_scan_duration,
                        ZoneErrors = document_output_state?.KfiContext?.Fields?.Count(f =>
                            f.State.Exceptions?.Any() == true) ?? 0,
                        FileType = Path.GetExtension(formed_route_source_file_path).TrimStart('.').ToUpper(),
                        OutputDirectory = Path.GetDirectoryName(result.OutputFile),
                        OutputFilename = Path.GetFileName(result.OutputFile),
                        PageCount = result.OutputPageCount,
                        KeyStrokes = _appContext.KeystrokesCounter
                    };

                    // Written only when the licence allows auditing and the primary route asks for
                    // audit database updates.
                    _appContext.AuditDatabaseWriter.WriteCompletedDocumentEvent(auditEvent);
                }

                // Counted against the primary route's unmatched rule, whose targets received the
                // copies; a missing metrics entry throws into the catch below.
                primary_route_context.Metrics.Rules[unmatched_rule.Name].IncrementOutputDocumentCount();

                return new RouteDocumentResult
                {
                    Success = true
                };
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = $"RouteProcessor.RouteFormsRecognitionDocument() - {ex.Message}"
            };
        }
        finally
        {
            // Raised on every exit, including exceptions, to close the OnStartDocument raised in
            // RouteDocument.
            _eventsHandler.OnFinishDocument();
        }
    }

    /// <summary>
    /// Resolves the primary route's forms-recognition matched rule name to an index. For example,
    /// with rules [A, B, UNMATCHED] and matched rule "B" disabled, this returns the unmatched
    /// rule's index. With "B" enabled it returns 1.
    /// </summary>
    private int FormsRecognitionMatchedRuleIndex(RouteConfiguration route)
    {
        var index = RuleQueries.IndexOfRuleName(route, route.FormsRecognitionMatchedRule);
        if (index > -1)
        {
            if (route.RoutingRules[index].DisableRule)
            {
                _logger.LogWarning(
                    $"The Forms Recognition Matched rule '{route.RoutingRules[index].Name}' is currently disabled. Using the UNMATCHED rule");
                return RuleQueries.GetUnmatchedRuleIndex(route);
            }
        }

        return index;
    }

    /// <summary>
    /// Each recognition route named on the primary route becomes a form type only if the route
    /// exists, its KFI exists and that KFI has recognition points. Anything else is skipped with a
    /// warning. A null recognition route list yields no form types.
    /// </summary>
    private FormsRecognitionOptions CreateRouteFormsRecognitionOptions(ApplicationConfiguration app_config,
        RouteConfiguration primary_route)
    {
        var recognition_form_types = new List<RecognitionFormType>();

        foreach (var recognition_route in primary_route.RecognitionRoutes?.Select(r => r.Name).ToArray() ?? [])
        {
            var recognition_configuration = app_config.Routes.ItemOrNullByName(recognition_route);
            if (recognition_configuration != null)
            {
                var recognition_kfi = app_config.Kfis.ItemOrNullByName(recognition_configuration.Kfi.Name);
                if (recognition_kfi != null)
                {
                    if (KfiExtensions.HasRecognitionPoints(recognition_kfi))
                    {
                        recognition_form_types.Add(CreateRouteRecognitionFormType(recognition_configuration));
                    }
                    else
                    {
                        _logger.LogWarning(
                            $"{recognition_configuration.Kfi.Name} KFI has no ID Points defined. Not included route {recognition_route} in forms recognition options");
                    }
                }
                else
                {
                    _logger.LogWarning(
                        $"{recognition_configuration.Kfi.Name} KFI no longer exists. Not included route {recognition_route} in forms recognition options");
                }
            }
            else
            {
                _logger.LogWarning(
                    $"Not including route {recognition_route} in forms recognition options as this route does not exists");
            }
        }

        // The rotated-page test is enabled from the primary route's RecognitionRotate setting.
        return new FormsRecognitionOptions
        {
            RecognitionFormTypes = recognition_form_types.ToArray(),
            TestForRotatedPages = primary_route.RecognitionRotate,
        };
    }

    /// <summary>
    /// The route name is used as the form name so that RouteDocument can map a matched form back to
    /// its route.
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
    /// RouteContext is left null when Success is false.
    /// </summary>
    public class RecogniseRoutingBatchResult
    {
        public bool Success { get; init; }
        public RouteContext RouteContext { get; init; }
    }

    /// <summary>
    /// This returns Success = false when recognition fails or no form types are configured. In that
    /// case the caller routes nothing and reports a failure.
    /// </summary>
    private RecogniseRoutingBatchResult RecogniseRoutingBatch(
        RouteContext route_context,
        BatchDocument batch_document,
        PlaceholderReplacer placeholder_replacer)
    {
        // Page references are passed in document order, which the page numbers in the returned
        // matches are read against.
        var recognise_result =
            RecogniseFormsInRoutingBatch(route_context.Route,
                batch_document.Pages.Select(page => page.PageReference)
                    .ToList(), placeholder_replacer);
        if (recognise_result.Success)
        {
            // Copies the caller's route context but gives it a fresh empty batch that shares the
            // same repository, so the incoming batch is not modified.
            var unrecognised_destination_route_context = new RouteContext
            {
                Route = route_context.Route,
                Metrics = route_context.Metrics,
                ItemProgressFactory = route_context.ItemProgressFactory,
                EventNotifier = route_context.EventNotifier,
                ImportFolderContext = route_context.ImportFolderContext,
                BatchContext = new BatchContext
                {
                    Batch = Batch.CreateNew(route_context.BatchContext.Batch.InitialSource,
                        route_context.BatchContext.Batch.BaseImportFolder),
                    BatchRepository = route_context.BatchContext.BatchRepository
                },
                AuditLogger = route_context.AuditLogger,
                ErrorsFolderPath = route_context.ErrorsFolderPath,
                ErrorLogger = route_context.ErrorLogger
            };
            // Matches are walked from last to first so each range ends where the following match
            // starts. With 10 pages and matches at pages 1, 4 and 8, the ranges are pages 8 to 10,
            // then 4 to 7, then 1 to 3. Pages before the first match's start belong to no
            // document.
            var last_page_index = batch_document.Pages.Count;
            var split_batches = new List<BatchDocument>();
            foreach (var recognition_match in ((IEnumerable<RecognitionFormMatch>)recognise_result.FormMatches)
                     .Reverse())
            {
                var document_to_output = BatchDocument.CreateNew(OutputDocumentTypes.Image,
                    () => new DocumentExtendedProperties());
                // StartingPageNumber is 1-based, and GetRange needs a 0-based index.
                var starting_page_index = recognition_match.StartingPageNumber - 1;
                // The list is new, but the page objects are shared with the incoming document, so
                // later page changes such as rotation apply to both.
                document_to_output.Pages = batch_document.Pages.GetRange(starting_page_index,
                    last_page_index - starting_page_index).ToList();
                // Ensures the first page has a results object to receive the match.
                if (document_to_output.Pages.First().RecognitionResults == null)
                {
                    document_to_output.Pages.First().RecognitionResults = new PageRecognitionResults();
                }

                document_to_output.Pages.First().RecognitionResults.FormsRecognition = recognition_match;
                // RouteDocument relies on this being a DocumentExtendedProperties when it attaches
                // the output context.
                document_to_output.ExtendedProperties = new DocumentExtendedProperties();
                split_batches.Add(document_to_output);
                last_page_index = starting_page_index;
            }

            // Reversing restores page order, since the documents were built from the last match
            // backwards.
            unrecognised_destination_route_context.BatchContext.Batch.Documents
                .AddRange(((IEnumerable<BatchDocument>)split_batches).Reverse());

            return new RecogniseRoutingBatchResult
            {
                Success = true,
                RouteContext = unrecognised_destination_route_context
            };
        }

        return new RecogniseRoutingBatchResult { Success = false };
    }

    /// <summary>
    /// Returns failure with a warning, without running recognition, when no usable form types
    /// remain in the options.
    /// </summary>
    private FormsRecognitionUtil.RecogniseFormsResult
        RecogniseFormsInRoutingBatch(
            RouteConfiguration primary_route,
            List<IFilePageReference> source_pages,
            PlaceholderReplacer placeholder_replacer)
    {
        var options = CreateRouteFormsRecognitionOptions(_appContext.AppConfig, primary_route);
        if (options.RecognitionFormTypes?.Any() == true)
        {
            return FormsRecognitionUtil.RecogniseFormsInDocument(
                options,
                source_pages,
                _appContext,
                CreatePointRecognitionFactory(placeholder_replacer),
                _memoryServices,
                _logger);
        }

        _logger.LogWarning(
            $"Route using Forms Recognition failed. {primary_route.Name} no longer has any selected recognition routes.");
        return new FormsRecognitionUtil.RecogniseFormsResult
        {
            Success = false
        };
    }

    /// <summary>
    /// Outputs the document through the primary route's unmatched rule with default output options.
    /// The matched path instead sets the file action from the route. Any exception becomes a
    /// failure result carrying its message.
    /// </summary>
    private async Task<RouteDocumentResult> RouteToUnmatched(
        BatchDocument document,
        DocumentOutputContext document_output_state,
        RouteContext route_context,
        PlaceholderReplacer placeholder_replacer
    )
    {
        try
        {
            _logger.LogInformation("Routing unrecognised document to unmatched rule");
            var rule_index = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);
            var output_options = new OutputDocumentOptions();
            var output_result =
                await _documentOutputManagerFactory.Create(document, rule_index).OutputDocumentToTargets(
                    document_output_state, output_options, string.Empty, placeholder_replacer,
                    _exceptionHandler);
            return new RouteDocumentResult
            {
                Success = output_result.Success, FailureReason = output_result.ErrorMessage
            };
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = $"Routing unrecognised document to unmatched rule - {ex.Message}"
            };
        }
    }
}
