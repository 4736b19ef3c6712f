/*
 * Coordinates pre-processing stage execution: Notify is told a processor and stage, and CancelJob
 * cancels a job by Guid. Both are asynchronous.
 */
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Errors;
using MediatR;
using Microsoft.Extensions.Configuration;
using PriraTor.WebApps.Common.Infrastructure;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public interface IStageExecutionCoordinator
{
    Task Notify(Guid processorId, Guid stageId);
    Task CancelJob(Guid jobId);
}
