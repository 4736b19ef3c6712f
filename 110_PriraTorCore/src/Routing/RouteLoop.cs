/*
 * Runs the routing service's main loop. Each pass rebuilds the active route chain from
 * configuration. For every enabled route it waits out the polling interval, checks schedule and
 * licence, then keeps acquiring a batch (by import, or by rendering a recovered one) and routing
 * its documents until no more batches arrive. Before the first pass it looks for the latest saved
 * batch state in the local Batches folder and, if restorable, resumes at that route, bypassing the
 * schedule and import-limit checks once. Batch state is saved before each document so a stop or
 * crash can be resumed; finished batches are deleted and unrestorable ones are moved to an Errors
 * folder. Invalid licences, too many routing rules or high memory pressure cancel the fatal abort
 * token and make Execute return false.
 */
namespace PriraTor.Core.Routing;
using PriraTor.Collections.Extensions;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using PriraTor.Routing;
using AppContext = Core.Common.AppContext;
using RouteContext = Contexts.RouteContext;

/// <summary>
/// Holds no per-pass state in fields; all batch and route progress lives in the RouteContext
/// objects created inside Execute and passed down through AcquireBatch, RouteBatch and
/// RouteDocument.
/// </summary>
internal class RouteLoop
{
    private readonly AppContext _appContext;
    private readonly Core.Documents.Persistence.IGlobalCountersService _globalCounters;
    private readonly Core.Kfis.Persistence.IKfiGlobalsService _kfiGlobalVariables;
    /// <summary>
    /// Its Current value selects which routes form the chain; it is read again at the start of
    /// every pass, so a change of current chain takes effect on the next pass.
    /// </summary>
    private readonly RouteChainManager _routeChainManager;
    /// <summary>
    /// Supplies route metrics, the token source cancelled when routing-once completes, and the
    /// fatal abort token source cancelled on licence, rule-limit and memory failures.
    /// </summary>
    private readonly IRouteServerContext _serverContext;
    private readonly Core.Common.ApplicationErrors _applicationErrors;
    private readonly Core.Abstractions.Progress.IItemProgressFactory _itemProgressFactory;
    private readonly LicenseManager _licenseManager;
    /// <summary>
    /// Receives the aborting notification raised when licence validation fails, and is also handed
    /// to the RouteErrorTracker for its own abort handling.
    /// </summary>
    private readonly Notifications.INotificationHandler<Notifications.AbortingNotification> _abortingNotificationHandler;
    private readonly IRouteEvents _eventsHandler;
    private readonly IMediator _mediator;
    private readonly Core.Common.Notifications.IEventNotifier _eventNotifier;
    private readonly Core.Abstractions.IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public RouteLoop(
        AppContext app_context,
        Core.Documents.Persistence.IGlobalCountersService global_counters,
        Core.Kfis.Persistence.IKfiGlobalsService kfi_global_variables,
        RouteChainManager route_chain_manager,
        IRouteServerContext server_context,
        IRouteEvents events_handler,
        Core.Common.ApplicationErrors application_errors,
        Core.Abstractions.Progress.IItemProgressFactory item_progress_factory,
        LicenseManager license_manager,
        Notifications.INotificationHandler<Notifications.AbortingNotification> aborting_notification_handler,
        IMediator mediator,
        Core.Common.Notifications.IEventNotifier event_notifier,
        Core.Abstractions.IMemoryServices memory_services,
        ILogger logger)
    {
        _appContext = app_context;
        _globalCounters = global_counters;
        _kfiGlobalVariables = kfi_global_variables;
        _routeChainManager = route_chain_manager;
        _serverContext = server_context;
        // Only the events handler is null-checked here; every other dependency is stored as given.
        _eventsHandler = events_handler ?? throw new ArgumentNullException(nameof(events_handler));
        _applicationErrors = application_errors;
        _itemProgressFactory = item_progress_factory;
        _licenseManager = license_manager;
        _abortingNotificationHandler = aborting_notification_handler;
        _mediator = mediator;
        _eventNotifier = event_notifier;
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Returns true when the loop ends normally: cancellation, the error tracker aborting after too
    /// many consecutive errors, or run-once mode. Returns false when a fatal condition stops
    /// routing: rule limit exceeded, polling cancelled, invalid licence or high memory pressure.
    /// </summary>
    public async Task<bool> Execute(CancellationToken cancel_token, CancellationToken abort_fatal_token)
    {
        // The chain built here is used only for the one-time reference validation and for batch
        // recovery; the loop builds its own chain on each pass.
        var route_chain = new RouteChain(_appContext.AppConfig.Routes, _routeChainManager.Current);

        foreach (var route in route_chain)
        {
            // Runs once per route of the initial chain before any routing starts; routes added to
            // the chain later are not validated here.
            Core.Settings.ConfigurationReferenceValidator.ValidateNameReferencesOnRoute(_appContext.AppConfig, route, _logger);
        }

        // Holds one consecutive-error counter per route for the whole run, so counts survive the
        // RouteContext being rebuilt on each pass.
        var consecutive_error_counters = new ConsecutiveErrorCounters();

        // KFI sessions are shared by every route context created in this call and disposed when
        // Execute returns.
        using var kfi_sessions = new PriraTor.Kfis.Session.KfiSessions();

        // Batch states are kept under the common data folder's Batches subfolder. A non-null
        // result means the loop must first resume that batch before doing anything else.
        var recovered_route_context = RecoverUnfinishedBatchOrDefault(new Core.Documents.LocalBatchRepository(PriraTor.IO.PathUtil.Combine(_appContext.CommonDataFolder, "Batches"), _logger), route_chain, kfi_sessions, _serverContext.Metrics);
        // Starts true so the very first route to run does not wait for its polling interval; after
        // that every route start waits.
        var skip_polling = true;
        var error_tracker = new RouteErrorTracker(_abortingNotificationHandler, _logger);

        // Checked once per full pass of the chain, so cancellation or the error limit is noticed
        // only between passes; inside a pass, cancellation is seen by polling, import and routing
        // code.
        while (!cancel_token.IsCancellationRequested && !error_tracker.AbortIfTooManyConsecutiveErrors(_serverContext, _applicationErrors))
        {
            // Rebuilt every pass so configuration changes to routes and the current chain are
            // picked up without restarting.
            route_chain = new RouteChain(_appContext.AppConfig.Routes, _routeChainManager.Current);

            // The limit is re-checked each pass; exceeding it has already cancelled the fatal
            // token, so the loop exits at once.
            if (!EnsureInboundRuleLimitNotExceeded(route_chain))
            {
                return false;
            }

            foreach (var route in route_chain)
            {
                // While a recovered batch is pending, every route other than the one it belongs to
                // is skipped, so processing resumes exactly at the route where the batch stopped.
                if (recovered_route_context != null && route.Meta.Uid != recovered_route_context.Route.Meta.Uid)
                {
                    continue;
                }

                // Disabled routes include those switched off by DisableRoute earlier in this run.
                if (!route.Enabled)
                {
                    _logger.LogDebug($"Skipping to next route in chain, the current route '{route.Name}' is disabled");
                    continue;
                }

                _logger.LogDebug($"Starting route '{route.Name}'");
                _eventsHandler.OnStartRoute(route.Name);
                // Published without awaiting the returned task, so handlers may still be running
                // when the route starts polling.
                _mediator.Publish(new RouteStartedNotification(route.Name));

                if (!skip_polling)
                {
                    try
                    {
                        // Linked so the wait ends on either a normal stop or a fatal abort;
                        // Task.Delay then throws OperationCanceledException, which ends Execute
                        // with false.
                        using var poll_cancel = CancellationTokenSource.CreateLinkedTokenSource(cancel_token, abort_fatal_token);
                        await WaitForPollingDelay(route, poll_cancel.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        _logger.LogInformation("Polling cancelled");
                        return false;
                    }
                }

                // Cleared after the first route so every later route start, including on later
                // passes, waits for its polling interval.
                skip_polling = false;
                // Controls the inner batch loop: it is set true at the top of each iteration and
                // only set back to false after a batch was routed and the route was not disabled,
                // so the route keeps draining batches until none is acquired.
                var route_finished = false;

                var errors_folder_path = ErrorsFolderPath.ForRoute(_appContext, route, _logger);
                // Taken from the run-wide collection so a route's error count carries across
                // passes even though route_context is replaced.
                var consecutive_error_counter = consecutive_error_counters.ForRoute(route);

                // A recovered context is reused as is so its deserialised batch can be continued;
                // otherwise a fresh context is built for this visit of the route.
                var route_context = recovered_route_context ?? new RouteContext
                {
                    Route = route,
                    Metrics = _serverContext.Metrics.Routes[route.Name],
                    ItemProgressFactory = _itemProgressFactory,
                    EventNotifier = _eventNotifier,
                    KfiSessions = kfi_sessions,
                    AuditLogger = CreateAuditLogger(route),
                    ErrorsFolderPath = errors_folder_path,
                    ErrorLogger = new Logging.ErrorLogger(errors_folder_path, _logger),
                    ConsecutiveErrorCounter = consecutive_error_counter,
                };

                if (recovered_route_context != null)
                {
                    // The recovered context was deserialised without an error counter, so it is
                    // given the route's run-wide counter before routing uses it.
                    recovered_route_context.ConsecutiveErrorCounter = consecutive_error_counter;
                }

                // Enabled is true when at least one import folder connector profile is enabled; a
                // null profile list yields false.
                var import_folder_options = new ImportFolderOptions
                {
                    DownloadFromOtherSources = route.ImportFolderConnectorProfiles?.Any(ip => ip.Enabled) ?? false
                };
                var integration_events = new IntegrationUnauthorisedAlertEventHandler(_appContext, route, _eventNotifier, _logger);

                // Reuse values scoped to a new job are cleared each time a route starts, and the
                // ODBC rebuild flag is reset so a rebuild is detected per route visit.
                kfi_sessions.ClearReuseValues(PriraTor.Configuration.Models.JobEvents.OnNewJob);
                kfi_sessions.ResetOdbcLookupWasRebuilt();

                while (!route_finished)
                {
                    // Setting this first means every continue below ends the route's batch loop
                    // and moves on to the next route in the chain.
                    route_finished = true;

                    // Counts batches routed through this context; RouteBatch adds one per batch.
                    var imported_count = route_context.ImportFolderContext?.ImportedBatchCount ?? 0;

                    // A limit below 1 turns the check off. Example: with a limit of 3, after the
                    // third batch imported_count is 3, so the route stops and the chain moves on.
                    // A recovered batch is always resumed regardless of the limit.
                    if (recovered_route_context == null &&
                        route.CascadedRouteImportDocLimit >= 1 && imported_count >= route.CascadedRouteImportDocLimit)
                    {
                        continue;
                    }

                    var scheduled = RouteSchedules.IsRouteScheduled(route.RouteScheduleMode, route.RouteSchedules.ExceptNulls());
                    var message = scheduled ? $"Running inside schedule" : $"Skipping as outside schedule";
                    // The second argument is true for any schedule mode other than Anytime, so
                    // schedule information is flagged as relevant only when a schedule is in
                    // force.
                    _eventsHandler.OnScheduleInfoChanged(message, route.RouteScheduleMode != PriraTor.Configuration.Models.RouteScheduleTimeModes.Anytime);

                    // A recovered batch is resumed even outside the route's schedule; only new
                    // imports are held back.
                    if (!scheduled && recovered_route_context == null)
                    {
                        _logger.LogDebug("Skipping Route '{name:l}' due to being outside it's scheduled processing time", route.Name);
                        continue;
                    }

                    // Checked before every batch acquisition; failure has already cancelled the
                    // fatal token, so Execute stops immediately.
                    if (!LicenseIsValid(cancel_token))
                    {
                        return false;
                    }

                    // Fills route_context.BatchContext, or leaves it null when nothing was
                    // imported or import failed.
                    await AcquireBatch(cancel_token, recovered_route_context, route_context, route, integration_events, consecutive_error_counters, import_folder_options);
                    // The recovered batch is consumed by the first acquisition, so later
                    // iterations and routes return to normal import, schedule and limit checks.
                    recovered_route_context = null;

                    if (route_context.BatchContext != null)
                    {
                        // On return BatchContext is null if every document finished, or still set
                        // if routing stopped with documents left.
                        await RouteBatch(cancel_token, route_context, integration_events, route);

                        // A threshold of 0 or less disables this. Example: threshold 3 and counter
                        // at 3 disables the route and leaves route_finished true, ending its batch
                        // loop.
                        if (route.DisableAfterConsecutiveErrorCount > 0 && route_context.ConsecutiveErrorCounter.Count >= route.DisableAfterConsecutiveErrorCount)
                        {
                            DisableRoute(route, route_context);
                        }
                        else
                        {
                            // Another batch may be waiting, so the route loops to try acquiring
                            // the next one.
                            route_finished = false;
                        }
                    }

                    // Published on every iteration of the batch loop, including iterations where
                    // no batch was acquired.
                    _mediator.Publish(new BatchCompletedNotification());

                    // Checked after each batch so a worker process can be stopped mid-route rather
                    // than only at the end of a pass.
                    if (HighMemoryPressureDetected(_memoryServices))
                    {
                        return false;
                    }
                }
            }

            if (HighMemoryPressureDetected(_memoryServices))
            {
                return false;
            }
            // In run-once mode the server's main cancel token is cancelled as well, so the rest of
            // the server stops after one full pass.
            if (_appContext.Startup.RunRoutingOnceOnly)
            {
                _serverContext.CancelTokenSource.Cancel();
                return true;
            }
        }
        return true;
    }

    private bool LicenseIsValid(CancellationToken cancel_token)
    {
        // Passing the cancel token lets validation stop early on shutdown; the result carries
        // failure reasons.
        var valid_license_result = _licenseManager.EnsureLicenseValid(cancel_token);

        if (valid_license_result.IsFailed)
        {
            // Emit Event Abort due to invalid license
            _abortingNotificationHandler.Handle(new Notifications.AbortingNotification
            {
                Reason = valid_license_result.Reasons.FirstOrDefault()?.Message ?? string.Empty
            });

            // Cancelling the fatal token also ends any other work watching it, such as a polling
            // wait linked to it.
            _serverContext.AbortFatalTokenSource.Cancel();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Has two paths. A normal acquisition imports a new batch through ImportFolderManager. A
    /// recovered context whose batch has no documents yet is rendered and enhanced from its saved
    /// input documents. A recovered batch that still has documents keeps its deserialised
    /// BatchContext untouched.
    /// </summary>
    private async Task AcquireBatch(
        CancellationToken cancel_token,
        RouteContext recovered_route_context,
        RouteContext route_context,
        PriraTor.Configuration.Models.RouteConfiguration route,
        IntegrationUnauthorisedAlertEventHandler integration_events,
        ConsecutiveErrorCounters consecutive_error_counters,
        ImportFolderOptions import_folder_options)
    {
        if (recovered_route_context == null)
        {
            // The placeholder replacer, SMTP message handler and connector factory are built fresh
            // for each import attempt and handed to the import manager.
            var route_placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(route_context.Route);
            var message_handler = new Core.Email.SmtpExceptionMessageHandler(_appContext.AppConfig, _appContext.CurrentUser, _eventNotifier, _logger);
            var import_documents = new ConnectorImportDocumentsServiceFactory(
                _logger, route, _appContext.ConnectorServices, route_placeholder_replacer, integration_events, consecutive_error_counters, message_handler);
            var batch_result = await new Import.ImportFolderManager(
                _appContext, _kfiGlobalVariables, route_context, import_folder_options, integration_events, import_documents, _eventsHandler, _mediator, _eventNotifier, _itemProgressFactory, _memoryServices, _logger)
                .Execute(cancel_token);

            // A failed import leaves BatchContext null, which tells Execute that no batch was
            // acquired and ends the route's batch loop.
            route_context.BatchContext = batch_result.Success ? batch_result.BatchContext : null;

            if (batch_result is { Success: true, BatchContext: not null })
            {
                // Incremented once per successfully acquired batch, not once per document in it.
                route_context.Metrics.IncrementImportedDocumentCount();
            }
        }
        else if (recovered_route_context.BatchContext.Batch.Documents.Count == 0)
        {
            // An empty Documents list means the batch was saved before rendering split its inputs
            // into documents, so rendering is redone. route_context is the recovered context here,
            // so its BatchContext is the deserialised one.
            _logger.LogInformation("Recovered Batch requires rendering");
            _mediator.Publish(new BatchStartedNotification(route_context.Route.Name, route_context.BatchContext.Batch.PrimaryInputDocument.SourceFile));

            // Copied to a list so rendering works on a snapshot of the batch's input documents.
            var input_documents = route_context.BatchContext.Batch.InputDocuments.ToList();

            var batch_result = await new Import.RenderAndEnhanceImportedDocuments(
                _appContext, _kfiGlobalVariables, route_context, integration_events, _eventsHandler, _eventNotifier, _itemProgressFactory, _memoryServices, _logger)
                .Execute(input_documents, route_context.BatchContext.Batch.PrimaryInputDocument, cancel_token);

            // As with a new import, failure clears BatchContext so the caller treats the batch as
            // not acquired.
            route_context.BatchContext = batch_result.Success ? batch_result.BatchContext : null;

            if (batch_result is { Success: true, BatchContext: not null })
            {
                route_context.Metrics.IncrementImportedDocumentCount();
            }
        }
    }

    /// <summary>
    /// Routes every document of the current batch in order. Only when none remain does it finish
    /// the batch: completion handling runs, the saved state is deleted and BatchContext is cleared.
    /// If documents remain because routing stopped, the saved state stays in the repository for
    /// recovery on the next start.
    /// </summary>
    private async Task RouteBatch(
        CancellationToken cancel_token,
        RouteContext route_context,
        IntegrationUnauthorisedAlertEventHandler integration_events,
        PriraTor.Configuration.Models.RouteConfiguration route)
    {
        // Counted before routing, so the cascaded import limit in Execute includes batches whose
        // routing stops partway.
        if (route_context.ImportFolderContext != null)
        {
            route_context.ImportFolderContext.ImportedBatchCount += 1;
        }

        // Batch identifiers and the batch document id are assigned here, before any document is
        // routed, because document placeholders read them.
        OnBatchStart(route_context);

        // Iterates over a copy because OnDocumentCompleted removes each finished document from the
        // live Documents collection.
        var documents = route_context.BatchContext.Batch.Documents.ToArray();
        foreach (var document in documents)
        {
            await RouteDocument(cancel_token, route_context, document, integration_events, route);
        }

        // Documents left over mean RouteDocument returned early on a stop request; the saved state
        // is kept so the batch can be resumed.
        if (route_context.BatchContext.Batch.Documents.Count > 0)
        {
            return;
        }

        OnBatchCompleted(route_context);

        // The repository state is deleted only after completion handling, so a failure during
        // completion still leaves a recoverable batch.
        route_context.BatchContext.BatchRepository.Delete(route_context.BatchContext.Batch.Guid);
        route_context.BatchContext = null;
    }

    private async Task RouteDocument(
        CancellationToken cancel_token,
        RouteContext route_context,
        Core.Documents.BatchDocument document,
        IntegrationUnauthorisedAlertEventHandler integration_events,
        PriraTor.Configuration.Models.RouteConfiguration route)
    {
        // Read once so the save and the early return use the same decision.
        var is_stopping = cancel_token.IsCancellationRequested;
        // Save the document state to the repository (so it can be restored and continued later)
        SaveBatch(route_context, is_stopping);

        // When stopping, the state was just saved as kept with a stop reason, and the document is
        // left in the batch for recovery.
        if (is_stopping)
        {
            return;
        }

        // The document's extended properties carry the output context assigned below.
        var route_document = document.ExtendedProperties as Documents.Models.DocumentExtendedProperties;

        // Assigns the document's identifiers, which the placeholder handlers and output rely on.
        OnDocumentStarted(route_context, document);

        var original_source_document = document.GetOriginalImportFileOrNull();
        // Falls back to the batch's primary input when the document cannot name its own, which
        // supplies its index and zone exception files.
        var source_document = document.LikelyInputDocumentOrNull() ?? route_context.BatchContext.Batch.PrimaryInputDocument;
        var document_output_state = new Routing.Contexts.DocumentOutputContext
        {
            OriginalSourceDocument = original_source_document,
            SourceIndexFile = source_document?.IndexFile,
            ZoneExceptionsFile = source_document?.ZoneExceptionsFile,
            WorkingFileName = document.Guid.ToString("D") + ".tif",
            SupportsImageOperations = true,
            IntegrationEvents = integration_events
        };
        route_document.OutputContext = document_output_state;

        // Gives the date of the most recently completed document, or the batch creation date for
        // the first document of a batch.
        var import_for_document = route_context.BatchContext.Batch.CompletedDocuments.LastOrDefault()?.DateCompleted ?? route_context.BatchContext.Batch.DateCreated;
        var pages_to_be_discarded = Core.Documents.DocumentPagesToDiscard.Simplify(route.DiscardPagesOptions, route_context.BatchContext.Batch).ActualPagesToDiscard;
        // Never below 1. Example: 3 pages with 5 to discard gives max(1, -2) = 1; 10 pages with 2
        // to discard gives 8.
        var document_page_count = Math.Max(1, document.Pages.Count - pages_to_be_discarded);
        // Sums redacted snippet counts over all pages, counting a page with no recognition or
        // redaction data as 0; a document with no pages yields 0.
        var imported_redaction_count = document.Pages.Select(p => p.RecognitionResults?.ImportRedactionResult?.RedactedSnippets?.Count ?? 0).DefaultIfEmpty(0).Sum();

        var document_output_manager_factory = new Output.DocumentOutputManagerFactory(_appContext, _kfiGlobalVariables, _eventsHandler, integration_events, route_context, _eventNotifier, _itemProgressFactory, cancel_token, _memoryServices, _logger);
        var forms_recognition_document_output_manager_factory = new Output.FormsRecognitionDocumentOutputManagerFactory(_appContext, _kfiGlobalVariables, _eventsHandler, integration_events, route_context, _eventNotifier, _itemProgressFactory, cancel_token, _memoryServices, _logger);
        var general_exception_handler = new GeneralExceptionRuleExceptionHandler(document_output_manager_factory, _logger);
        var errors_folder_exception_handler = new ErrorsFolderExceptionHandler(_appContext, ErrorsFolderExceptionHandler.FileMode.Copy, _logger);
        // Handlers are collected in order: the general exception rule handler first, then the
        // handler that copies the source to the errors folder.
        var exception_handler = new RouteExceptionHandlerCollection([general_exception_handler, errors_folder_exception_handler]);
        // Builds a per-document replacer: route placeholders plus handlers for source file, batch,
        // document, page counts, rotation, processing time, barcodes and redactions. The
        // processing time is captured once here, so every placeholder in this document sees the
        // same time.
        var placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger)
            .Create(route)
            .RegisterHandler(new Core.Documents.Placeholders.SourcePdfPropertiesPlaceholderHandler(document_output_state.OriginalSourceDocument, _logger))
            .RegisterHandler(new Core.Documents.Placeholders.SourceImageTagsPlaceholderHandler(_logger, document_output_state.OriginalSourceDocument))
            .RegisterHandler(new Core.Documents.Placeholders.BatchPageCountPlaceholderHandler(route_context.BatchContext.Batch.OriginalPageCount))
            .RegisterHandler(new Core.Documents.Placeholders.BatchIdentifierPlaceholderHandler(route_context.BatchContext.Batch.Id))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentIdentifierPlaceholderHandler(document.Id))
            .RegisterHandler(new Core.Documents.Placeholders.SourceDocumentPlaceholderHandler(route_context.BatchContext.Batch.BaseImportFolder, document_output_state.OriginalSourceDocument, [.. document.SourceDocuments], import_for_document, _logger))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentPageCountPlaceholderHandler(document_page_count))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentOutputPageCountPlaceholderHandler(document_page_count))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentRotatedPageCountPlaceholderHandler(() =>
                document.Pages.Count(p => p.AppliedEnhancements?.Any() == true && new PriraTor.Images.Enhancements.RotationFromEnhancementResultsQuery(p.AppliedEnhancements).RotationAngle != 0)
            ))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentProcessedDateTimePlaceholderHandler(DateTime.Now))
            .RegisterHandler(new Core.Documents.Placeholders.BatchBarcodePlaceholderHandler(null, null))
            .RegisterHandler(new Core.Documents.Placeholders.DocumentBarcodePlaceholderHandler(document.Barcode1Summary?.Value1, document.Barcode1Summary?.Value2, null, null))
            .RegisterHandler(new Core.Documents.Placeholders.ImportRedactionCountPlaceholderHandler(imported_redaction_count));

        try
        {
            // Perform the routing calculation
            var route_by_method = CreateRouteByMethod(route_context, document_output_manager_factory, forms_recognition_document_output_manager_factory, exception_handler, integration_events, cancel_token);
            // The routing method chosen by the route's routing type decides outputs; its own
            // handled exceptions set ExceptionHandled on the output state.
            var route_document_result = await route_by_method.RouteDocument(document, document_output_state, route_context, placeholder_replacer);

            // Unhandled failures are routed through the exception handlers against the route's
            // unmatched rule, passing the first source document's current location and the failure
            // reason.
            if (!route_document_result.Success && !document_output_state.ExceptionHandled)
            {
                _eventsHandler.OnFinishRule("Route Document Failed:");
                var unmatched_rule = new Output.RuleTarget(RuleQueries.GetUnmatchedRule(route), placeholder_replacer, _appContext);
                await exception_handler.Execute(document, document_output_state, route_context, unmatched_rule, document.SourceDocuments.First().CurrentLocation, route_document_result.FailureReason, string.Empty, placeholder_replacer, null);
            }
        }
        catch (OperationCanceledException)
        {
            // On cancellation the batch is saved as kept before rethrowing, so the document being
            // routed can be resumed later; the exception leaves Execute.
            SaveBatch(route_context, true);
            throw;
        }

        // Skipped when cancellation is thrown, so the document stays in the batch and is not
        // marked completed.
        OnDocumentCompleted(route_context, document);
    }

    /// <summary>
    /// Turns the route off in the in-memory configuration after its consecutive error threshold is
    /// reached, optionally sending a notification email first. The error counter is reset so
    /// counting restarts if the route is enabled again.
    /// </summary>
    private void DisableRoute(
        PriraTor.Configuration.Models.RouteConfiguration route,
        RouteContext route_context)
    {
        _logger.LogWarning($"Disabling Route '{route.Name}' after {route_context.ConsecutiveErrorCounter.Count} consecutive errors");

        // Email is sent only when enabled and at least one address string is configured; custom
        // subject and message text have route placeholders replaced, otherwise default text naming
        // the route, machine and error count is used.
        if (route.DisablingSendEmail && !string.IsNullOrEmpty(route.DisablingEmailAddresses))
        {
            var placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(route);
            var message_handler = new Core.Email.SmtpExceptionMessageHandler(_appContext.AppConfig, _appContext.CurrentUser, _eventNotifier, _logger);
            var subject = !string.IsNullOrEmpty(route.DisablingEmailSubject)
                ? placeholder_replacer.Replace(route.DisablingEmailSubject) : $"Disabling Route '{route.Name}' due to Errors - Notification Email";
            var message = !string.IsNullOrEmpty(route.DisablingEmailMessage)
                ? placeholder_replacer.Replace(route.DisablingEmailMessage) : $"The Route '{route.Name}' running on {System.Environment.MachineName} has been disabled due to {route_context.ConsecutiveErrorCounter.Count} errors.\n\nThis email notification was automatically generated by {Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName}. Please do not reply.\n\nPriraTor - Making Digital Work";

            message_handler.SendMessage(route.DisablingEmailAddresses, subject, message, [], placeholder_replacer);
        }

        // Execute checks Enabled before running a route, so this route is skipped from then on in
        // this run.
        route.Enabled = false;
        route_context.ConsecutiveErrorCounter.Reset();
    }

    /// <summary>
    /// Only acts when the process runs as a spawned worker; otherwise high memory pressure is
    /// ignored and routing continues.
    /// </summary>
    private bool HighMemoryPressureDetected(Core.Abstractions.IMemoryServices memory_services)
    {
        if (memory_services.HighMemoryPressureDetected() && _appContext.Startup.SpawnWorkerOptions.SpawnWorker)
        {
            _logger.LogWarning("Closing process due to overly high memory use that can not be rectified by GC");
            // Cancelling the fatal token lets the host stop this worker; the caller returns false
            // at once.
            _serverContext.AbortFatalTokenSource.Cancel();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts down the route's polling interval one second at a time, reporting remaining seconds
    /// to the events handler. Example: an interval of 3 reports 3, 2, 1 with one-second delays
    /// between.
    /// </summary>
    private async Task WaitForPollingDelay(PriraTor.Configuration.Models.RouteConfiguration route, CancellationToken cancellation_token)
    {
        var polling_secs = route.PollingInterval;
        // A zero or negative interval is replaced by 5 seconds and written back to the route
        // configuration, so the warning appears only once per route.
        if (polling_secs <= 0)
        {
            _logger.LogWarning("Forcing route polling time to 5 seconds");
            route.PollingInterval = 5;
            polling_secs = 5;
        }
        else
        {
            _logger.LogDebug("Polling time is set to {polling_interval} seconds", polling_secs);
        }

        for (int seconds_remaining = polling_secs; seconds_remaining > 0 && !cancellation_token.IsCancellationRequested; seconds_remaining--)
        {
            _eventsHandler.OnPollingCountdown(seconds_remaining);
            // Throws OperationCanceledException when the token is cancelled during the delay;
            // Execute catches it and stops routing.
            await Task.Delay(millisecondsDelay: 1000, cancellation_token);
        }
    }

    /// <summary>
    /// Maps the route's routing type to the strategy that routes one document; each strategy gets
    /// the output manager factory and exception handler built for that document. An unrecognised
    /// routing type throws UnreachableException.
    /// </summary>
    private RouteByMethods.IRouteByMethod CreateRouteByMethod(
        RouteContext route_context,
        Output.DocumentOutputManagerFactory document_output_manager_factory,
        Output.FormsRecognitionDocumentOutputManagerFactory forms_recognition_document_output_manager_factory,
        IRouteExceptionHandler exception_handler,
        Core.Integrations.IIntegrationEvents integration_events,
        CancellationToken cancellation_token
        )
    {
        RouteByMethods.IRouteByMethod route_by_method;
        switch (route_context.Route.RoutingType)
        {
            case PriraTor.Configuration.Models.RoutingModes.FormsRecognition:
                route_by_method = new RouteByMethods.RouteByFormsRecognition(_appContext, _eventsHandler, document_output_manager_factory, forms_recognition_document_output_manager_factory, exception_handler, integration_events, cancellation_token, _memoryServices, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.KnowledgeBase:
                route_by_method = new Kfis.RouteDocumentUsingKfi(_appContext, _kfiGlobalVariables, _eventsHandler, _itemProgressFactory, document_output_manager_factory, exception_handler, integration_events, _eventNotifier, cancellation_token, _memoryServices, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.BarcodeRouting:
                route_by_method = new RouteByMethods.RouteByBcr(_appContext.License, document_output_manager_factory, exception_handler, cancellation_token, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.UseFolderNameForDocumentType:
                route_by_method = new RouteByMethods.RouteByFolderName(document_output_manager_factory, exception_handler, cancellation_token, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.OutputViaRecognition:
                route_by_method = new RouteByMethods.RouteByOcr(document_output_manager_factory, exception_handler, cancellation_token, _memoryServices, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.IndexFile:
                route_by_method = new RouteByMethods.RouteIndexFileToUpload(_appContext, _itemProgressFactory, document_output_manager_factory, exception_handler, integration_events, cancellation_token, _memoryServices, _logger);
                break;

            case PriraTor.Configuration.Models.RoutingModes.PdfProperties:
                route_by_method = new RouteByMethods.RouteByPdfProperties(document_output_manager_factory, exception_handler, cancellation_token, _memoryServices, _logger);
                break;

            default:
                throw new UnreachableException($"Invalid Routing Type {route_context.Route.RoutingType}");
        }

        return route_by_method;
    }

    /// <summary>
    /// Prepares a newly acquired batch: raises the start event, resets the batch document id,
    /// clears batch-scoped KFI reuse values and assigns batch identifiers.
    /// </summary>
    private void OnBatchStart(Contexts.RouteContext route_context)
    {
        _logger.LogInformation("On Batch Start: Guid={id}, Route='{name:l}'", route_context.BatchContext.Batch.Guid, route_context.Route.Name);

        _eventsHandler.OnStartBatch(route_context.BatchContext.Batch.Guid);
        // reset the doc id back so  we start with current doc-id on the next batch
        ResetBatchDocId(route_context.Route);

        route_context.KfiSessions.ClearReuseValues(PriraTor.Configuration.Models.JobEvents.OnNewBatch);

        var local_batch_ids = GetNextLocalBatchIdentifierOrNull(route_context.Route);
        var server_batch_ids = GetServerGeneratedBatchIdentifiersOrNull(route_context.BatchContext.Batch.Guid, route_context.Route);

        // Server-allocated ids are attached even when no local identifier exists. Example: with no
        // local ids and a server id, the batch gets an empty prefix, a null suffix and the server
        // id.
        if (!string.IsNullOrEmpty(server_batch_ids))
        {
            local_batch_ids ??= new Core.Documents.BatchIdentifiers { IncrementingSuffix = null, Prefix = string.Empty };
            local_batch_ids.ServerAllocatedId = server_batch_ids;
        }
        // Stays null when neither a local nor a server identifier source produced a value.
        route_context.BatchContext.Batch.Id = local_batch_ids;
    }

    private void ResetBatchDocId(PriraTor.Configuration.Models.RouteConfiguration route)
    {
        try
        {
            // Resets the route's running document id to its configured start value and saves
            // settings so the reset persists; any failure is only logged and routing continues.
            route.BatchHeaderLastBatchDocID = route.BatchHeaderStartBatchDocIDAt;
            Core.Settings.SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The route's own Local setting wins and uses the route's prefix with route placeholders;
    /// otherwise an application-wide Local setting uses the global prefix with session
    /// placeholders. Returns null when neither source is Local or no next suffix is available.
    /// </summary>
    private Core.Documents.BatchIdentifiers GetNextLocalBatchIdentifierOrNull(PriraTor.Configuration.Models.RouteConfiguration route)
    {
        if (route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
        {
            var incrementing_suffix = Core.Documents.Managers.IdentifiersManager.GetNextBatchIdentifier(new Core.Settings.JobOrRoute(route), _appContext, _globalCounters, _logger);
            if (incrementing_suffix != null)
            {
                var placeholder_replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger)
                    .Create(route)
                    .RegisterHandler(new Core.Documents.Placeholders.DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));
                return new Core.Documents.BatchIdentifiers
                {
                    Prefix = placeholder_replacer.Replace(route.BatchPrefix),
                    IncrementingSuffix = incrementing_suffix
                };
            }
        }
        else if (_appContext.AppConfig.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.Local)
        {
            var incrementing_suffix = Core.Documents.Managers.IdentifiersManager.GetNextBatchIdentifier(new Core.Settings.JobOrRoute(route), _appContext, _globalCounters, _logger);
            if (incrementing_suffix != null)
            {
                var placeholder_replacer = Core.Placeholders.PlaceholderReplacerFactory.CreateSession(new Core.Common.Identity.UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger).RegisterHandler(new Core.Documents.Placeholders.DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));
                return new Core.Documents.BatchIdentifiers
                {
                    Prefix = placeholder_replacer.Replace(_appContext.AppConfig.BatchPrefix),
                    IncrementingSuffix = incrementing_suffix
                };
            }
        }
        return null;
    }

    /// <summary>
    /// Mirrors the local lookup: the route's ServerProvided setting uses the route's counter name,
    /// otherwise the application-wide setting uses the global one. The route and application
    /// sources are checked independently of the local lookup, so a batch can carry both local and
    /// server identifiers.
    /// </summary>
    private string GetServerGeneratedBatchIdentifiersOrNull(Guid batch_guid, PriraTor.Configuration.Models.RouteConfiguration route)
    {
        if (route.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.ServerProvided)
        {
            return GetCounterValueOrNull(route.ServerBatchIdCounterName, route, batch_guid);
        }
        else if (_appContext.AppConfig.BatchIdentifierSource == PriraTor.Configuration.Models.BatchIdentifierSources.ServerProvided)
        {
            return GetCounterValueOrNull(_appContext.AppConfig.ServerBatchIdCounterName, route, batch_guid);
        }
        return null;
    }

    private string GetCounterValueOrNull(string counter_name, PriraTor.Configuration.Models.RouteConfiguration route, Guid batch_guid)
    {
        // A missing counter name only logs a warning and yields no server id, so the batch
        // proceeds without one.
        if (string.IsNullOrEmpty(counter_name))
        {
            _logger.LogWarning("Can't get the batch ID counter value for route '{name:l}' because no counters are specified", route.Name);
            return null;
        }
        return _appContext.IdCounterService.GetIDCounterValue(counter_name, batch_guid);
    }

    /// <summary>
    /// Runs once every document of the batch has completed. KFI settings are incremented once per
    /// distinct KFI used in the batch, not once per document.
    /// </summary>
    private void OnBatchCompleted(Contexts.RouteContext route_context)
    {
        _logger.LogInformation("On Batch Completed: Guid={id}", route_context.BatchContext.Batch.Guid);

        _eventsHandler.OnFinishBatch(route_context.BatchContext.Batch.Guid);

        // Case-insensitive, so uids differing only in case count as one KFI. Example: three
        // documents using A, A and a give a single increment.
        var kfi_uids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var completed_document in route_context.BatchContext.Batch.CompletedDocuments)
        {
            var document = completed_document.Document.ExtendedProperties as Documents.Models.DocumentExtendedProperties;
            if (document?.OutputContext?.KfiContext != null)
            {
                kfi_uids.Add(document.OutputContext.KfiContext.KfiConfiguration.Meta.Uid);
            }
        }
        foreach (var uid in kfi_uids)
        {
            var kfi_configuration = _appContext.AppConfig.Kfis.ItemOrNullByUid(uid);
            if (kfi_configuration != null)
            {
                Core.Kfis.Managers.KfiManager.IncrementSettingsOnBatchCompletion(kfi_configuration);
            }
            else
            {
                _logger.LogWarning("Cannot increment settings after batch completion, KFI uid '{id:l}' not found", uid);
            }
        }
        // Called last, after KFI settings are updated from the completed documents.
        _appContext.ClearDocumentReferences();
    }

    /// <summary>
    /// Assigns the document's identifiers before routing: the in-batch id comes from the route's
    /// last batch document id, global and daily ids come from global counters, and a server id from
    /// the id counter service.
    /// </summary>
    private void OnDocumentStarted(Contexts.RouteContext route_context, Core.Documents.BatchDocument document)
    {
        _logger.LogInformation("On Document Started: Guid={id}, Route='{name:l}'", document.Guid, route_context.Route.Name);

        document.Id = new PriraTor.Documents.DocumentIdentifiers
        {
            BatchDocumentId = Core.Documents.DocumentIdentifierValueOnly.FromStringOrNull(route_context.Route.BatchHeaderLastBatchDocID),
            GlobalDocumentId = Core.Documents.Managers.IdentifiersManager.GetNextDocumentIdentifier(_appContext, _globalCounters),
            GlobalDocumentIdForDay = Core.Documents.Managers.IdentifiersManager.GetNextDailyDocumentIdentifier(_appContext, _globalCounters),
            ServerAllocatedId = _appContext.IdCounterService.GetDocIDCounterValue(_appContext.AppConfig, route_context.Route, document.Guid)
        };

        // Documents with no pages get identifiers but raise no start event.
        if (document.Pages.Any())
        {
            _eventsHandler.OnStartDocument(document.Pages[0].PageReference);
        }
    }

    /// <summary>
    /// Advances the route's batch document id, updates settings of the KFI used by this document,
    /// copies KFI session values back and moves the document from the pending list to the completed
    /// list. The removal is what lets RouteBatch see an empty batch and finish it.
    /// </summary>
    private void OnDocumentCompleted(Contexts.RouteContext route_context, Core.Documents.BatchDocument document)
    {
        _logger.LogInformation("On Document Completed: Guid={id}", document.Guid);

        // increment the local docid for the next time the batch is started
        var length = route_context.Route.BatchHeaderLastBatchDocID?.Length ?? 0;
        if (int.TryParse(route_context.Route.BatchHeaderLastBatchDocID, out var document_identifier))
        {
            document_identifier++;
        }
        else
        {
            document_identifier = 1;
        }
        // Keeps the padding width. Example: "0042" becomes 43 and is formatted with "0000" as
        // "0043". An unparsable "abc" becomes 1 and prints as "001"; a null id gives an empty
        // format and "1". "9999" becomes "10000", since the format sets only a minimum width.
        route_context.Route.BatchHeaderLastBatchDocID = document_identifier.ToString(new string('0', length));

        var kfi_uids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var document_extra = document.ExtendedProperties as Documents.Models.DocumentExtendedProperties;
        if (document_extra?.OutputContext?.KfiContext != null)
        {
            kfi_uids.Add(document_extra.OutputContext.KfiContext.KfiConfiguration.Meta.Uid);
        }
        foreach (var uid in kfi_uids)
        {
            var kfi_configuration = _appContext.AppConfig.Kfis.ItemOrNullByUid(uid);
            if (kfi_configuration != null)
            {
                Core.Kfis.Managers.KfiManager.IncrementSettingsOnDocumentCompletion(kfi_configuration);
            }
            else
            {
                _logger.LogWarning("Cannot update KFI settings after document completion, uid '{kfi_uid:l}' not found", uid);
            }
        }
        // Session values are copied after the per-document increments, for all configured KFIs,
        // not just the one this document used.
        Core.Kfis.Managers.KfiManager.CopySessionValuesToKfis(_appContext, route_context.KfiSessions, _appContext.AppConfig.Kfis, _logger);

        _eventsHandler.OnFinishDocument();

        // Marked completed before removal so the completed list (used for the next document's
        // import date and for batch completion) includes this document.
        route_context.BatchContext.Batch.MarkDocumentCompleted(document);
        route_context.BatchContext.Batch.Documents.Remove(document);
    }

    private Logging.AuditLogger CreateAuditLogger(PriraTor.Configuration.Models.RouteConfiguration route)
    {
        // The audit folder is the route's audit path expanded to a default when needed, then with
        // route placeholders replaced.
        var audit_folder_path = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(route).Replace(new Core.Settings.RouteDefaultValues(_appContext).ExpandAuditFolderOrDefault(route.AuditPath));

        // Only barcode routing produces an audit trail; other routing types get a logger with the
        // trail turned off.
        var generate_audit_trail = route.RoutingType == PriraTor.Configuration.Models.RoutingModes.BarcodeRouting;

        return new Logging.AuditLogger(audit_folder_path, generate_audit_trail, _logger);
    }

    /// <summary>
    /// Picks the most recently saved batch state that has a route context. If its route still
    /// exists, its history shows no repeated unkept saves, and the route is in the current chain,
    /// it rebuilds a RouteContext around it and resaves it. Otherwise the batch folder is moved to
    /// an Errors folder. Any exception is logged and null is returned.
    /// </summary>
    private RouteContext RecoverUnfinishedBatchOrDefault(Core.Documents.IBatchRepository batch_repository, RouteChain route_chain, PriraTor.Kfis.Session.KfiSessions kfi_sessions, PriraTor.Routing.Metrics.RouteServerMetrics server_metrics)
    {
        try
        {
            // Find the batch that was saved most recently, ignoring any that don't have a RouteContext
            var last_modified = batch_repository.AvailableStates().Select(batch_guid => batch_repository.LoadState(batch_guid)).Where(batch => batch.RouteContext != null).OrderByDescending(batch => batch.HistoryRecord.Saved).FirstOrDefault();

            if (last_modified != null)
            {
                // A state saved without a kept reason was not stopped on purpose, so the log
                // reports an unexpected process exit.
                var reason_batch_was_stopped = last_modified.HistoryRecord?.KeptReason ?? "(unexpected process exit)";

                _logger.LogWarning("Unfinished {source} batch '{id}' found - due to {reason:l}", last_modified.BatchContext.Batch.InitialSource, last_modified.BatchContext.Batch.Guid, reason_batch_was_stopped);

                // Takes the leading history records up to the first one marked kept; more than one
                // such record from an unkept save sends the batch to Errors instead of resuming
                // it.
                var history = last_modified.BatchContext.Batch.SerialisationHistory?.TakeWhile(record => !record.Kept).ToArray() ?? [];

                // The route is looked up by both the saved name and uid.
                var route = _appContext.AppConfig.Routes.ItemOrNullByNamedReference(new PriraTor.Configuration.Models.NamedObjectReference<PriraTor.Configuration.Models.RouteConfiguration>
                {
                    Name = last_modified.RouteContext.Name,
                    Uid = last_modified.RouteContext.Uid
                });
                if (route == null)
                {
                    _logger.LogWarning("Unfinished {source} batch '{id}' can not be restored - unable to find Route '{name:l}'", last_modified.BatchContext.Batch.InitialSource, last_modified.BatchContext.Batch.Guid, last_modified.RouteContext.Name);
                }
                else if (history.Length > 1 && !last_modified.HistoryRecord.Kept)
                {
                    // If KeptReason is blank the process crashed, and HistoryInfo should contain enough records to restore the attempt before that
                    _logger.LogWarning("Unfinished {source} batch '{id}' has crashed 3 times and will be moved to errors", last_modified.BatchContext.Batch.InitialSource, last_modified.BatchContext.Batch.Guid);
                }
                else if (!route_chain.ContainsUid(route.Meta.Uid))
                {
                    var route_names = string.Join(", ", route_chain.Select(chained_route => $"'{chained_route}'"));
                    _logger.LogWarning("Unfinished {source} batch '{id}' can not be restored - Route '{name:l}' is not part of the current Route chain of {routes:l}", last_modified.BatchContext.Batch.InitialSource, last_modified.BatchContext.Batch.Guid, route.Name, route_names);
                }
                else
                {
                    _logger.LogWarning("Restoring Batch at Route '{name:l}'", route.Name);
                    var errors_folder_path = ErrorsFolderPath.ForRoute(_appContext, route, _logger);

                    // Create a new RouteContext (i.e. the one being deserialized into doesn't exist yet) so we can continue the task
                    var route_context = new RouteContext
                    {
                        Route = route,
                        Metrics = server_metrics.Routes[route.Name],
                        ItemProgressFactory = _itemProgressFactory,
                        EventNotifier = _eventNotifier,
                        KfiSessions = kfi_sessions,
                        AuditLogger = CreateAuditLogger(route),
                        ErrorsFolderPath = errors_folder_path,
                        ErrorLogger = new Logging.ErrorLogger(errors_folder_path, _logger),
                    };
                    // Batch content is deserialised into the freshly built context; the
                    // consecutive error counter is left unset here and assigned by Execute.
                    Core.Documents.Serialisation.StorageModelSerialiser.RouteContextStorageModelSerialiser.Deserialise(last_modified, route_context, batch_repository);

                    // Update the storage with a new record
                    batch_repository.SaveState(Core.Documents.Serialisation.StorageModelSerialiser.RouteContextStorageModelSerialiser.Serialise(route_context));

                    return route_context;
                }

                var local_batch_folder = batch_repository.LocalBatchFolder(last_modified.BatchContext.Batch.Guid);
                // The error folder sits beside the batch folder. Example: a batch folder Batches/X
                // moves to Batches/Errors/X/<guid>_<yyyyMMdd>_<HHmmss>, so repeated failures of
                // the same batch get distinct folders.
                var errors_parent_folder = PriraTor.IO.PathUtil.Combine(Path.GetDirectoryName(local_batch_folder), "Errors", Path.GetFileName(local_batch_folder));
                var error_batch_folder = PriraTor.IO.PathUtil.Combine(errors_parent_folder, $"{last_modified.BatchContext.Batch.Guid.ToString("D")}{DateTime.Now:_yyyyMMdd_HHmmss}");
                _logger.LogInformation("Moving '{local_folder:l}' to '{error_batch_folder:l}'", local_batch_folder, error_batch_folder);
                // The parent must exist before Directory.Move, which does not create missing
                // parent directories.
                Directory.CreateDirectory(errors_parent_folder);
                Directory.Move(local_batch_folder, error_batch_folder);
            }
        }
        catch (Exception ex)
        {
            // A recovery failure is only logged; routing then starts without a recovered batch.
            _logger.LogError("{ex}", ex);
        }
        return null;
    }

    /// <summary>
    /// Serialises the whole route context with its current batch. With is_stopping true the state
    /// is marked kept with a stop reason, which recovery uses to tell a deliberate stop from an
    /// unexpected exit.
    /// </summary>
    private bool SaveBatch(Contexts.RouteContext route_context, bool is_stopping)
    {
        var primary_item_context = Core.Documents.Serialisation.StorageModelSerialiser.RouteContextStorageModelSerialiser.Serialise(route_context);

        if (is_stopping)
        {
            // Mark the batch state as being "kept" by setting the reason it is saved
            primary_item_context.HistoryRecord.Kept = true;
            primary_item_context.HistoryRecord.KeptReason = $"(Routing stopped)";
        }

        return route_context.BatchContext.BatchRepository.SaveState(primary_item_context);
    }

    private bool EnsureInboundRuleLimitNotExceeded(RouteChain route_chain)
    {
        // Sums rules over every route in the chain, enabled or not. Example: routes with 4 and 3
        // rules against a limit of 5 give 7 > 5, so routing aborts.
        var rule_count = route_chain.Sum(route => route.RoutingRules.Count);
        // The limit applies only when the licence covers inbound routing; otherwise any rule count
        // passes.
        if (_appContext.License.LicensedForInboundRouting && rule_count > _appContext.License.InboundRoutingLimit)
        {
            _eventNotifier.NotifyWarning(new Core.Common.Notifications.NotificationEvent($"The number of routing rule licences required ({rule_count}), exceeds your license count ({_appContext.License.InboundRoutingLimit})\nPlease remove the additional rules, or purchase more licenses", string.Empty));
            // Cancelling the fatal token stops other work watching it, and the false result ends
            // Execute.
            _serverContext.AbortFatalTokenSource.Cancel();
            return false;
        }
        return true;
    }
}
