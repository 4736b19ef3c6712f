/*
 * Event-sourced state machine that runs an item through a sequence of stages. Public commands
 * check Status and the current stage, then call Apply with an event. The handlers registered in
 * registerEvents update the state from those events. Each stage event goes to the last entry of
 * _stages, and only StageQueued adds an entry. Each stage must be queued, then started, then
 * succeeded, skipped, failed or cancelled, passing back the job id StartStage returned, before
 * Complete or Fail ends the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2
{
    public class ProcessorV2 : AggregateRoot<IDomainEvent>
    {
        public Guid QueueId { get; private set; }

        /// <summary>
        /// Calls this() first so that onStarted is already registered when Started is applied here.
        /// </summary>
        private ProcessorV2(Guid itemId, Guid actionId, Guid queueId, ProcessorV2Payload payload,
            string userId)
            : this()
        {
            // The fresh processor id carried by Started replaces the Id the parameterless
            // constructor generated.
            Apply(new Started(Guid.NewGuid(), actionId, itemId, payload, userId, queueId));
        }

        /// <summary>
        /// Stages in the order they were queued; the last entry is the current stage and receives
        /// every stage event after its StageQueued.
        /// </summary>
        private readonly List<ProcessorStageV2> _stages = new List<ProcessorStageV2>();

        /// <summary>
        /// Leaves Status at its default and ItemId empty until a Started event is applied; both Run
        /// and a bare instance get the same handlers from here.
        /// </summary>
        public ProcessorV2() : base(null)
        {
            Id = Guid.NewGuid();

            ItemId = Guid.Empty;

            EventVersion = 0;

            Version = 0;

            registerEvents();
        }

        private void registerEvents()
        {
            Handle<Started>(onStarted);

            Handle<Failed>(onFailed);

            Handle<Successful>(onCompleted);

            Handle<StageQueued>(onStageQueued);

            Handle<StageStarted>(onStageStarted);

            Handle<StageSuccessful>(onStageSuccessful);

            Handle<StageFailed>(onStageFailed);

            Handle<StageCancelled>(onStageCancelled);

            Handle<StageRetried>(onStageRetried);

            Handle<StageSkipped>(onStageSkipped);
        }

        private void onStageSkipped(StageSkipped e)
        {
            // Like the other stage handlers except onStageQueued, this relies on a stage having
            // been queued; Last() throws on an empty list.
            _stages.Last().Route(e);
        }

        private void onStageSuccessful(StageSuccessful e)
        {
            var stage = _stages.Last();

            // Metadata is added to the payload only with a non-empty stage name and at least one
            // metadata item; otherwise only the stage's own state changes.
            if (!string.IsNullOrEmpty(e.StageName) && e.Metadata != null && e.Metadata.Any())
            {
                Payload.Stages.Add(new CollectionMetadataItem(e.StageName, e.Metadata));
            }
            
            stage.Route(e);
        }

        private void onStageFailed(StageFailed e)
        {
            _stages.Last().Route(e);
        }

        private void onStageCancelled(StageCancelled e)
        {
            _stages.Last().Route(e);
        }

        private void onStageRetried(StageRetried e)
        {
            _stages.Last().Route(e);
        }

        private void onStageStarted(StageStarted e)
        {
            _stages.Last().Route(e);
        }

        private void onStageQueued(StageQueued e)
        {
            // This is the only place a stage is created; the StageQueued event carries its id and
            // order.
            var stage = new ProcessorStageV2();

            stage.Route(e);

            _stages.Add(stage);
        }

        private void onCompleted(Successful obj)
        {
            Status = Status.Successful;
        }

        private void onFailed(Failed e)
        {
            Status = Status.Failed;
        }

        private void onStarted(Started e)
        {
            Status = Status.Running;

            Id = e.ProcessorId;
            ActionId = e.ActionId;
            ItemId = e.ItemId;
            Payload = e.Payload;
            UserId = e.UserId;
            QueueId = e.QueueId;
        }

        public ProcessorV2Payload Payload { get; private set; }
        public Status Status { get; private set; }
        public Guid ItemId { get; private set; }
        public Guid ActionId { get; private set; }

        /// <summary>
        /// Stages sorts by Order while CurrentStage takes the last one queued; QueueStage numbers
        /// orders 1, 2, 3 in queue order, so both end on the same stage.
        /// </summary>
        public IEnumerable<ProcessorStageV2> Stages => _stages.OrderBy(s => s.Order);

        public ProcessorStageV2 CurrentStage => _stages.LastOrDefault();

        public string UserId { get; private set; }

        /// <summary>
        /// Factory for a new run; the returned processor is already Running because Started has
        /// been applied.
        /// </summary>
        public static ProcessorV2 Run(Guid itemId, Guid actionId, ProcessorV2Payload payload, string userId,
            Guid queueId)
        {
            return new ProcessorV2(itemId, actionId, queueId, payload, userId);
        }

        /// <summary>
        /// Allowed only while Running, and only when no stage was ever queued or the last stage is
        /// complete; indexed is passed on in the Successful event.
        /// </summary>
        public void Complete(bool indexed = false)
        {
            if (Status != Status.Running)
            {
                throw new InvalidOperationException("Cannot complete processor not currently running");
            }

            var currentStage = Stages.LastOrDefault();

            if (currentStage == null || currentStage.IsComplete)
            {
                Apply(new Successful(indexed, ActionId));
            }
            else
            {
                throw new InvalidOperationException("Cannot complete stage that is not successful");
            }
        }

        public void Fail()
        {
            if (Status != Status.Running)
            {
                throw new InvalidOperationException("Cannot fail non-running processor");
            }

            var currentStage = Stages.LastOrDefault();

            // A run with no stages can fail directly; otherwise the last stage must already be
            // faulted or cancelled.
            if (currentStage == null || currentStage.IsFaulted || currentStage.IsCancelled)
            {
                Apply(new Failed());
            }
            else
            {
                throw new InvalidOperationException("Current stage is not in failure state");
            }
        }

        public void QueueStage(Guid stageId)
        {
            if (Status != Status.Running)
            {
                throw new InvalidOperationException("Processor not in running state");
            }

            // The first stage gets order 1. A later stage needs the current one complete and its
            // NextStage equal to stageId. For example, if stage A (order 1) succeeded naming B as
            // next, QueueStage(B) queues B with order 2, and any other id throws.
            if (CurrentStage == null)
            {
                Apply(new StageQueued(stageId, 1));
            }
            else
            {
                if (CurrentStage.IsComplete)
                {
                    if (CurrentStage.NextStage != stageId)
                    {
                        throw new InvalidOperationException("Stage is not the next in the sequence");
                    }
                
                    Apply(new StageQueued(stageId, CurrentStage.Order + 1));
                }
                else
                {
                    throw new InvalidOperationException("Stage cannot be queued, as previous stage is not currently complete");
                }
            }
        }

        /// <summary>
        /// Moves the queued current stage to running under a new job id; the caller must keep it,
        /// because succeeding, skipping, failing and the two-argument cancel all reject any other
        /// job id.
        /// </summary>
        public Guid StartStage(Guid stageId)
        {
            if (CurrentStage == null)
            {
                throw new InvalidOperationException("No stage is currently running");
            }

            if (!CurrentStage.IsQueued)
            {
                throw new InvalidOperationException("Current stage is not currently queued waiting for start");
            }

            if (CurrentStage.StageId != stageId)
            {
                throw new InvalidOperationException("Stage requested does not match current queued stage");
            }

            var jobId = Guid.NewGuid();

            Apply(new StageStarted(stageId, jobId));

            return jobId;
        }

        /// <summary>
        /// Success without the indexed flag, optionally naming the next stage to queue.
        /// </summary>
        public void SucceedStage(Guid stageId, Guid jobId, Guid? nextStage = default,
            IMetadataCollection metadata = null, string stageName = null)
        {
            succeedStage(stageId, jobId, nextStage, false, metadata, stageName);
        }

        /// <summary>
        /// Success marked as indexed; this overload never passes a next stage.
        /// </summary>
        public void SucceedStage(Guid stageId, Guid jobId, bool indexed, IMetadataCollection metadata, string stageName = null)
        {
            succeedStage(stageId,jobId, default, indexed, metadata, stageName);
        }

        /// <summary>
        /// Shared by both overloads. The current stage must be running and must match both stageId
        /// and the job id from StartStage. metadata and stageName travel in the event, and
        /// onStageSuccessful adds them to the payload.
        /// </summary>
        private void succeedStage(Guid stageId, Guid jobId, Guid? nextStage = default, bool indexed = false, IMetadataCollection metadata = null, string stageName = null)
        {
            if (!CurrentStage.IsRunning)
            {
                throw new InvalidOperationException("Stage is not currently running");
            }

            if (CurrentStage.StageId != stageId)
            {
                throw new InvalidOperationException("Current stage does not match requested Id");
            }

            if (CurrentStage.CurrentJob.JobId != jobId)
            {
                throw new InvalidOperationException("Current stage job does not match requested Id");
            }

            if (indexed && nextStage.HasValue)
            {
                throw new InvalidOperationException("Stage has been marked as indexed, so cannot have a next stage in the sequence");
            }

            Apply(new StageSuccessful(stageId, jobId, nextStage, indexed, metadata, stageName));
        }

        /// <summary>
        /// Runs the same checks as succeeding a stage; nextStage goes into StageSkipped, and the
        /// current stage handles it.
        /// </summary>
        public void SkipStage(Guid requestStageId, Guid requestJobId, Guid? nextStage = default)
        {
            if (!CurrentStage.IsRunning)
            {
                throw new InvalidOperationException("Stage is not currently running");
            }

            if (CurrentStage.StageId != requestStageId)
            {
                throw new InvalidOperationException("Current stage does not match requested Id");
            }

            if (CurrentStage.CurrentJob.JobId != requestJobId)
            {
                throw new InvalidOperationException("Current stage job does not match requested Id");
            }

            Apply(new StageSkipped(requestStageId, requestJobId, nextStage));
        }

        /// <summary>
        /// Runs the same stage and job identity checks as succeedStage before StageFailed is
        /// applied.
        /// </summary>
        public void FailStage(Guid stageId, Guid jobId)
        {
            if (!CurrentStage.IsRunning)
            {
                throw new InvalidOperationException("Stage is not currently running");
            }

            if (CurrentStage.StageId != stageId)
            {
                throw new InvalidOperationException("Current stage does not match requested Id");
            }

            if (CurrentStage.CurrentJob.JobId != jobId)
            {
                throw new InvalidOperationException("Current stage job does not match requested Id");
            }

            Apply(new StageFailed(stageId, jobId));
        }

        /// <summary>
        /// Retry and fault both need a Running processor whose current stage is faulted or
        /// cancelled. CanCancel is true when Running with no stage yet, defers to the stage's own
        /// CanCancel otherwise, and is false whenever not Running.
        /// </summary>
        public bool CanRetry => Status == Status.Running && CurrentStage != null && (CurrentStage.IsFaulted || CurrentStage.IsCancelled);
        public bool CanCancel => Status == Status.Running ? CurrentStage?.CanCancel ?? true : false;
        public bool CanFault => Status == Status.Running && CurrentStage != null && (CurrentStage.IsCancelled || CurrentStage.IsFaulted);

        /// <summary>
        /// StageRetried is routed to the same last stage, so retrying creates no new stage and no
        /// new order.
        /// </summary>
        public void Retry()
        {
            if (!CanRetry)
            {
                throw new InvalidOperationException(
                    "Cannot retry stage, as it is not in a state that can be retried");
            }

            Apply(new StageRetried(CurrentStage.StageId));
        }

        /// <summary>
        /// Cancels a running job; the job id must match the one StartStage returned.
        /// </summary>
        public void CancelStage(Guid stageId, Guid jobId)
        {
            if (!CurrentStage.IsRunning)
            {
                throw new InvalidOperationException("Stage is not currently running");
            }

            if (CurrentStage.StageId != stageId)
            {
                throw new InvalidOperationException("Current stage does not match requested Id");
            }

            if (CurrentStage.CurrentJob.JobId != jobId)
            {
                throw new InvalidOperationException("Current stage job does not match requested Id");
            }

            Apply(new StageCancelled(stageId, jobId));
        }

        /// <summary>
        /// Cancels a stage that is queued but not started; there is no job yet, so the event
        /// carries an empty Guid.
        /// </summary>
        public void CancelStage(Guid stageId)
        {
            if (!CurrentStage.IsQueued)
            {
                throw new InvalidOperationException("Stage is not currently running");
            }

            if (CurrentStage.StageId != stageId)
            {
                throw new InvalidOperationException("Current stage does not match requested Id");
            }

            Apply(new StageCancelled(stageId, default));
        }
    }
}
