/*
 * Picks a pre-processing stage executor asynchronously for a stage Guid, given a logger.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public interface IPreProcessorStageExecutorFactory
{
    Task<IPreProcessorStageExecutor> For(Guid stageId, ILogger logger);
}
