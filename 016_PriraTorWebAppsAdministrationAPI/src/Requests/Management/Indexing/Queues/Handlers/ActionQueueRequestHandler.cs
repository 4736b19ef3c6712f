/*
 * Applies an administrator's state change to a single indexing queue. The action string picks one
 * of four guard methods, and each guard loads the queue from the read model and checks its status.
 * Only when the guard passes is the matching resume, reopen, suspend or close command sent through
 * the mediator. Guards refuse by throwing InvalidOperationException, which Handle does not catch,
 * so those errors reach the caller instead of becoming a failed response. A failed response is
 * built only when the action text matches none of the four cases.
 */
using System;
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
    public class ActionQueueRequestHandler : IRequestHandler<ActionQueueRequest, ActionQueueResponse>
    {
        private readonly IndexingReadContext _readModel;
        private readonly IMediator _mediator;

        public ActionQueueRequestHandler(IndexingReadContext readModel, IMediator mediator)
        {
            _readModel = readModel;
            _mediator = mediator;
        }

        public async Task<ActionQueueResponse> Handle(ActionQueueRequest request, CancellationToken cancellationToken)
        {
            Guid? queueId = null;

            // Matching is exact and case-sensitive, so "Resume" or "resume " falls through every
            // case and leaves queueId null.
            switch (request.Action)
            {
                case "resume":
                    queueId = await guardQueueResume(request.QueueId);
                    if (queueId is null)
                        break;
                    await _mediator.Send(new ResumeQueueCommand(queueId.Value), cancellationToken);
                    break;
                case "reopen":
                    queueId = await guardQueueReopen(request.QueueId);
                    if (queueId is null)
                        break;
                    await _mediator.Send(new ReopenQueueCommand(queueId.Value), cancellationToken);
                    break;
                case "suspend":
                    queueId = await guardQueueSuspend(request.QueueId);
                    if (queueId is null)
                        break;
                    await _mediator.Send(new SuspendQueueCommand(queueId.Value), cancellationToken);
                    break;
                case "close":
                    queueId = await guardQueueClose(request.QueueId);
                    if (queueId is not null)
                    {
                        await _mediator.Send(new CloseQueueCommand(queueId.Value), cancellationToken);
                    }
                    break;
            }

            // queueId stays null when no case matched; each guard either returns the id or throws,
            // so a matched action that reaches this point has already sent its command.
            if (queueId is null)
            {
                return new ActionQueueResponse()
                {
                    Response = "Unable to perform this action on this queue",
                    Success = false
                };
            }

            return new ActionQueueResponse()
            {
                Success = true
            };
        }

        /// <summary>
        /// Resume is allowed only from the Suspended status; a queue id that finds no row throws
        /// with no message.
        /// </summary>
        private async Task<Guid> guardQueueResume(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync();
            if (queue is null)
                throw new InvalidOperationException();
            if (queue.Status != QueueStatus.Suspended)
                throw new InvalidOperationException("Queue is not open");
            return id;
        }

        /// <summary>
        /// Reopen accepts any status other than Open, for example Suspended or Closed, and then
        /// applies the item check below.
        /// </summary>
        private async Task<Guid> guardQueueReopen(Guid id)
        {
            var queue = await _readModel.Queues
                .Where(q => q.Id == id)
                .FirstOrDefaultAsync();
            
            if (queue is null)
                throw new InvalidOperationException();
            if (queue.Status == QueueStatus.Open)
                throw new InvalidOperationException("Queue is already opened");

            // A second query looks at the queue's items: any item whose status is not Pending
            // blocks the action, so a queue holding only Pending items, or no items, passes.
            if (await _readModel.Queues
                    .Where(q => q.Id == id)
                    .SelectMany(q => q.Items)
                    .Where(dto => dto.Status != ItemStatus.Pending)
                    .AnyAsync())
                throw new InvalidOperationException("Queue still contains items");
            
            return id;
        }
        
        /// <summary>
        /// Suspend is allowed only while the queue is Open.
        /// </summary>
        private async Task<Guid> guardQueueSuspend(Guid id)
        {
            var queue = await _readModel.Queues
                    .Where(q => q.Id == id)
                    .FirstOrDefaultAsync();
            if (queue is null)
                throw new InvalidOperationException();
            if (queue.Status != QueueStatus.Open)
                throw new InvalidOperationException("Queue is not open");
            return id;
        }
        
        /// <summary>
        /// Close is refused when the queue is already Closed or still holds any item not in Pending
        /// status, using the same item check as reopen.
        /// </summary>
        private async Task<Guid> guardQueueClose(Guid id)
        {
            var queue = await _readModel.Queues
                    .Where(q => q.Id == id)
                    .FirstOrDefaultAsync();
            if (queue is null)
                throw new InvalidOperationException();
            if (queue.Status == QueueStatus.Closed)
                throw new InvalidOperationException("Queue is already closed");
            
            if (await _readModel.Queues
                    .Where(q => q.Id == id)
                    .SelectMany(q => q.Items)
                    .Where(dto => dto.Status != ItemStatus.Pending)
                    .AnyAsync())
                throw new InvalidOperationException("Queue still contains items");
            
            return id;
        }
    }
}
