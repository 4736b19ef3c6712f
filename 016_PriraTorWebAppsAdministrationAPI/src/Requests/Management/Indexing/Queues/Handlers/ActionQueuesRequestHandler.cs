/*
 * Handles a bulk request to resume, reopen, suspend or close indexing queues in two phases. First,
 * a guard for the chosen action checks each requested queue id against the read model. A guard
 * rejects a queue by throwing, and the caller swallows that exception, so the id is just left out.
 * Commands go through the mediator, one queue at a time, only if every requested id passed. A
 * failing command makes the response unsuccessful but does not stop the remaining queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using ItemStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.ItemStatus;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues.Handlers
{
    /// <summary>
    /// Success is false when the guards reject any queue, in which case no command is sent, or when
    /// any command throws.
    /// </summary>
    public class ActionQueuesRequestHandler : IRequestHandler<ActionQueuesRequest, ActionQueueResponse?>
    {
        /// <summary>
        /// Used only for the eligibility checks; state changes go through commands sent with the
        /// mediator.
        /// </summary>
        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;

        public ActionQueuesRequestHandler(IndexingReadContext readModel, IMediator mediator)
        {
            _readModel = readModel;
            _mediator = mediator;
        }

        public async Task<ActionQueueResponse?> Handle(ActionQueuesRequest request, CancellationToken cancellationToken)
        {
            // The empty catch below means a missing queue, a wrong status or a query error all
            // just leave the id out of this list.
            var guardedQueueIds = new List<Guid>();
            foreach (var queueId in request.QueueIds)
            {
                try
                {
                    var id = await GuardQueue(queueId, request.Action);
                    if (id.HasValue) guardedQueueIds.Add(id.Value);
                }
                catch { }
            }

            // All-or-nothing check. For example, three ids with action close where one queue is
            // already closed gives 2 against 3, so nothing is actioned. An unknown action makes
            // every guard return null, so any non-empty request fails here, while an empty id list
            // passes with Success true.
            if (guardedQueueIds.Count() != request.QueueIds.Count())
            {
                return new ActionQueueResponse
                {
                    Success = false,
                    Response = "Not all queues attempting to be actioned are eligible for the selected action."
                };
            }

            // Errors are recorded, not rethrown, so later queues are still attempted; commands
            // already sent stay applied.
            var failed = false;
            foreach (var id in guardedQueueIds)
            {
                try
                {
                    await ActionQueue(id, request.Action);
                }
                catch (Exception)
                {
                    failed = true;
                }
            }

            return new ActionQueueResponse
            {
                Success = !failed,
                Response = failed ? "The action couldn't be performed on one or more queues" : null
            };
        }

        private async Task ActionQueue(Guid id, string action)
        {
            // Action strings match exactly and case-sensitively; an unmatched action sends
            // nothing.
            switch (action)
            {
                case "resume":
                    await _mediator.Send(new ResumeQueueCommand(id));
                    break;
                case "reopen":
                    await _mediator.Send(new ReopenQueueCommand(id));
                    break;
                case "suspend":
                    await _mediator.Send(new SuspendQueueCommand(id));
                    break;
                case "close":
                    await _mediator.Send(new CloseQueueCommand(id));
                    break;
            }
        }

        private async Task<Guid?> GuardQueue(Guid id, string action)
        {
            // Returns null rather than throwing for an unknown action, which the caller counts as
            // an ineligible queue.
            return action switch
            {
                "resume" => await guardQueueResume(id),
                "reopen" => await guardQueueReopen(id),
                "suspend" => await guardQueueSuspend(id),
                "close" => await guardQueueClose(id),
                _ => null
            };
        }

        private async Task<Guid> guardQueueResume(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync(CancellationToken.None);

            if (queue == null) throw new InvalidOperationException();
            
            // Resume is allowed only from Suspended status.
            if (queue.Status != QueueStatus.Suspended)
                throw new InvalidOperationException("Queue is not open");

            return id;
        }

        private async Task<Guid> guardQueueReopen(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync(CancellationToken.None);

            if (queue == null) throw new InvalidOperationException();
            
            // Reopen needs a queue that is not already Open.
            if (queue.Status == QueueStatus.Open)
                throw new InvalidOperationException("Queue is already opened");

            // Only items not in Held status block the action, so a queue with no items, or only
            // Held ones, passes.
            var hasItems = await _readModel.Queues
                .Where(q => q.Id == id)
                .SelectMany(q => q.Items)
                .Where(dto => dto.Status != ItemStatus.Held)
                .AnyAsync(CancellationToken.None);

            if (hasItems) throw new InvalidOperationException("Queue still contains items");
            
            return id;
        }

        private async Task<Guid> guardQueueSuspend(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync(CancellationToken.None);

            if (queue == null) throw new InvalidOperationException();
            
            // Suspend is allowed only for an Open queue.
            if (queue.Status != QueueStatus.Open)
                throw new InvalidOperationException("Queue is not open");

            return id;
        }

        private async Task<Guid> guardQueueClose(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync(CancellationToken.None);

            if (queue == null) throw new InvalidOperationException();
            
            // Close accepts any status except Closed, with the same item check as reopen below.
            if (queue.Status == QueueStatus.Closed)
                throw new InvalidOperationException("Queue is already closed");

            var hasItems = await _readModel.Queues
                .Where(q => q.Id == id)
                .SelectMany(q => q.Items)
                .Where(dto => dto.Status != ItemStatus.Held)
                .AnyAsync(CancellationToken.None);

            if (hasItems) throw new InvalidOperationException("Queue still contains items");
            
            return id;
        }
    }
}
