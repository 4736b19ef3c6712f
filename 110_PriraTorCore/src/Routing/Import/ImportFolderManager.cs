/*
 * Reads the next input file for an import-folder route, stores it in a new local batch and hands
 * it on for rendering. Execute builds the route's import folder context on first use and keeps it
 * on the shared RouteContext, so later calls reuse its base folder and file enumerator. Each
 * attempt takes one file from the enumerator, gathers its companion files and stores it in a fresh
 * batch. The file then goes to the errors folder, is diverted as an oversized batch, or is
 * rendered. Files locked while storing go into a process-wide exclusion list that the enumerator's
 * filter consults, and the attempt is retried. When the folder yields nothing, enabled connector
 * profiles can download into it before one more read.
 */
using PriraTor.Documents;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Sdk.Serialisation;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Modes;
using PriraTor.Core.Modes.ImagingForms.ReadingForms;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Settings;
using PriraTor.Environment;
using PriraTor.IO;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using common_app_context = PriraTor.Core.Common.AppContext;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Contexts;

namespace PriraTor.Core.Routing.Import;

/// <summary>
/// Keeps no batch state of its own: the folder context, enumerator and current batch are all read
/// from and written to route_context.
/// </summary>
internal class ImportFolderManager(
    common_app_context app_context,
    IKfiGlobalsService kfi_global_variables,
    RouteContext route_context,
    ImportFolderOptions import_folder_options,
    IIntegrationEvents integration_events,
    ConnectorImportDocumentsServiceFactory import_documents_service_factory,
    IRouteEvents route_events,
    MediatR.IMediator mediator,
    IEventNotifier event_notifier,
    IItemProgressFactory item_progress_factory,
    IMemoryServices memory_services,
    ILogger logger)
{
    /// <summary>
    /// Static, so one exclusion list is shared by every manager in the process, and the filter of
    /// every enumerator this class builds consults the same entries.
    /// </summary>
    private static readonly ProblemImportFileManager _fileExclusionManager = new();

    public async Task<ImportFolderBatchResult> Execute(CancellationToken cancellation_token)
    {
        // Built only on first use: the base folder is the route's source path expanded through
        // RouteDefaultValues, then with route placeholders replaced.
        if (route_context.ImportFolderContext == null)
        {
            var workingfile_replacer = new RoutePlaceholderReplacerFactory(app_context, logger)
                .Create(route_context.Route);

            var defaults = new RouteDefaultValues(app_context);
            route_context.ImportFolderContext = new ImportFolderContext
            {
                BaseFolder = workingfile_replacer
                    .Replace(defaults.ExpandSourcePathOrDefault(route_context.Route.SourcePath), null, null)
            };
        }

        var import_folder_context = route_context.ImportFolderContext;

        var result = await GetBatchFromImportFolder(cancellation_token);
        if (import_folder_options.DownloadFromOtherSources)
        {
            // Only a successful read that produced no batch triggers a download; a failed read is
            // returned as it is.
            if (result.Success && result.BatchContext == null)
            {
                // no file found in the import folder, so now to ask downstream systems...
                var download_result = await DownloadFromOtherSources(route_context.Route, import_folder_context.BaseFolder, cancellation_token, memory_services);
                // Only a user cancel ends the run early, with success and no batch; an
                // unsuccessful download still falls through to the second read of the folder.
                if (download_result.UserCancelled)
                {
                    return new ImportFolderBatchResult() { Success = true };
                }

                result = await GetBatchFromImportFolder(cancellation_token);
            }
        }

        return result;
    }

    /// <summary>
    /// Retries until an attempt ends without ImportOfBatchSkipped. A skip is thrown only after the
    /// locked files were added to the exclusion list, so the enumerator's filter can pass over them
    /// on the next attempt.
    /// </summary>
    private async Task<ImportFolderBatchResult> GetBatchFromImportFolder(CancellationToken cancellation_token)
    {
        while (true)
        {
            // Retry if file is in use, but we need to avoid infinite loop, knowing that we will
            // try again second time around!
            try
            {
                return await AttemptToImportDocument(cancellation_token);
            }
            catch (ImportOfBatchSkipped)
            {
            }
        }
    }

    /// <summary>
    /// Handles at most one file per call. It returns the render result when a batch was built, a
    /// failed result when the folder could not be read, storing failed or the batch was diverted,
    /// and an empty successful result when no file was waiting.
    /// </summary>
    private async Task<ImportFolderBatchResult> AttemptToImportDocument(CancellationToken cancellation_token)
    {
        var import_file_result = GetFileFromImportFolder();

        if (import_file_result.Success)
        {
            // An empty list means no file was waiting, which falls through to the final return
            // with Success true.
            if (import_file_result.SourceDocuments?.Any() == true)
            {
                var primary_document = import_file_result.SourceDocuments.First();

                FindCompanionFilesResult? find_companions_result = null;
                // Companion, index and zone-exception files are found next to the primary file and
                // moved with it. This is skipped in the ImportToBatchesAndAssumeEmpty routing
                // mode.
                if (route_context.Route.RoutingType != RoutingModes.ImportToBatchesAndAssumeEmpty)
                {
                    find_companions_result = await new CompanionFilesSearch(
                        primary_document.SourceFile.SourceDetails.SourceLocation,
                        app_context.AppConfig.Kfis.ItemOrNullByUid(route_context.Route.Kfi.Uid),
                        CompanionFileAcquisitionStrategy.Move,
                        false,
                        route_context.Route.InputSource,
                        logger).Execute();

                    primary_document.CompanionFiles = find_companions_result.Files;
                    primary_document.IndexFile = find_companions_result.IndexFile;
                    primary_document.ZoneExceptionsFile = find_companions_result.ZoneExceptionsFile;
                }

                // A new batch and repository are made for every file, stored under Batches in the
                // common data folder; the repository is initialised for the batch before any
                // documents are stored in it.
                route_context.BatchContext = new BatchContext
                {
                    Batch = Batch.CreateNew(BatchSources.WorkingForm,
                            route_context.ImportFolderContext!.BaseFolder),
                    BatchRepository = new LocalBatchRepository(
                        PathUtil.Combine(app_context.CommonDataFolder, "Batches"), logger)
                };

                route_context.BatchContext.BatchRepository.Initialise(route_context.BatchContext.Batch);

                var store_result =
                    route_context.BatchContext.BatchRepository.StoreDocuments(route_context.BatchContext.Batch,
                        import_file_result.SourceDocuments);
                if (store_result.FileSystemResult == FileSystemResult.Success)
                {
                    // The result is null when the companion search was skipped, which does not
                    // equal false. A failed search is handled only after storing, so the new batch
                    // can be deleted once the source file has reached the errors folder.
                    if (find_companions_result?.Succeeded == false)
                    {
                        // There are no Documents to render,
                        var move_to_errors_folder_succeeded = ErrorsFolderExceptionHandler.MoveToErrorFolder(
                            app_context,
                            route_context,
                            primary_document.SourceFile,
                            null,
                            find_companions_result.ErrorMessage,
                            null,
                            new RoutePlaceholderReplacerFactory(app_context, logger).Create(route_context.Route),
                            logger);

                        if (move_to_errors_folder_succeeded)
                        {
                            DeleteLoadedBatch();
                        }

                        return new ImportFolderBatchResult { Success = false };
                    }

                    if (route_context.Route.LargeDocumentHandling.MoveLargeFiles)
                    {
                        // When files are diverted, that method deletes the batch and sets it to
                        // null, which is how the check below knows the whole batch was routed.
                        await MoveSourceDocumentsIfAnyAreLarge(import_file_result, cancellation_token);
                        if (route_context.BatchContext.Batch == null)
                        {
                            // we routed the entire batch, so don't render it into the Working Folder for User Review
                            return new ImportFolderBatchResult { Success = false };
                        }
                    }

                    route_context.BatchContext.Batch.PrimaryInputDocument = primary_document;

                    // A failure to save the batch state is only logged, and rendering goes ahead
                    // anyway.
                    try
                    {
                        SaveBatch();
                    }
                    catch (Exception ex)
                    {
                        logger.LogWarning("Failed to save batch before rendering");
                        logger.LogError("{ex}", ex);
                    }

                    // unaware of when to publish the end of the batch
                    // but published the next time when we see a new batch
                    _ = mediator.Publish(new BatchStartedNotification(route_context.Route.Name,
                        primary_document.SourceFile));

                    // The notification task above is discarded, so rendering starts without
                    // waiting for its handlers.
                    var result =
                        await new RenderAndEnhanceImportedDocuments(
                            app_context,
                         kfi_global_variables,
                         route_context,
                            integration_events,
                            route_events,
                            event_notifier,
                            item_progress_factory,
                            memory_services,
                            logger)
                            .Execute(import_file_result.SourceDocuments!, primary_document, cancellation_token);

                    return result;
                }

                // When storing failed but was rolled back, the batch is removed from the
                // repository before the failure is handled.
                if (store_result.RollbackCompleted)
                {
                    DeleteLoadedBatch();
                }

                switch (store_result.FileSystemResult)
                {
                    // A file in use is excluded for one minute and then becomes eligible again.
                    case FileSystemResult.InuseError:
                        {
                            // add the files here to the above-mentioned excludion list
                            _fileExclusionManager.AddFiles(TimeSpan.FromMinutes(1),
                                store_result.ProblemSourceFiles.ToArray());
                            throw new ImportOfBatchSkipped("File is inuse");
                        }
                    // TimeSpan.Zero makes ProblemImportFileManager store DateTime.MaxValue, so
                    // this file stays excluded for the life of the process.
                    case FileSystemResult.MutexAndSharingViolation:
                        {
                            // add the files here to the above-mentioned excludion list
                            _fileExclusionManager.AddFiles(TimeSpan.Zero,
                                store_result.ProblemSourceFiles.ToArray());
                            throw new ImportOfBatchSkipped("File has user-mapped section open");
                        }
                    default:
                        return new ImportFolderBatchResult { Success = false };
                }
            }
        }

        return new ImportFolderBatchResult { Success = import_file_result.Success };
    }

    /// <summary>
    /// Serialises the whole route context, including the new batch, and saves it through the
    /// repository; the caller ignores the result and catches any exception.
    /// </summary>
    private bool SaveBatch()
    {
        var starage_model = Core.Documents.Serialisation.StorageModelSerialiser.RouteContextStorageModelSerialiser.Serialise(route_context);

        // This uses the batch repo rather than the loader as this occurs prior to the loader being invoked
        return route_context.BatchContext!.BatchRepository.SaveState(starage_model);
    }

    private async Task MoveSourceDocumentsIfAnyAreLarge(
        ImportFolderResult import_file_result,
        CancellationToken cancellation_token)
    {
        var placeholder_replacer = new RoutePlaceholderReplacerFactory(app_context, logger).Create(route_context.Route);
        // The limit is set in KB and converted at 1024 bytes per KB, so a setting of 500 gives
        // 512000 bytes.
        var large_file_mover = new LargeFileQuery(1024L * route_context.Route.LargeDocumentHandling.MoveFilesLargerThanSizeInKB);
        // A missing file size counts as 0 bytes, so that document is never judged large.
        var large_files = import_file_result.SourceDocuments
            .Where(d => large_file_mover.FileSizeIsLarge(d.SourceFile.FileSize.GetValueOrDefault()))
            .ToArray();

        if (large_files.Any())
        {
            // Each message states both the file size and the limit twice, in decimal and in binary
            // units.
            var large_file_messages = large_files.Select(d =>
                $"The imported document '{d.SourceFile.SourceDetails.OriginalFileName}' has a size of {ByteFormatter.FormatValue(d.SourceFile.FileSize!.Value, ByteFormats.Decimal, "#,##0", "#,##0.0")} ({ByteFormatter.FormatValue(d.SourceFile.FileSize!.Value, ByteFormats.Binary, "#,##0", "#,##0.0")}) which is larger than the limit of {ByteFormatter.FormatValue(large_file_mover.MaxSizeInBytes, ByteFormats.Decimal, "#,##0", "#,##0.0")} ({ByteFormatter.FormatValue(large_file_mover.MaxSizeInBytes, ByteFormats.Binary, "#,##0", "#,##0.0")})").ToArray();

            foreach (var message in large_file_messages)
            {
                logger.LogInformation(message);
            }

            // Once any one document is large, every source document in the batch is diverted, not
            // only the large ones; for a rule, all messages are joined into one error text.
            switch (route_context.Route.LargeDocumentHandling.MoveLargeFilesTarget)
            {
                case MoveLargeFilesTarget.Folder:
                    MoveLargeFileSizeBatchToFolder([.. import_file_result.SourceDocuments]);
                    break;
                case MoveLargeFilesTarget.Rule:
                    var error_message = string.Join(", ", large_file_messages);
                    await RouteLargeFileSizeBatchToToRule([.. import_file_result.SourceDocuments], error_message, cancellation_token);
                    break;
                default:
                    throw new NotImplementedException("Unreachable Exception");
            }

            // Deleting also sets the batch to null, which tells AttemptToImportDocument to stop
            // before rendering.
            DeleteLoadedBatch();
        }
    }

    private async Task RouteLargeFileSizeBatchToToRule(InputDocument[] documents_to_move, string error_message, CancellationToken cancellation_token)
    {
        var large_file_router = new RouteLargeBatchToRule(
            app_context,
         kfi_global_variables,
         route_context,
            route_events,
            integration_events,
            event_notifier,
            item_progress_factory,
            memory_services,
            logger);

        await large_file_router.Route(documents_to_move, error_message, cancellation_token);
    }

    private void MoveLargeFileSizeBatchToFolder(InputDocument[] source_documents)
    {
        var router = new RouteLargeBatchToFolder(app_context,
            route_context.Route,
            logger);

        router.Route(source_documents);
    }

    /// <summary>
    /// Requires both the batch context and its batch to be set; the null batch left afterwards is
    /// what callers check after diverting.
    /// </summary>
    private void DeleteLoadedBatch()
    {
        route_context.BatchContext!.BatchRepository.Delete(route_context.BatchContext.Batch!.Guid);
        route_context.BatchContext.Batch = null;
    }

    /// <summary>
    /// Returns at most one document per call and removes it from the enumerator, so the next call
    /// moves on; a null enumerator from the factory gives a failed result.
    /// </summary>
    private ImportFolderResult GetFileFromImportFolder()
    {
        var route = route_context.Route;
        var import_folder_context = route_context.ImportFolderContext!;

        var is_first_loop = false;

        DirectoryUtil.Create(import_folder_context.BaseFolder, logger);

        // The enumerator and its exclusion filter are built once and kept on the context, so the
        // file list carries over between calls and is refreshed only when drained.
        if (import_folder_context.FileEnumerator == null)
        {
            var import_file_filter =
                new IgnoreProblemImportFileFilter(
                    _fileExclusionManager);

            import_folder_context.FileEnumerator =
                new FileEnumeratorFactory(app_context.AppConfig, route, logger, import_file_filter)
                    .Create(import_folder_context.BaseFolder);

            if (import_folder_context.FileEnumerator == null)
            {
                return new ImportFolderResult
                {
                    Success = false
                };
            }

            // ensure isn't empty
            import_folder_context.FileEnumerator.Refresh();
            // Marking the first loop makes a newly built enumerator return after one pass, even
            // when it found nothing.
            is_first_loop = true;
        }


        // always loop around to get the next find - empty folders push into the next folder
        while (true)
        {
            var next_file = import_folder_context.FileEnumerator.CurrentFilePath;

            // Files deleted since the last refresh are dropped from the enumerator until an
            // existing file or the end of the list is reached.
            while (next_file != null && !File.Exists(next_file))
            {
                logger.LogDebug("Skipping removed file " + next_file);
                import_folder_context.FileEnumerator.RemoveCurrentFile(false);
                next_file = import_folder_context.FileEnumerator.CurrentFilePath;
            }

            var source_documents = new List<InputDocument>();
            if (!string.IsNullOrEmpty(next_file))
            {
                var source_file = new InputDocument
                {
                    SourceFile = SourceFile.CreateNew(
                        new SourceDetailsFileSystem
                        {
                            OriginalLocation = next_file
                        },
                        PriraTor.Documents.FileSources.FilePath,
                        FileUtil.GetFileSize(next_file),
                        FileUtil.GetCreationDateTime(next_file)
                    )
                };

                source_documents.Add(source_file);
                import_folder_context.FileEnumerator.RemoveCurrentFile(false);
            }

            // Trace for a reused, drained enumerator: the first pass finds nothing with
            // is_first_loop false, so it refreshes and sets the flag. The second pass returns
            // either a new file or an empty successful result, so the loop runs at most twice.
            if (is_first_loop || source_documents.Any())
            {
                return new ImportFolderResult
                {
                    Success = true,
                    SourceDocuments = source_documents
                };
            }

            import_folder_context.FileEnumerator.Refresh();

            is_first_loop = true;
        }
        // loops round if empty batches were found
    }

    /// <summary>
    /// Execute reads only UserCancelled; on a cancel, Success keeps its default of false.
    /// </summary>
    internal class DownloadResult
    {
        public bool UserCancelled { get; set; }

        public bool Success { get; set; }
    }

    /// <summary>
    /// Runs the route's connector profiles in their configured order, each downloading into the
    /// base import folder, and stops at the first that is cancelled or unsuccessful.
    /// </summary>
    private async Task<DownloadResult> DownloadFromOtherSources(RouteConfiguration route, string base_import_folder, CancellationToken cancellation_token,
        IMemoryServices memory_services)
    {
        try
        {
            memory_services.LogDiagnostics();
            if (route.ImportFolderConnectorProfiles.Any())
            {
                var import_service = import_documents_service_factory.Create();
                // The index also counts disabled profiles, so the logged index matches the
                // profile's position in the route configuration.
                var profile_index = -1;
                foreach (var profile in route.ImportFolderConnectorProfiles)
                {
                    // Cancellation is checked before each profile, and the resulting exception is
                    // reported as a user cancel in the catch below.
                    cancellation_token.ThrowIfCancellationRequested();
                    profile_index++;

                    if (profile.Enabled)
                    {
                        logger.LogInformation($"Processing import folder connector profile: Name='{profile.Name}', Index={profile_index}");

                        var import_operation_result = await import_service.ImportDocuments(profile, base_import_folder, cancellation_token);

                        switch (import_operation_result.Result)
                        {
                            case ActionProviderResult.Successful:
                                break;
                            case ActionProviderResult.Cancelled:
                                return new DownloadResult
                                {
                                    Success = false,
                                    UserCancelled = true
                                };
                            case ActionProviderResult.Unsuccessful:
                            default:
                                return new DownloadResult
                                {
                                    Success = false
                                };
                        }
                    }
                }
            }

            return new DownloadResult
            {
                Success = true
            };
        }
        catch (OperationCanceledException)
        {
            // Any OperationCanceledException, whether from the token or from a connector, is
            // reported as a user cancel.
            logger.LogInformation("Cancelled DownloadFromOtherSources");

            return new DownloadResult
            {
                UserCancelled = true
            };
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return new DownloadResult
            {
                Success = false
            };
        }
        finally
        {
            // Unused memory is freed however the download ends, after the diagnostics logged at
            // the start.
            memory_services.FreeUnusedMemory();
        }
    }
}
