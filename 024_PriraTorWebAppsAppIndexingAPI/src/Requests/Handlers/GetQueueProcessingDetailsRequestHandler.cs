/*
 * Answers a MediatR request for one queue's processing summary from the ProcessorsV2 rows of the
 * indexing read context. Handle runs two count queries, both limited to the queue and to Running
 * status, and returns them as a ProcessingSummary.
 */
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.App.Indexing.API.Models;
using ProcessorV2Status = PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status;
using ProcessorV2StageStatus = PriraTor.WebApps.Indexing.Domain.ProcessorV2.StageStatus;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class GetQueueProcessingDetailsRequestHandler : IRequestHandler<GetQueueProcessingDetailsRequest, ProcessingSummary>
    {
        private readonly IndexingReadContext _readModel;

        public GetQueueProcessingDetailsRequestHandler(IndexingReadContext readModel)
        {
            _readModel = readModel;
        }

        public async Task<ProcessingSummary> Handle(GetQueueProcessingDetailsRequest request, CancellationToken cancellationToken)
        {
            // Only the processor's own status is checked here. Stage statuses play no part.
            var running = await _readModel.ProcessorsV2.Where(a=>a.Status == ProcessorV2Status.Running && a.Queue.Id ==request.QueueId)
                .CountAsync();

            // Errors counts running processors that have at least one Failed stage. For example, 3
            // running processors, one of them with a failed stage, give Running 3 and Errors 1.
            var errors = await _readModel.ProcessorsV2.Where(a=>a.Status == ProcessorV2Status.Running && a.Queue.Id ==request.QueueId)
                .CountAsync(v2Dto => v2Dto.Stages.Any(dto => dto.Status == ProcessorV2StageStatus.Failed));
            return new ProcessingSummary
            {
                Running = running,
                Errors = errors
            };
        }
    }
}
