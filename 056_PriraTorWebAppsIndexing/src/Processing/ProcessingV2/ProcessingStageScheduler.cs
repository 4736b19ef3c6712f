/*
 * Runs processor stages in the background on a bounded number of parallel workers. Schedule builds
 * a request from the processor aggregate, its item and the page that owns the action, records the
 * request as waiting and posts it to a dataflow block. When a worker picks the request up, it
 * leaves the waiting map, and a mediator command starts the stage and returns a job id. The stage
 * then runs in a child container whose loggers also write to that job's log. The result, completed
 * with the next stage where one applies, is recorded through another mediator command.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using MediatR;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    public class ProcessingStageScheduler : IProcessingStageScheduler
    {
        private readonly IActionLocator _actionLocator;
        private readonly IJobLoggerFactory _jobLoggerFactory;
        private readonly ILogger _logger;
        private readonly IMediator _mediator;
        private readonly IPageManagementService _pageManagement;
        private readonly IRepository<IDomainEvent> _repository;
        /// <summary>
        /// At most the configured processor count of stages run at once, and further requests queue
        /// inside the block.
        /// </summary>
        private readonly ActionBlock<StageRequest> _runBlock;
        private readonly ConfigurationService _configurationService;
        /// <summary>
        /// A single token shared by every run and cancelled only by Shutdown, so there is no
        /// per-stage token.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly ILifetimeScope _lifetimeScope;
        /// <summary>
        /// Holds requests that have been posted but not yet picked up by a worker, keyed by
        /// processor, action and stage id, so that Cancel can reach them.
        /// </summary>
        private readonly ConcurrentDictionary<(Guid, Guid, Guid), StageRequest> _waiting = new();

        public ProcessingStageScheduler(IMediator mediator, ILogger<ProcessingStageScheduler> logger,
            IJobLoggerFactory jobLoggerFactory, IActionLocator actionLocator, IRepository<IDomainEvent> repository,
            IPageManagementService pageManagement, ConfigurationService configurationService,
            ILifetimeScope lifetimeScope)
        {
            _mediator = mediator;
            _logger = logger;
            _jobLoggerFactory = jobLoggerFactory;
            _actionLocator = actionLocator;
            _repository = repository;
            _pageManagement = pageManagement;
            _configurationService = configurationService;
            _lifetimeScope = lifetimeScope;

            // This value sizes the block once, so it stays fixed for the scheduler's lifetime.
            var processorCount = _configurationService.GetProcessorCount();
            _logger.LogInformation($"Processing has been configured to use {processorCount} threads");

            _runBlock = new ActionBlock<StageRequest>(request => runRequest(request, _cts.Token),
                new ExecutionDataflowBlockOptions {MaxDegreeOfParallelism = processorCount});
        }

        public Task Schedule(Guid processorId, Guid actionId, Guid stageId)
        {
            // The request is built before anything is recorded. A failure in getRequest, such as
            // no page owning the action, therefore throws straight out of Schedule with nothing
            // waiting or posted.
            var request = getRequest(processorId, actionId, stageId);
            // Scheduling the same triple again replaces the map entry, so Cancel then reaches only
            // the latest request.
            _waiting[(processorId, actionId, stageId)] = request;
            _runBlock.Post(request);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks a stage that is scheduled but not yet started so that it is dropped; a stage already
        /// running is stopped only by Shutdown's shared token.
        /// </summary>
        public Task Cancel(Guid processorId, Guid actionId, Guid stageId)
        {
            if (_waiting.TryRemove((processorId, actionId, stageId), out var request))
                request.Cancel();

            return Task.CompletedTask;
        }

        public Task Startup()
        {
            return Task.CompletedTask;
        }

        public async Task Shutdown()
        {
            // Cancelling stops the running stages; the waiting ones are dropped before they start, and the block,
            // completed, takes no more requests, so its completion follows once the running stages return.
            _cts.Cancel();
            foreach (var waiting in _waiting.Values)
                waiting.Cancel();
            _runBlock.Complete();
            await _runBlock.Completion;
        }

        private StageRequest getRequest(Guid processorId, Guid actionId, Guid stageId)
        {
            // Both reads are untracked, and the values the run needs are taken here and stored on
            // the request.
            var processor = _repository.GetNoTracking<ProcessorV2>(processorId);
            var item = _repository.GetNoTracking<Domain.Item.Item>(processor.ItemId);

            // The page is the first indexing page that lists an action with this id, and First
            // throws if no page does.
            var page = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .First(p => p.Actions.Any(a => a.Id == actionId));

            // A missing session id becomes Guid.Empty. FileId and QueueId come from the item, and
            // everything else comes from the processor.
            return new StageRequest(processorId, actionId, stageId)
            {
                Metadata = processor.Payload.Metadata,
                Frontends = processor.Payload.Frontends,
                Selection = processor.Payload.Selection,
                SessionId = processor.Payload.SessionId ?? Guid.Empty,
                UserId = processor.UserId,
                ItemId = processor.ItemId,
                FileId = item.FileId,
                PageId = page.Id,
                QueueId = item.QueueId,
                Stages = processor.Payload.Stages
            };
        }

        private async Task runRequest(StageRequest request, CancellationToken ct)
        {
            // Because the entry is removed first, a later Cancel finds nothing and cannot affect
            // this run. The flag check below catches a Cancel made before the removal.
            _waiting.TryRemove((request.ProcessorId, request.ActionId, request.StageId), out _);
            if (request.CancellationRequested)
            {
                _logger.LogInformation("Stage {stageId} of processor {processorId} was cancelled before it started", request.StageId, request.ProcessorId);
                return;
            }

            Guid jobId;
            try
            {
                // The start command returns the job id. If it throws, the stage is dropped with a
                // warning and no result is ever recorded for it.
                jobId = await startStage(request, ct);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to initiate stage execution, either due to processor state, or infrastructure failure");
                return;
            }

            // The child scope lives until this method returns, so job logging stays attached
            // through both execution and recording.
            using var scope = _lifetimeScope.BeginLifetimeScope(builder =>
            {
                AddJobLoggerProvider(builder, jobId);
            });

            // This logger comes from the job scope, so its output goes to Serilog and to the job's
            // own log.
            var logger = scope.Resolve<ILogger<ProcessingStageScheduler>>();
            var executorFactory = scope.Resolve<IExecutorFactory>();
            try
            {
                logger.LogInformation("Job {jobId} successfully started", jobId);
                await executeStage(request, jobId, executorFactory, logger, ct);
                logger.LogInformation("Job {jobId} completed", jobId);
            }
            catch (Exception e)
            {
                // Errors from executeStage, including a failed save of the result, stop here,
                // which lets the worker move on to the next request.
                logger.LogError(e, "Execution of job failed. Unable to set completion state");
            }
        }

        private void AddJobLoggerProvider(ContainerBuilder builder, Guid jobId)
        {
            // The false argument means disposing this provider does not dispose the global Serilog
            // logger.
            var serilogProvider = new Serilog.Extensions.Logging.SerilogLoggerProvider(Serilog.Log.Logger, false);
            var jobLoggerProvider = _jobLoggerFactory.ForJob(jobId); 
            builder.RegisterInstance(serilogProvider);
            builder.RegisterInstance(jobLoggerProvider);
            // Because the factory combines both providers and Logger<> is registered over it,
            // every ILogger<T> resolved in this scope writes to both.
            builder.RegisterInstance(new LoggerFactory(new ILoggerProvider[] { serilogProvider, jobLoggerProvider})).As<ILoggerFactory>();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
        }

        private async Task<ProcessorStageV2Result> runStage(Guid jobId, StageRequest stageRequest, IExecutorFactory
            executorFactory, ILogger jobLogger, CancellationToken cancellationToken)
        {
            var action = _actionLocator.For(stageRequest.ActionId);
            // The stage is matched by id within the action's current configuration.
            var stage = action.Stages.FirstOrDefault(s => s.Id == stageRequest.StageId);
            var worker = await executorFactory.For(stage);
            var context = await buildContext(jobId, stageRequest);
            
            jobLogger.LogInformation("-----Stage Info-----");
            jobLogger.LogInformation("Running for Page {0}", context.PageId);
            jobLogger.LogInformation("Stage Id: {0}", stage.Id);
            jobLogger.LogInformation("Stage Name: {0}", stage.Name);
            jobLogger.LogInformation("Stage Type: {0}", stage.GetType().Name);
            jobLogger.LogInformation("Stage Alias: {0}", stage.Alias);
            jobLogger.LogInformation("ItemId: {0}", context.ItemId);
            jobLogger.LogInformation("FileId: {0}", context.FileId);
            jobLogger.LogInformation("-----Beginning Execution-----");

            // The executor receives the shared token, so only Shutdown can cancel a stage that is
            // already running.
            return await worker.Execute(stage, context, cancellationToken);
        }

        /// <summary>
        /// Copies the request into the executor's context, adds the job id, and maps Selection to
        /// FileSelection.
        /// </summary>
        private async Task<ProcessorStageV2Context> buildContext(Guid jobId, StageRequest request)
        {
            return new ProcessorStageV2Context
            {
                JobId = jobId,
                FileId = request.FileId,
                StageId = request.StageId,
                ItemId = request.ItemId,
                UserId = request.UserId,
                SessionId = request.SessionId,
                FileSelection = request.Selection,
                ProcessorId = request.ProcessorId,
                Metadata = request.Metadata,
                Frontends = request.Frontends,
                Stages = request.Stages,
                ActionId = request.ActionId,
                PageId = request.PageId,
                QueueId = request.QueueId
            };
        }

        private async Task executeStage(StageRequest request, Guid jobId, IExecutorFactory
            executorFactory, ILogger logger, CancellationToken cancellationToken)
        {
            // Only the executor run is timed; the next-stage lookup and recording are not.
            var sw = new Stopwatch();

            ProcessorStageV2Result result;
            try
            {
                sw.Start();
                result = await runStage(jobId, request, executorFactory, logger, cancellationToken);
                sw.Stop();
            }
            catch (TaskCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                sw.Stop();
                logger.LogInformation("Job cancelled after {time}", sw.Elapsed.ToString("c"));
                result = new ProcessorStageV2Result
                {
                    Status = ResultStatus.Cancelled
                };
            }
            catch (Exception e)
            {
                sw.Stop();
                logger.LogWarning(e, "Job execution failed in {time}. Returning failure result", sw.Elapsed.ToString("c"));
                result = new ProcessorStageV2Result
                {
                    Status = ResultStatus.Failed
                };
            }

            // Metadata is serialized only when Debug logging is enabled and the result names its
            // stage and carries metadata.
            if (!string.IsNullOrEmpty(result.StageName) && result.Metadata != null &&
                result.Metadata.Any() &&
                logger.IsEnabled(LogLevel.Debug))
            {
                var metadataJson = Newtonsoft.Json.JsonConvert.SerializeObject(result.Metadata, Newtonsoft.Json.Formatting.None);
                logger.LogDebug("Stage {StageName} has returned a metadata payload of {metadataJson}", result.StageName,
                    metadataJson);
            }

            // A next stage is filled in for every result but a failure, and a NextStage the
            // executor already set is kept as it is.
            if (result.Status != ResultStatus.Failed)
            {
                try
                {
                    result.NextStage ??= getNextStage(request.ActionId, request.StageId, request.ProcessorId);
                }
                catch (Exception e)
                {
                    logger.LogWarning(e, "An error occured when attempting to get the next stage");
                    result.Status = ResultStatus.Failed;

                    // Don't throw, we want to let the processing system know that the job failed (thats what we're trying to do by getting next stage
                    // after all, so we dont want to mask that
                }
            }

            try
            {
                logger.LogDebug("Recording result \n{@result}", result);
                // Cancelled and Failed results are recorded as well. If recording throws, the
                // exception is rethrown to runRequest.
                await succeed(request, jobId, cancellationToken, result);
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Saving processor state failed.");
                throw;
            }
        }

        private bool isStageSupported(IProcessorStage stage)
        {
            switch (stage)
            {
                case ExportFileProcessorStage _ when _configurationService.IsAzureMode: return false; //Export isn't supported as an individual step in cloud mode
                default: return true;
            }
        }

        /// <summary>
        /// Returns the stage to run after the current one, or null to end the action.
        /// </summary>
        private Guid? getNextStage(Guid actionId, Guid stageId, Guid processorId)
        {
            var processor = _repository.GetNoTracking<ProcessorV2>(processorId);
            var actionConfig = _actionLocator.For(actionId);
            var currentStage = actionConfig.Stages.FirstOrDefault(s => s.Id == stageId);
            if (currentStage == null)
            {
                _logger.LogError("Cannot find current stage ({stageId}) for action ({actionId})", stageId, actionId);
                return null;
            }

            // An explicit NextStage in the configuration wins and is returned without any check
            // for Disabled or support.
            if (currentStage.NextStage != null) return currentStage.NextStage;

            if (currentStage.Cascade)
            {
                // Example: stages A, B, C and D, with B current and C disabled. The filter leaves
                // A, B and D; SkipWhile drops A and Skip(1) drops B, which gives D. If B itself is
                // disabled or unsupported, it is filtered out, SkipWhile consumes everything, and
                // the result is null.
                var nextStage = actionConfig
                    .Stages
                    .Where(s => isStageSupported(s) && !s.Disabled)
                    .SkipWhile(s => s.Id != stageId && isStageSupported(s))
                    .Skip(1)
                    .FirstOrDefault()
                    ?.Id;

                //This is an infrastructure failure - if we can't getNextStage, we have to fail, otherwise its a state inconsistency
                //and that should not happen
                if (processor.Stages.Any(s => s.StageId == nextStage)) throw new Exception("Next action stage has already previously ran. The action's stages may have been modified during processing");

                // A null here also ends the action, for example when the current stage was the
                // last enabled one.
                return nextStage;
            }

            // With neither NextStage nor Cascade set, the action ends after this stage.
            return null;
        }

        private async Task succeed(StageRequest request, Guid jobId, CancellationToken cancellationToken,
            ProcessorStageV2Result result)
        {
            await _mediator.Send(new SucceedProcessorStageV2Command(request.ProcessorId, request.StageId, jobId, result),
                cancellationToken);
        }

        private async Task<Guid> startStage(StageRequest stageRequest, CancellationToken ct)
        {
            return await _mediator.Send(new StartProcessorStageV2Command(stageRequest.ProcessorId, stageRequest.StageId), ct);
        }

        /// <summary>
        /// Holds everything a worker needs to run one stage, captured at Schedule time. The three
        /// constructor ids form its key in the waiting map.
        /// </summary>
        internal class StageRequest
        {
            public StageRequest(Guid processorId, Guid actionId, Guid stageId)
            {
                ProcessorId = processorId;
                ActionId = actionId;
                StageId = stageId;
            }

            public Guid ProcessorId { get; }
            public Guid StageId { get; }
            public Guid ActionId { get; }
            public Guid ItemId { get; set; }
            public Guid FileId { get; set; }
            public string UserId { get; set; }
            public IReadOnlyMetadataCollection Metadata { get; set; }
            public IReadOnlyMetadataCollection Frontends { get; set; }
            public IReadOnlyMetadataCollection Stages { get; set; }
            public Guid SessionId { get; set; }
            public FileSelection Selection { get; set; }
            public string PageId { get; set; }
            public Guid QueueId { get; set; }
            /// <summary>
            /// Set by the scheduler's Cancel while the request waits; a set request is dropped before
            /// its stage starts.
            /// </summary>
            public bool CancellationRequested { get; private set; }

            public void Cancel()
            {
                CancellationRequested = true;
            }
        }
    }
}
