/*
 * Queues pre-processing stage requests and runs them with bounded parallelism, each one in its own
 * logging scope, then records how it ended. Notify posts a request into a dataflow ActionBlock.
 * Each request then flows through runRequest, startStage, executeStage, runStage and buildContext,
 * and the result goes out as a FinishStageCommand. Per-job cancellation sources live in a
 * concurrent dictionary keyed by job id: they are created when execution begins, removed and
 * disposed when it ends, and cancelled through CancelJob. A stage that completed for a file is
 * remembered in that file's "preprocessing.stages" metadata, so later runs of the same stage on
 * that file are skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Polly;
using Serilog.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing
{
    public class LocalExecutionCoordinator : IStageExecutionCoordinator
    {
        private readonly ILifetimeScope _context;
        /// <summary>
        /// Single work queue. The block invokes runRequest for each posted request, with at most
        /// the configured number of requests running at once.
        /// </summary>
        private readonly ActionBlock<StageRequest> _runBlock;
        private readonly ILogger<LocalExecutionCoordinator> _logger;
        private readonly IJobLoggerFactory _jobLoggerFactory;
        private readonly IPageManagementService _pageManagement;
        private readonly IFileStorageRepository _fileManagement;
        private readonly IStageResolverHelper _stageLocator;
        private readonly ILifetimeScope _lifetimeScope;
        /// <summary>
        /// Static, so the value is shared by every instance and is overwritten by each constructor
        /// call; all instances send commands through the most recently injected mediator.
        /// </summary>
        private static IMediator _mediator;

        /// <summary>
        /// An entry exists for a job only while executeStage is running it: getCt adds it and
        /// clearCancellationSource removes it. CancelJob can only reach jobs whose entry exists.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, CancellationTokenSource> _cancellation =
            new ConcurrentDictionary<Guid, CancellationTokenSource>();

        public LocalExecutionCoordinator(
            ILifetimeScope context,
            IJobLoggerFactory jobLoggerFactory,
            IPageManagementService pageManagement,
            IMediator mediator,
            IConfiguration configuration,
            IFileStorageRepository fileManagement,
            IStageResolverHelper stageLocator,
            ILogger<LocalExecutionCoordinator> logger,
            ILifetimeScope lifetimeScope,
            ConfigurationService configurationService)
        {
            _context = context;
            _jobLoggerFactory = jobLoggerFactory;
            _pageManagement = pageManagement;
            _mediator = mediator;
            _logger = logger;
            var threads = configurationService.GetPreProcessorCount();
            _logger.LogInformation($"Pre-processing has been configured to use {threads} threads");
            // CancellationToken.None is passed, so a running stage can only be cancelled through
            // its per-job source. An exception escaping the delegate would fault the ActionBlock
            // and stop it accepting work, so failures are caught inside runRequest.
            _runBlock = new ActionBlock<StageRequest>(request => runRequest(request, CancellationToken.None),
                new ExecutionDataflowBlockOptions{MaxDegreeOfParallelism = threads});
            _fileManagement = fileManagement;
            _stageLocator = stageLocator;
            _lifetimeScope = lifetimeScope;
        }

        /// <summary>
        /// Starts the job to obtain its id; if starting fails, the request is logged and dropped.
        /// Otherwise it resolves a stage executor inside a per-job logging scope and hands off to
        /// executeStage. Execution and recording errors are logged here rather than rethrown.
        /// </summary>
        private async Task runRequest(StageRequest request, CancellationToken ct)
        {
            Guid jobId;
            try
            {
                jobId = await startStage(request, ct);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e,"Failed to initiate stage execution, either due to processor state, or infrastructure failure");
                return;
            }

            // The child scope registers job-specific logger providers, so every ILogger<T>
            // resolved from it writes to both the global log and this job's log. The scope is
            // disposed when the method returns.
            using var scope = _lifetimeScope.BeginLifetimeScope(builder =>
            {
                AddJobLoggerProvider(builder, jobId);
            });

            var logger = scope.Resolve<ILogger<LocalExecutionCoordinator>>();
            var workerFactory = scope.Resolve<IPreProcessorStageExecutorFactory>();

            try
            {
                logger.LogInformation("Job Id {0} successfully started", jobId);
                // The executor is created for the requested stage and receives the job-scoped
                // logger, so its output lands in the job log.
                var worker = await workerFactory.For(request.StageId, logger);

                logger.LogInformation("Resolved worker for job {0}", jobId);

                await executeStage(request, jobId, logger, worker, ct);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Execution of job failed. Unable to set completion state");
            }
        }

        /// <summary>
        /// Overrides logging registrations for one child scope. The job log uses Debug when the
        /// coordinator's own logger has Debug enabled, and Information otherwise. The open generic
        /// Logger&lt;&gt; registration makes ILogger&lt;T&gt; resolve through the combined
        /// LoggerFactory.
        /// </summary>
        private void AddJobLoggerProvider(ContainerBuilder builder, Guid jobId)
        {
            // Passing false keeps the shared Serilog.Log.Logger from being disposed when this
            // provider is disposed with the scope.
            var globalLogsProvider = new SerilogLoggerProvider(Serilog.Log.Logger, false);
            var llvl = _logger.IsEnabled(LogLevel.Debug) ? LogLevel.Debug : LogLevel.Information;
            var jobLoggerProvider = _jobLoggerFactory.ForJob(jobId, llvl);

            ILoggerProvider[] array = new ILoggerProvider[2] { globalLogsProvider, jobLoggerProvider };
            builder.RegisterInstance(globalLogsProvider);
            builder.RegisterInstance(jobLoggerProvider);
            builder.RegisterInstance(new LoggerFactory(array)).As<ILoggerFactory>();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
        }

        /// <summary>
        /// Turns the stage outcome into a PreProcessorJobResult and sends it as a
        /// FinishStageCommand. Skip is checked before error, and error before success. An external
        /// stage that did not split returns early without sending anything, which leaves the job
        /// for the external service to complete.
        /// </summary>
        private async Task executeStage(StageRequest request, Guid jobId, ILogger logger, IPreProcessorStageExecutor worker, CancellationToken ct)
        {
            var ctoken = getCt(jobId);

            // The linked token is cancelled by either CancelJob or the caller's token; here the
            // caller's token is always None.
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(ctoken, ct);

            var stopwatch = new Stopwatch();

            PreProcessorJobResult result;
            try
            {
                stopwatch.Start();
                var executionResult = await runStage(jobId, request, logger, worker, linkedCts.Token);
                stopwatch.Stop();

                if (executionResult.IsSkip)
                {
                    result = new PreProcessorJobResult
                    {
                        Status = JobResultStatus.Skipped,
                        JobId = jobId,
                        StageId = request.StageId,
                        NextStage = executionResult.NextStage,
                        Split = executionResult.Splits,
                        Indexed = executionResult.IsIndexed
                    };
                }
                else if (executionResult.IsError)
                {
                    result = new PreProcessorJobResult
                    {
                        Status = JobResultStatus.Failure,
                        JobId = jobId,
                        StageId = request.StageId,
                        NextStage = null,
                        Split = executionResult.Splits
                    };
                }
                else if (!executionResult.External | executionResult.Splits)
                {
                    logger.LogInformation("Job successfully executed in {time}", stopwatch.Elapsed.ToString("c"));
                    
                    result = new PreProcessorJobResult
                    {
                        Status = JobResultStatus.Success,
                        JobId = jobId,
                        StageId = request.StageId,
                        NextStage = executionResult.NextStage,
                        Split = executionResult.Splits,
                        Indexed = executionResult.IsIndexed,
                        ActionId = executionResult.ActionId,
                        RouteQueueId = executionResult.RouteQueueId
                    };
                }
                else
                {
                    logger.LogInformation("Job executed in {time} and awaiting for external service to return", stopwatch.Elapsed.ToString("c"));
                    return;
                }
            }
            catch (TaskCanceledException) when(linkedCts.IsCancellationRequested)
            {
                stopwatch.Stop();
                logger.LogInformation("Job cancelled after {time}", stopwatch.Elapsed.ToString("c"));
                // The cancelled result carries Guid.Empty as its stage id and sets no next stage.
                result = new PreProcessorJobResult
                {
                    Status = JobResultStatus.Cancelled,
                    StageId = Guid.Empty,
                    JobId = jobId
                };
            }
            catch (Exception e)
            {
                stopwatch.Stop();

                logger.LogWarning(e,"Job execution failed in {time}. Returning failure result", stopwatch.Elapsed.ToString("c"));

                result = new PreProcessorJobResult
                {
                    Status = JobResultStatus.Failure,
                    StageId = request.StageId,
                    JobId = jobId
                };
            }
            finally
            {
                // Runs on every path, including the early return for external work. After this,
                // CancelJob no longer affects the job.
                clearCancellationSource(jobId);
            }

            try
            {
                logger.LogDebug("Recording result \n{@result}", result);
                // The caller's token is used here, not the linked one, so a cancelled job can
                // still record its Cancelled result. A failure is rethrown and then logged by
                // runRequest.
                await _mediator.Send(new FinishStageCommand(request.ProcessorId, result), ct);
            }
            catch (Exception e)
            {
                logger.LogWarning(e,"Saving processor state failed.");
                throw;
            }
        }

        /// <summary>
        /// TryRemove guarantees that only one caller gets the source and disposes it; an unknown
        /// job id is a no-op.
        /// </summary>
        private void clearCancellationSource(Guid jobId)
        {
            if(!_cancellation.TryRemove(jobId, out var cts)) return;
            cts.Dispose();
        }

        /// <summary>
        /// Adds a fresh source for the job, or reuses one if it is already present.
        /// </summary>
        private CancellationToken getCt(Guid jobId) =>
            _cancellation.GetOrAdd(jobId, _ => new CancellationTokenSource())?.Token ?? CancellationToken.None;

        /// <summary>
        /// Builds the context, logs what will run, and skips the stage when the file's metadata
        /// shows it already ran. Otherwise it executes the worker. A successful run is recorded in
        /// metadata. Errors on stages marked SkipOnFailure are converted into skips that move on to
        /// the stage GetNextStage returns.
        /// </summary>
        private async Task<PreProcessorStageExecutionResult> runStage(Guid jobId, StageRequest stageRequest,
            ILogger logger,
            IPreProcessorStageExecutor worker, CancellationToken ct)
        {
            var context = await buildContext(jobId, stageRequest, logger, ct);

            logger.LogInformation("-----Stage Info-----");
            logger.LogInformation("Running for Page {0} - {1}", context.Page?.Id, context.Page?.Name);
            logger.LogInformation("Stage Id: {0}", context.Stage?.Id);
            logger.LogInformation("Stage Name: {0}", context.Stage?.Name);
            logger.LogInformation("Stage Type: {0}", context.Stage?.GetType().Name);
            logger.LogInformation("Stage Alias: {0}", context.Stage?.ShortName);
            logger.LogInformation("ItemId: {0}", context.ItemId);
            logger.LogInformation("FileId: {0}", context.FileId);
            logger.LogInformation("Skip on failure: {0}", context.Stage?.SkipOnFailure);
            logger.LogInformation("-----Beginning Execution-----");

            // When ShortName is null or empty, the check returns false and addStageMetadata writes
            // nothing, so such stages run on every request.
            if (await checkStageMetadata(context.FileId, context.Stage.ShortName, logger))
            {
                logger.LogInformation($"Skipping stage {context.StageId} for job {jobId} as it has already been ran");
                return new PreProcessorStageExecutionResult(context.JobId)
                {
                    External = false,
                    IsError = false,
                    IsIndexed = false,
                    IsSkip = true,
                    NextStage = _stageLocator.GetNextStage(context, true),
                    Splits = false
                };
            }
            try
            {
                var result = await worker.Execute(context, context.Stage, ct);

                // Only a result that is neither skipped nor an error is recorded, so failed or
                // skipped stages run again on a later request.
                if (!result.IsSkip && !result.IsError)
                {
                    await addStageMetadata(context.FileId, context.Stage.ShortName, logger);
                }

                //logic for getting result to combine with stage skip setting
                if (result.IsError && context.Stage.SkipOnFailure)
                {
                    logger.LogInformation("Stage has failed but is set to skip on failure. Continuing");
                    return new PreProcessorStageExecutionResult(context.JobId)
                    {
                        IsError = false,
                        IsSkip = true,
                        NextStage = _stageLocator.GetNextStage(context, true)
                    };
                }

                return result;
            }
            catch (Exception e)
            {
                // A thrown exception propagates unless the stage has SkipOnFailure. Condition and
                // condition-end stages rethrow even with SkipOnFailure. An error result from them,
                // as opposed to an exception, is still converted above.
                if (!context.Stage.SkipOnFailure) throw;
                if (context.Stage is ConditionStage || context.Stage is ConditionEndStage) throw;

                logger.LogError(e, "Stage has failed but is set to skip on failure. Continuing");
                return new PreProcessorStageExecutionResult(context.JobId)
                {
                    IsError = false,
                    IsSkip = true,
                    NextStage = _stageLocator.GetNextStage(context, true)
                };
            }
        }

        /// <summary>
        /// Adds the stage name to the file's "preprocessing.stages" collection, then commits. There
        /// are three cases. If the entry is absent, a new collection is merged in. If it is already
        /// a collection, the name is added unless present, and the entry is removed and re-added.
        /// If the entry has any other form, it is replaced by a collection holding only this stage.
        /// </summary>
        private async Task addStageMetadata(Guid fileId, string stageName, ILogger logger)
        {
            if (string.IsNullOrEmpty(stageName))
            {
                return;
            }

            var files = await _fileManagement.Get(new Guid[] { fileId }, FileDetailInclusions.All, default(CancellationToken));
            var file = files.FirstOrDefault();
            var existingMetadata = file.Metadata.FirstOrDefault(y => y.Id == "preprocessing.stages");
            if (existingMetadata == null)
            {
                logger.LogDebug($"Adding stage {stageName} to metadata for file id {fileId}");
                var metadataCollection = new PriraTor.WebApps.Metadata.Values.MetadataCollection
                {
                    new PriraTor.WebApps.Metadata.Values.CollectionMetadataItem("preprocessing.stages", new List<PriraTor.WebApps.Metadata.IMetaDataItem>
                        { new PriraTor.WebApps.Metadata.Values.SingleMetadataItem(stageName) })
                };
                file.Metadata.Merge(metadataCollection);
            }
            else
            {
                if (existingMetadata is PriraTor.WebApps.Metadata.Values.CollectionMetadataItem existingMetadataCollection)
                {
                    logger.LogDebug(
                        $"Adding stage {stageName} to existing preprocessing.stages metadata for file id {fileId}");
                    // Keeps names unique. For example, with a collection of [ocr] and stageName
                    // "ocr", nothing changes, but Commit below still runs.
                    if (!existingMetadataCollection.Any(y => y.Id == stageName))
                    {
                        existingMetadataCollection.Add(new PriraTor.WebApps.Metadata.Values.SingleMetadataItem(stageName));
                        file.Metadata.Remove("preprocessing.stages");
                        file.Metadata.Add(existingMetadataCollection);
                    }
                }
                else
                {
                    logger.LogDebug(
                        $"Removing existing preprocessing.stages metadata as its format is unsupported. Adding stage {stageName} to metadata for file id {fileId}");
                    file.Metadata.Remove("preprocessing.stages");
                    var metadataItem = new PriraTor.WebApps.Metadata.Values.CollectionMetadataItem("preprocessing.stages",
                        new List<PriraTor.WebApps.Metadata.IMetaDataItem>
                            { new PriraTor.WebApps.Metadata.Values.SingleMetadataItem(stageName) });
                    file.Metadata.Add(metadataItem);
                }
            }

            // Persists the metadata change made above.
            await _fileManagement.Commit();
        }
        
        /// <summary>
        /// Returns true only when the "preprocessing.stages" entry is a collection containing an
        /// item whose Id equals the stage name. A missing entry, an entry of another form, or an
        /// empty name all return false.
        /// </summary>
        private async Task<bool> checkStageMetadata(Guid fileId, string stageName, ILogger logger)
        {
            if (string.IsNullOrEmpty(stageName))
            {
                return false;
            }

            var files = await _fileManagement.Get(new Guid[] {fileId}, true);
            var file = files.FirstOrDefault();
            var existingMetadata = file.Metadata.FirstOrDefault(y => y.Id == "preprocessing.stages");
            if (existingMetadata != null)
            {
                if (existingMetadata is PriraTor.WebApps.Metadata.Values.CollectionMetadataItem existingMetadataCollection && existingMetadataCollection.Any(y => y.Id == stageName))
                {
                    logger.LogDebug(
                        $"Found executed stage {stageName} for file id {fileId}. Skipping stage");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the job with its stage, pre-processor, item and file from the read model. It polls
        /// while the query returns null, with an overall 30-second limit. It then finds the
        /// indexing page that owns the job's stage and builds the execution context from these
        /// pieces.
        /// </summary>
        private async Task<PreProcessorStageContext> buildContext(Guid jobId,
            StageRequest stageRequest,
            ILogger logger, CancellationToken cancellationToken)
        {
            using var scope = _context.BeginLifetimeScope();
            using var read = scope.Resolve<IndexingReadContext>();

            PreProcessorJobDto job;
            try
            {
                // The outer timeout cancels timeoutToken after 30 seconds; that token flows into
                // the retry loop and the query. The inner policy retries only on a null result,
                // waiting 100 ms times the attempt number. For example, after four misses it has
                // waited 100+200+300+400 = 1000 ms.
                job = await Policy
                    .TimeoutAsync(() => TimeSpan.FromSeconds(30),
                        (context, span, failed) =>
                        {
                            logger.LogWarning("Stage was not found in time on the read context. Failing execution...");
                            return failed;
                        })
                    .ExecuteAsync(async timeoutToken =>
                    {
                        var policy = Policy.HandleResult<PreProcessorJobDto>(dto => dto == null);

                        return await policy
                            .WaitAndRetryForeverAsync(i => TimeSpan.FromMilliseconds(100 * i),
                                (result, i, span) =>
                                {
                                    logger.LogDebug("Failed to find Job {jobId} on read. Attempt {attempt}, Waiting {delay} before retry",  jobId, i, span);
                                })
                            .ExecuteAsync(async retryToken =>
                                await read.Jobs.AsNoTracking().Include(dto => dto.Stage).ThenInclude(dto => dto.PreProcessor)
                                    .ThenInclude(dto => dto.Item).ThenInclude(dto => dto.File)
                                    .FirstOrDefaultAsync(dto => dto.Id == jobId,
                                        retryToken), timeoutToken);
                    }, cancellationToken);
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Failed to find parent job {jobId} to build context", jobId);
                // Any failure, including a genuine query error, is reported as a TimeoutException
                // that wraps the original exception.
                throw new TimeoutException("Failed to find parent job",e);
            }

            var item = job.Stage.PreProcessor.Item;
            // Picks the first indexing page whose PreProcessors include the job's stage id; the
            // stage definition is then looked up on that page.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                .Where(p => p.PreProcessors.Any(stage => stage.Id == job.Stage.StageId)).FirstOrDefault();
            var stage = page.PreProcessors.FirstOrDefault(stage => stage.Id == job.Stage.StageId);

            // The stage definition comes from the job's stored stage id, while the context's
            // StageId property is taken from the request.
            return new PreProcessorStageContext(jobId, item.Id, stage, item.File.Id, page)
                {StageId = stageRequest.StageId, JobId = jobId};
        }

        /// <summary>
        /// Cancels the job's source only if one is registered at that moment; otherwise it does
        /// nothing. It completes synchronously either way.
        /// </summary>
        public Task CancelJob(Guid jobId)
        {
            if (_cancellation.TryGetValue(jobId, out var cts))
            {
                cts.Cancel();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The start command returns the id of the newly created job, which names the per-job
        /// logger and cancellation source.
        /// </summary>
        private async Task<Guid> startStage(StageRequest stageRequest, CancellationToken ct) =>
            await _mediator.Send(new StartPreProcessorStageCommand(stageRequest.ProcessorId, stageRequest.StageId),
                ct);

        /// <summary>
        /// Queues the request and returns at once, without waiting for processing. The bool result
        /// of Post is ignored.
        /// </summary>
        public Task Notify(Guid processorId, Guid configurationId)
        {
            _runBlock.Post(new StageRequest(processorId, configurationId));
            return Task.CompletedTask;
        }
    }
}
