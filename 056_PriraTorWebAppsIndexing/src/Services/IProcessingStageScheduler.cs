/*
 * Schedules or cancels a processing stage, each keyed by the same processor, action and stage
 * Guids.
 */
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using MediatR;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace PriraTor.WebApps.Indexing.Services
{
    public interface IProcessingStageScheduler
    {
        Task Schedule(Guid processorId, Guid actionId, Guid stageId);

        Task Cancel(Guid processorId, Guid actionId, Guid stageId);
    }
}
