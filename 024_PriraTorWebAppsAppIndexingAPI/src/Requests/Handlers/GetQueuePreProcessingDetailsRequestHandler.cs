/*
 * Answers a MediatR request for one queue's pre-processing summary by reading pre-processor rows
 * from the indexing read context. Handle runs two count queries filtered on the queue id and puts
 * the results into a PreProcessingSummary. Nothing is written.
 */
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.Domain.Processor;
using ProcessorStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers
{
    public class GetQueuePreProcessingDetailsRequestHandler : IRequestHandler<GetQueuePreProcessingDetailsRequest, PreProcessingSummary>
    {
        private readonly IndexingReadContext _readModel;

        public GetQueuePreProcessingDetailsRequestHandler(IndexingReadContext readModel)
        {
            _readModel = readModel;
        }

        public async Task<PreProcessingSummary> Handle(GetQueuePreProcessingDetailsRequest request, CancellationToken cancellationToken)
        {
            // Running and AwaitingExport both count as running. Pre-processors in any other status
            // appear in neither total.
            var running = await _readModel.PreProcessors.Where(p=>p.Queue.Id ==request.QueueId)
                .CountAsync(dto => dto.Status == ProcessorStatus.Running || dto.Status == ProcessorStatus.AwaitingExport);

            // This is a separate query, so the two counts can reflect different moments if
            // statuses change between them.
            var errors = await _readModel.PreProcessors.Where(p=>p.Queue.Id ==request.QueueId)
                .CountAsync(dto => dto.Status == ProcessorStatus.Failed);
            
            return new PreProcessingSummary
            {
                Running = running,
                Errors = errors
            };
        }
    }
}
