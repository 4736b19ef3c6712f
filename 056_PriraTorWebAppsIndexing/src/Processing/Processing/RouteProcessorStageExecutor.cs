/*
 * Routes an item to a queue named in the payload metadata. Execute reads the target queue id and
 * optional comments from the metadata, logs the target and sends a RouteItemCommand through
 * MediatR with the requesting user and the cancellation token, so the move itself is done by the
 * command's handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using MediatR;
using Serilog;
using PriraTor.WebApps.Indexing.Processing.Processor;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    internal class RouteProcessorStageExecutor : IProcessorStageExecutor<RouteProcessorStage>
    {
        private readonly IMediator _mediator;
        
        private readonly ILogger
            _logger =
                Log.ForContext<
                    RouteProcessorStageExecutor>();

        public RouteProcessorStageExecutor(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <inheritdoc />
        public async Task<ProcessorStageResult> Execute(ProcessorStageContext context,
            CancellationToken cancellationToken)
        {
            //Find target
            var target = new RouteTarget
            {
                QueueId = getTarget(context),
                Comments = (context.Payload.Metadata["route.comments"] as SingleMetadataItem)?.Value
            };

            // The {@target} token makes Serilog log the target's properties; Comments is null when
            // the "route.comments" value is not a SingleMetadataItem.
            _logger.Information("Routing document to {@target}", target);

            //Route
            await route(target, context, cancellationToken);

            return new ProcessorStageResult
            {
                Id = context.Stage.Id,
                State = StageStatus.Success
            };
        }

        private async Task route(RouteTarget target, ProcessorStageContext stage,
            CancellationToken cancellationToken)
        {
            await _mediator.Send(new RouteItemCommand(stage.ItemId, target.QueueId)
            {
                UserId = stage.Payload.User,
                Comments = target.Comments
            }, cancellationToken);
        }

        private Guid getTarget(ProcessorStageContext context)
        {
            //Find selected Target
            var targetId = (context.Payload.Metadata["route.targetQueue"] as SingleMetadataItem)?.Value;

            // If the value is absent or is not a SingleMetadataItem, an InvalidOperationException
            // is thrown; a string that is not a valid GUID makes the Guid constructor throw
            // FormatException.
            return new Guid(targetId ?? throw new InvalidOperationException());
        }

        public RouteProcessorStage Stage { get; }

        /// <inheritdoc />
        public bool Rollback(ProcessorStageContext context)
        {
            //No rollback function for this
            return true;
        }
    }
}
